/*
 * One row in the mod-development list. It shows the folder name, joins the shared toggle group,
 * and dispatches SELECT_MOD_DEV_ENTRY with its data when its toggle turns on, which leads
 * ModDevelopmentHandler to show that mod's details. Recycle returns the row to its pool through
 * SwarmItem.
 */
namespace Game {
    using Common;
    using Common.Signal;
    using UnityEngine;
    using UnityEngine.UI;

    public class ModDevelopmentEntryView : AcademiaComponent {
        [SerializeField] private Toggle selectionToggle;
        [SerializeField] private Text nameLabel;

        private ModDevelopmentData data;
        private SwarmItem swarm;

        private void Awake() {
            Assertion.AssertNotNull(selectionToggle);
            Assertion.AssertNotNull(nameLabel);

            swarm = GetComponent<SwarmItem>();
        }

        public void Init(ModDevelopmentData data, ToggleGroup group) {
            this.data = data;
            selectionToggle.group = group;
            nameLabel.text = data.FolderName;
        }

        public bool SelectToggleValue {
            set {
                if (value) {
                    // The signal object is shared, so its old parameters are cleared before this
                    // entry's data is added.
                    var signal = GameSignals.SELECT_MOD_DEV_ENTRY;
                    signal.ClearParameters();
                    signal.AddParameter("ModDevData", data);
                    signal.Dispatch();
                }
            }
        }

        public void Recycle() {
            swarm.Recycle();
        }
    }
}
