/*
 * Shows a target object while the pointer is over this element and hides it on exit; Awake hides
 * the target at start. Entry is ignored when the linked Selectable is not interactable or not
 * active, and the target is shown only if every extra condition is met. Exit hides the target
 * unconditionally.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Common;

namespace Game
{
    public class SetEnableOnPointerEnterOrExit : AcademiaComponent,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        [SerializeField] private GameObject target;
        [SerializeField] private Selectable uiElement;
        [SerializeField]
        private ScriptableObjectCondition[] otherConditions;

        private void Awake()
        {
            Assertion.AssertNotNull(target);
            target.SetActive(false);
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

            target.SetActive(AreOtherConditionsMet());
        }
        #endregion

        #region IPointerExitHandler Interface
        public void OnPointerExit(PointerEventData eventData)
        {
            target.SetActive(false);
        }
        #endregion

        /// <summary>
        /// An unset or empty condition list counts as met. Otherwise each condition is checked with
        /// a null argument, and the first one that fails makes the result false.
        /// </summary>
        private bool AreOtherConditionsMet()
        {
            if (otherConditions == null || otherConditions.Length == 0)
                return true;

            for (int i = 0; i < otherConditions.Length; ++i)
            {
                if (!otherConditions[i].IsMet(null))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
