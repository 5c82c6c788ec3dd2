/*
 * Colours a toggle's graphic on pointer entry and restores the exit colour on leave. Both handlers
 * do nothing while the toggle is not interactable or not active. A toggle that is on keeps the
 * entry colour after the pointer leaves, because the exit handler returns before recolouring.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Common;

namespace Game
{
    public class SetToggleColorOnPointerEnterOrExit : AcademiaComponent,
      IPointerEnterHandler,
      IPointerExitHandler
    {
        [SerializeField] private Color enterColor = ColorUtils.WHITE;
        [SerializeField] private Color exitColor = ColorUtils.WHITE;
        [SerializeField] private Graphic target;
        [SerializeField] private Toggle toggle;

        private void Awake()
        {
            Assertion.AssertNotNull(target);
            Assertion.AssertNotNull(toggle);
        }

        #region IPointerEnterHandler Interface
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!toggle.interactable || !toggle.gameObject.activeInHierarchy)
            {
                return;
            }

            target.color = enterColor;
        }
        #endregion

        #region IPointerExitHandler Interface
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!toggle.interactable || !toggle.gameObject.activeInHierarchy)
            {
                return;
            }

            if (toggle.isOn)
            {
                return;
            }

            target.color = exitColor;
        }
        #endregion
    }
}
