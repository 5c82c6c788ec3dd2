/*
 * View for one scenario goal row: shows an icon and a text, and returns itself to its pool through
 * the SwarmItem component on the same object.
 */
namespace Game
{
    public class ScenarioGoalItem : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Image icon;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text label;
        private global::SwarmItem swarm;
        private void Awake()
        {
            Common.Assertion.AssertNotNull(this.icon, null);
            Common.Assertion.AssertNotNull(this.label, null);
            // Cached once so that Recycle can hand the row back without another lookup.
            this.swarm = Common.ComponentExtensions.GetRequiredComponent<global::SwarmItem>(this);
        }
        public void UpdateDisplay(UnityEngine.Sprite iconSprite, string text)
        {
            this.icon.sprite = iconSprite;
            this.label.text = text;
        }
        public void Recycle()
        {
            this.swarm.Recycle();
        }
    }
}
