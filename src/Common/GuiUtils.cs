using UnityEngine;

namespace Common
{
    /// <summary>
    /// Helpers for the engine's user interface.
    /// </summary>
    public static class GuiUtils
    {
        /// <summary>
        /// Moves each child of the rectangle a pixel and back, which makes the engine lay out a
        /// panel that has just been shown again.
        /// </summary>
        public static void FiddleChildPositions(RectTransform rect)
        {
            for (int i = 0; i < rect.childCount; i++)
            {
                Transform child = rect.GetChild(i);
                Vector3 position = child.localPosition;
                child.localPosition = position + new Vector3(1f, 0f, 0f);
                child.localPosition = position;
            }
        }
    }
}
