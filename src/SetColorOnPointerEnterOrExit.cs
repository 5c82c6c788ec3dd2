/*
 * Switches a UI graphic between two inspector colours as the pointer enters and leaves. When a
 * Selectable is linked, both handlers do nothing while it is not interactable or not active in the
 * hierarchy, so the colour stays whatever it last was.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Common;

namespace Game
{
    public class SetColorOnPointerEnterOrExit : AcademiaComponent,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        [SerializeField] private Color enterColor = ColorUtils.WHITE;
        [SerializeField] private Color exitColor = ColorUtils.WHITE;
        [SerializeField] private Graphic target;
        [SerializeField] private Selectable uiElement;


        private void Awake()
        {
            // Falls back to the Graphic on the same object when no target is assigned in the
            // inspector.
            if (target == null) target = GetComponent<Graphic>();
            Assertion.AssertNotNull(target);
        }

        #region IPointerEnterHandler Interface
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (uiElement != null)
            {
                if (!uiElement.interactable || !uiElement.gameObject.activeInHierarchy)
                {
                    return;
                }
            }

            target.color = enterColor;
        }
        #endregion

        #region IPointerExitHandler Interface
        public void OnPointerExit(PointerEventData eventData)
        {
            if (uiElement != null)
            {
                if (!uiElement.interactable || !uiElement.gameObject.activeInHierarchy)
                {
                    return;
                }
            }

            target.color = exitColor;
        }
        #endregion
    }
}
