/*
 * A pooled list row showing one lesson's localized name. Init stores the lesson id and fills the
 * label from the key "Tutorial/" plus that id. Recycle returns the row to its SwarmItem.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class TutorialLessonEntry : MonoBehaviour {
        [SerializeField] private Text label;

        private SwarmItem swarm;
        private string lessonId;

        private void Awake() {
            Assertion.AssertNotNull(label);
            swarm = this.GetRequiredComponent<SwarmItem>();
        }

        public void Init(string lessonId) {
            this.lessonId = lessonId;
            UpdateText();
        }

        public void UpdateText() {
            label.text = LocalizationCenter.GetTranslation("Tutorial/" + lessonId);
        }

        public void Recycle() {
            swarm.Recycle();
        }
    }
}
