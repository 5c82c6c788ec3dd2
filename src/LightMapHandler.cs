/*
 * Tints a light-map overlay through the day by blending between hourly TimeColor entries. After
 * deserialization it builds a sprite sized to the tile grid and binds the tile light texture to
 * the material. It then finds the pair of entries around the current hour and how far into that
 * span the clock is. A countdown timer measures progress through the span, and each frame the tint
 * is the two colours blended by the timer ratio. Reaching the target hour or starting a new day
 * picks the next pair, a time-scale change rescales the timer, and overlay signals show or hide
 * the sprite.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using Unity.Entities;
using UnityEngine;

namespace Game {
    /// <summary>
    /// Controls a light map that changes based on the time of day it is and
    /// the lighting of individual tiles based on if they are in a room or not
    /// </summary>
    public class LightMapHandler : SignalHandlerAcademiaComponent {
        public static readonly Vector2 CENTER_PIVOT = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private SpriteRenderer spriteHolder;

        [SerializeField]
        private Material material;

        [SerializeField]
        private List<TimeColor> timeColors;

        private Texture2D mainTexture;
        private TimeColor currentTimeColor;
        private TimeColor targetTimeColor;
        private CountdownTimer timer;

        private TileLightTextureSystem tileLightTextureSystem;

        private int lastIndex;
        private readonly int tintPropertyId = Shader.PropertyToID("_Tint");

        protected override void Awake() {
            base.Awake();
            timer = new CountdownTimer(1f, "WorldTimeline");

            Assertion.Assert(timeColors.Count > 0);
            Assertion.AssertNotNull(material);

            // ResolveStartAndEndTimeColors scans neighbouring entries in list order and compares
            // the hour against each end entry, so the list must be sorted by hour before any
            // lookup.
            timeColors.Sort(AscendingTimeComparator);

            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
            AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
            GameSignals.SCALED_TIME_CHANGED.AddListener(OnScaledTimeChanged);
            GameSignals.HIDE_LIGHT_OVERLAY.AddListener(HideOverlay);
            GameSignals.SHOW_LIGHT_OVERLAY.AddListener(ShowOverlay);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
            GameSignals.SCALED_TIME_CHANGED.RemoveListener(OnScaledTimeChanged);
            GameSignals.HIDE_LIGHT_OVERLAY.RemoveListener(HideOverlay);
            GameSignals.SHOW_LIGHT_OVERLAY.RemoveListener(ShowOverlay);
        }

        private TileLightTextureSystem CachedTileLightTextureSystem {
            get {
                // The lookup is cached, and because of ??= it is only repeated while the result is
                // still null, for example when there is no default world yet.
                tileLightTextureSystem ??= World.DefaultGameObjectInjectionWorld?.GetOrCreateSystem<TileLightTextureSystem>();
                return tileLightTextureSystem;
            }
        }

        private static int AscendingTimeComparator(TimeColor a, TimeColor b) {
            return a.Hour - b.Hour;
        }

        private void OnDeserializationDone(ISignalParameters parameters) {
            PrepareSprite();
            // The TileLightTexture getter creates the texture if it is still missing, so the
            // material has a valid texture before any ApplyTileLightTexture dispatch.
            material.SetTexture("_TileTex", CachedTileLightTextureSystem.TileLightTexture);
            Prepare();
        }

        private void PrepareSprite() {
            TileGrid tileGrid = TileUtils.ResolveTileGrid();
            // One texel per tile cell, which matches the layout of the tile light texture.
            mainTexture = new Texture2D(tileGrid.ColumnCount, tileGrid.RowCount);

            Sprite sprite = Sprite.Create(mainTexture,
                new Rect(0, 0, mainTexture.width, mainTexture.height),
                CENTER_PIVOT,
                768f);

            spriteHolder.sprite = sprite;
        }

        private void Prepare() {
            int currentHour = GameQueries.GET_HOUR.Execute();
            ResolveStartAndEndTimeColors(currentHour);
            int currentMinute = GameQueries.GET_MINUTES.Execute();
            int hourOffset = currentHour - currentTimeColor.Hour;
            float secondsPerGameMinute = GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute();
            // The timer spans the whole gap between the two entries, in real seconds. For entries
            // at 6 and 18 with 0.5 seconds per game minute, that is 12 * 60 * 0.5 = 360.
            float timerMax = (targetTimeColor.Hour - currentTimeColor.Hour) * 60 * secondsPerGameMinute;
            timer.Reset(timerMax);
            // The timer is advanced past the part of the span already elapsed. At 9:30 in that
            // same span, (3 * 60 + 30) * 0.5 = 105 of the 360 seconds have passed.
            float timePassed = (hourOffset * 60 + currentMinute) * secondsPerGameMinute;
            timer.SetPolledTime(timePassed);
            material.SetColor(tintPropertyId, CurrentColor);
        }

        /// <summary>
        /// A ratio of 0 gives the start entry's colour and 1 gives the target entry's colour.
        /// </summary>
        private Color CurrentColor => Color.Lerp(currentTimeColor.Color, targetTimeColor.Color, timer.GetRatio());

        /// <summary>
        /// Pairs whose end entry is at index 1 through Count-1 are checked; an hour at or past the
        /// last entry finds no pair and leaves the previous colours in place.
        /// </summary>
        private void ResolveStartAndEndTimeColors(int currentHour) {
            int size = timeColors.Count - 1;
            for (int i = 1; i <= size; i++) {
                if (currentHour < timeColors[i].Hour) {
                    currentTimeColor = timeColors[i - 1];
                    targetTimeColor = timeColors[i];
                    return;
                }
                if (currentHour == timeColors[i].Hour && i < size) {
                    currentTimeColor = timeColors[i];
                    targetTimeColor = timeColors[i + 1];
                    return;
                }
            }
        }

        private void Update() {
            // The colours stay null until a pair has been resolved, so no tint is written before
            // deserialization.
            if (currentTimeColor == null) {
                return;
            }

            timer.Update();
            // Once the timer has elapsed, the tint stays at its last value until OnHourChanged
            // starts the next span.
            if (!timer.HasElapsed()) {
                material.SetColor(tintPropertyId, CurrentColor);
            }
        }

        private void OnHourChanged(HourChanged parameter) {
            if (targetTimeColor == null) {
                return;
            }

            // Only reaching the target entry's hour starts a new span, because the running timer
            // already covers the hours in between.
            if (parameter.hour == targetTimeColor.Hour) {
                UpdateColorRange(parameter.hour);
            }
        }

        private void OnDayChanged(ISignalParameters parameters) {
            int currentHour = GameQueries.GET_HOUR.Execute();
            // The timer restarts at the full span with no minute offset, unlike Prepare, which
            // accounts for the minutes already passed.
            UpdateColorRange(currentHour);
        }

        private void UpdateColorRange(int hour) {
            ResolveStartAndEndTimeColors(hour);
            float timerMax = (targetTimeColor.Hour - currentTimeColor.Hour) * 60 * GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute();
            timer.Reset(timerMax);
        }

        private void OnScaledTimeChanged(float scaledSecondsPerGameMinute) {
            if (targetTimeColor == null || currentTimeColor == null) {
                return;
            }

            // The total is recomputed for the new minute length, so the current ratio follows the
            // new speed. A 12-hour span at 0.25 seconds per minute becomes 180 seconds.
            float updatedTotalTime = (targetTimeColor.Hour - currentTimeColor.Hour) * 60 * scaledSecondsPerGameMinute;
            timer.SetCountdownTime(updatedTotalTime);
        }

        private void HideOverlay(ISignalParameters parameters) {
            spriteHolder.gameObject.Deactivate();
        }

        private void ShowOverlay(ISignalParameters parameters) {
            spriteHolder.gameObject.Activate();
        }
    }
}
