using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// One of a student's needs: its name and a bar of how well it is met, kept up to date while
    /// it shows the need.
    /// </summary>
    public class NeedBarDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private ColoredValueBar bar;

        private CharacterNeed need;

        public void Init(CharacterNeed need)
        {
            this.need = need;
            bar.MaxValue = CharacterNeed.FULL;
            nameLabel.text = LocalizationCenter.GetTranslation(need.Name);
            bar.Value = need.Value;
        }

        /// <summary>
        /// It shows no need any more.
        /// </summary>
        public void Clear()
        {
            need = null;
        }

        private void Update()
        {
            if (need != null)
            {
                bar.Value = need.Value;
            }
        }
    }
}
