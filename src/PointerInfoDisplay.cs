/*
 * Shows a dimension label and a cost box that follow the mouse. Update moves the object every
 * frame to the mouse's world position under the named camera, and Awake hides the root so the
 * display starts invisible. Callers show and hide the root, set the dimension text (which also
 * reveals the dimension items), and set a cost whose colour depends on the current funds.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PointerInfoDisplay : AcademiaComponent
    {
        private static Color32 INSUFFICIENT_FUNDS_COLOR = new Color32(234, 86, 22, 255);
        private static Color32 NORMAL_COLOR = new Color32(255, 216, 000, 255);

        [SerializeField] private GameObject root;
        [SerializeField] private Text dimensionLabel;
        [SerializeField] private Text costLabel;
        [SerializeField] private string referenceCameraName;
        [SerializeField] private GameObject[] dimensionItems;
        private Transform selfTransform;
        private RectTransform selfRect;

        private Camera referenceCamera;

        private void Awake()
        {
            Assertion.AssertNotNull(root);
            Assertion.AssertNotNull(dimensionLabel);
            Assertion.AssertNotNull(costLabel);
            Assertion.AssertNotEmpty(referenceCameraName);

            referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
            selfTransform = GetComponent<Transform>();
            selfRect = GetComponent<RectTransform>();
            Hide();
        }

        public void SetLabel(string text)
        {
            dimensionLabel.text = text;
            ShowDimension();
        }

        public void HideDimension()
        {
            for (int i = 0; i < dimensionItems.Length; i++)
            {
                dimensionItems[i].Deactivate();
            }
        }

        public void ShowDimension()
        {
            for (int i = 0; i < dimensionItems.Length; i++)
            {
                dimensionItems[i].Activate();
            }
        }

        /// <summary>
        /// Prefixes the comma-separated cost with a dollar sign. The warning colour is used only
        /// when funds are below the cost, so with funds of 500 and a cost of 500 the normal colour
        /// stays.
        /// </summary>
        public void SetCost(int cost)
        {
            costLabel.text = "$" + TextUtils.AsCommaSeparated(cost);
            if (GameQueries.GET_FUNDS.Execute() < cost)
            {
                costLabel.color = INSUFFICIENT_FUNDS_COLOR;
            }
            else
            {
                costLabel.color = NORMAL_COLOR;
            }
        }

        public void Show()
        {
            root.gameObject.Activate();
            GuiUtils.FiddleChildPositions(selfRect);
        }

        public void Hide()
        {
            root.gameObject.Deactivate();
        }

        private void Update()
        {
            // Converts the screen mouse position to world space, then sets z to 0 so the display
            // sits at z 0 rather than on the camera's plane.
            Vector3 position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0f;
            selfTransform.position = position;
        }
    }
}
