using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The HUD's funds text: SHOW_FUNDS_TEXT tells the player of the funds, good news or bad
    /// (funds short), in its label for a few seconds.
    /// </summary>
    public class FundsTextHandler : MonoBehaviour
    {
        [SerializeField]
        private Text label;

        [SerializeField]
        private float duration = 2f;

        private float timeLeft;

        private void Awake()
        {
            Assertion.AssertNotNull(label);
            label.gameObject.Deactivate();
            GameSignals.SHOW_FUNDS_TEXT.AddListener(Show);
        }

        private void OnDestroy()
        {
            GameSignals.SHOW_FUNDS_TEXT.RemoveListener(Show);
        }

        private void Show(ShowFundsText parameter)
        {
            label.text = parameter.text;
            label.color = parameter.positive ? Color.green : Color.red;
            label.gameObject.Activate();
            timeLeft = duration;
        }

        private void Update()
        {
            if (timeLeft <= 0)
            {
                return;
            }
            timeLeft -= Time.unscaledDeltaTime;
            if (timeLeft <= 0)
            {
                label.gameObject.Deactivate();
            }
        }
    }
}
