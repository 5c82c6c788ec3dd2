/*
 * A credits row showing one line of text, replaced each time Init is called.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class CreditsItemRow : MonoBehaviour
    {
        [SerializeField]
        private Text label;

        private void Awake()
        {
            Assertion.AssertNotNull(label);
        }

        public void Init(string labelText)
        {
            label.text = labelText;
        }
    }
}
