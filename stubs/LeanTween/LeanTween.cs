// Stand-in for the LeanTween asset: tweens of position and UI alpha with easing, stepped each
// frame by Time.deltaTime, or by dtManual (which a customization sets each frame) for tweens that
// use manual time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens live in one list that the Updated event steps each frame: each tween adds Time.deltaTime,
/// or dtManual when it uses manual time, to its passed time, applies the eased ratio of passed time
/// to duration, and once that ratio reaches 1 it is removed and then its completion action runs.
/// This enum holds only four of LeanTween's many ease types.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInQuad,
    easeInOutQuad,
}

public class LTDescr
{
    internal Action<float> apply;
    internal float duration;
    internal float passed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;
    internal bool useManualTime;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    /// <summary>Steps the tween by LeanTween.dtManual instead of Time.deltaTime.</summary>
    public LTDescr setUseManualTime(bool useManualTime)
    {
        this.useManualTime = useManualTime;
        return this;
    }

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutQuad:
                return t * (2 - t);
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
            default:
                return t;
        }
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static float manualDelta;

    static LeanTween()
    {
        Engine.Updated += Update;
        Engine.Cleared += () =>
        {
            tweens.Clear();
            manualDelta = 0f;
        };
    }

    /// <summary>The step of the tweens that use manual time.</summary>
    public static float dtManual
    {
        get => manualDelta;
        set => manualDelta = value;
    }

    public static void init(int maxSimultaneousTweens)
    {
        tweens.Capacity = Math.Max(tweens.Capacity, maxSimultaneousTweens);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = transform.position;
        return Add(time, t => transform.position = Vector3.Lerp(from, to, t), gameObject);
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        Graphic graphic = rectTransform.GetComponent<Graphic>();
        float from = graphic.color.a;
        return Add(time, t =>
        {
            Color c = graphic.color;
            c.a = from + (to - from) * t;
            graphic.color = c;
        }, rectTransform.gameObject);
    }

    private static LTDescr Add(float time, Action<float> apply, GameObject target)
    {
        var descr = new LTDescr { duration = time };
        descr.apply = t =>
        {
            if (target)
            {
                apply(t);
            }
        };
        tweens.Add(descr);
        return descr;
    }

    private static void Update()
    {
        foreach (var tween in tweens.ToArray())
        {
            tween.passed += tween.useManualTime ? manualDelta : Time.deltaTime;
            float ratio = tween.duration <= 0 ? 1f : Mathf.Clamp01(tween.passed / tween.duration);
            tween.apply(tween.Eased(ratio));
            if (ratio >= 1f)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
