/*
 * One row in the subscribed-mods list for a single ModData. Its selection toggle dispatches
 * SELECT_SUBSCRIBED_MOD, and changes to its load toggle are written to ModData.Load and announced
 * with MARK_SUBSCRIBED_MODS_AS_DIRTY. The move up and move down buttons only dispatch signals
 * carrying the mod, leaving the reordering to listeners of those signals. Recycle clears the mod
 * and returns the row to its pool, so Init must run before the row is used again.
 */
namespace Game {
    using Common;
    using Common.Signal;
    using LapinerTools.Steam.Data;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    public class ModEntry : AcademiaComponent {
        [SerializeField] private Text nameLabel;
        [SerializeField] private Toggle selectorToggle;
        [SerializeField] private Toggle loadToggle;

        private SwarmItem swarm;
        private ModData modData;
        private Transform selfTransform;

        private void Awake() {
            Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(selectorToggle);
            Assertion.AssertNotNull(loadToggle);

            selfTransform = this.transform;
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
        }

        public void Init(ModData modData, ToggleGroup selectorToggleGroup, ToggleGroup loadToggleGroup) {
            this.modData = modData;
            nameLabel.text = modData.Name;
            selectorToggle.group = selectorToggleGroup;
            // The selection is reset on each Init, so a pooled row does not come back already
            // selected.
            selectorToggle.isOn = false;
            loadToggle.group = loadToggleGroup;
            loadToggle.isOn = modData.Load;
            // The load toggle is shown only for items that are installed and not downloading. With
            // no WorkshopItem, the toggle's active state is left as it was.
            if (modData.WorkshopItem != null) {
                loadToggle.gameObject.SetActive(modData.WorkshopItem.IsInstalled && !modData.WorkshopItem.IsDownloading);
            }
        }

        public void Recycle() {
            modData = null;
            swarm.Recycle();
        }

        public bool LoadToggleValue {
            set {
                // Init sets the toggle to modData.Load, so a setter call carrying that same value
                // changes nothing and dispatches nothing.
                if (modData.Load != value) {
                    modData.Load = value;
                    GameSignals.MARK_SUBSCRIBED_MODS_AS_DIRTY.Dispatch();
                }
            }
        }

        public bool SelectToggleValue {
            set {
                if (value) {
                    var signal = GameSignals.SELECT_SUBSCRIBED_MOD;
                    signal.ClearParameters();
                    signal.AddParameter("ModData", modData);
                    signal.Dispatch();
                }
            }
        }

        public Transform SelfTransform {
            get { return selfTransform; }
        }

        public int Order {
            // Order and ModData read through modData, which is null after Recycle until Init runs
            // again.
            get { return modData.Order; }
        }

        public ModData ModData {
            get { return modData; }
        }

        public void MoveUp() {
            var signal = GameSignals.MOVE_UP_MOD;
            signal.ClearParameters();
            signal.AddParameter("ModData", modData);
            signal.Dispatch();
        }

        public void MoveDown() {
            var signal = GameSignals.MOVE_DOWN_MOD;
            signal.ClearParameters();
            signal.AddParameter("ModData", modData);
            signal.Dispatch();
        }

        public void AddLoadToggleValueChangedListener(UnityAction<bool> listener) {
            loadToggle.onValueChanged.AddListener(listener);
        }

        public void RemoveLoadToggleValueChangedListener(UnityAction<bool> listener) {
            loadToggle.onValueChanged.RemoveListener(listener);
        }
    }
}
