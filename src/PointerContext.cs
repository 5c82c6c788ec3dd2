/*
 * Shows a panel that follows the mouse while open and flips its text box to stay on screen. The
 * open and close signals are named in the inspector. Open shows the display and counts opens;
 * Close counts down and hides the display either at once or only when the count reaches zero. The
 * bottom limit for the text box comes from the height left below the target aspect ratio within
 * the screen rectangle.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class PointerContext : MonoBehaviour
    {
        [SerializeField]
        private GameObject displayRoot;

        [SerializeField]
        private string referenceCameraName;

        [SerializeField]
        private RectTransform textContainer;

        [SerializeField]
        private float textContainerOffset = 20f;

        [SerializeField]
        private float targetAspectRatio = 1.77778f;

        [SerializeField]
        private string openSignal;

        [SerializeField]
        private string closeSignal;

        [SerializeField]
        private bool closeByOpenCount;

        [SerializeField]
        private RectTransform wholeScreenRect;

        private Camera referenceCamera;

        private Transform cachedTransform;

        private float bottomPosition;

        [SerializeField]
        private int openCount;

        private void Awake()
        {
            Assertion.AssertNotNull(displayRoot);
            Assertion.AssertNotEmpty(referenceCameraName);
            Assertion.AssertNotNull(textContainer);
            Assertion.AssertNotEmpty(openSignal);
            Assertion.AssertNotEmpty(closeSignal);
            Assertion.AssertNotNull(wholeScreenRect);
            Assertion.Assert(targetAspectRatio > 0f);
            referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
            Assertion.AssertNotNull(referenceCamera);
            cachedTransform = transform;
            Hide();
            Rect screenRect = wholeScreenRect.rect;
            // Height the rect's width would have at the target aspect. For example, a 1920x1200
            // rect at 1.77778 gives 1080, leaving 120 spare and a bottom limit of 60; with no
            // spare height the limit stays 0.
            float screenHeight = screenRect.width / targetAspectRatio;
            float bottomSpace = screenRect.height - screenHeight;
            if (bottomSpace > 0f)
            {
                bottomPosition = bottomSpace * 0.5f;
            }
            GameSignals.GetSignal(openSignal).AddListener(Open);
            GameSignals.GetSignal(closeSignal).AddListener(Close);
        }

        private void OnDestroy()
        {
            GameSignals.GetSignal(openSignal).RemoveListener(Open);
            GameSignals.GetSignal(closeSignal).RemoveListener(Close);
        }

        private void Update()
        {
            if (displayRoot.activeSelf)
            {
                Vector3 mousePosition = Input.mousePosition;
                Vector3 textPosition = new Vector3(textContainerOffset, 0f);
                Vector2 pivot = new Vector2(0f, 1f);
                // Text that would pass the right screen edge switches to a right pivot and sits
                // left of the pointer, e.g. x 1800 + width 200 + offset 20 = 2020 > 1920.
                if (mousePosition.x + textContainer.rect.width + textContainerOffset > Screen.width)
                {
                    pivot.x = 1f;
                    textPosition.x = -textContainerOffset;
                }
                // Text reaching below the bottom limit is pivoted at its bottom, so it extends
                // upward.
                if (mousePosition.y - textContainer.rect.height < bottomPosition)
                {
                    pivot.y = 0f;
                }
                textContainer.pivot = pivot;
                textContainer.anchoredPosition3D = textPosition;
                Vector3 worldPoint = referenceCamera.ScreenToWorldPoint(mousePosition);
                // z is zeroed so the panel stays on the world plane rather than at the camera's
                // depth.
                worldPoint.z = 0f;
                cachedTransform.position = worldPoint;
            }
        }

        private void Hide()
        {
            displayRoot.SetActive(false);
        }

        private void Show()
        {
            displayRoot.SetActive(true);
        }

        private void Open(ISignalParameters parameters)
        {
            cachedTransform.position = Input.mousePosition;
            Show();
            openCount++;
        }

        private void Close(ISignalParameters parameters)
        {
            // Clamped at zero so extra closes cannot leave a negative count.
            openCount--;
            if (openCount < 0)
            {
                openCount = 0;
            }
            // With counting on, two opens followed by one close leave the count at 1 and the panel
            // visible; with it off, any close hides the panel.
            if (closeByOpenCount)
            {
                if (openCount <= 0)
                {
                    Hide();
                }
            }
            else
            {
                Hide();
            }
        }
    }
}
