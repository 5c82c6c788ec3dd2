using System;
using UnityEngine;

namespace Gui
{
    /// <summary>
    /// Turns a mouse button's press and release into a click: the action runs when the button
    /// comes up near where it went down, so a drag is not a click. Update it every frame.
    /// </summary>
    public class ClickResolver
    {
        /// <summary>How far the pointer may move between press and release, in screen pixels.</summary>
        private const float MAX_CLICK_DISTANCE = 5f;

        private readonly int button;
        private readonly Action onClick;
        private Vector3 downPosition;
        private bool down;

        public ClickResolver(int button, Action onClick)
        {
            this.button = button;
            this.onClick = onClick;
        }

        public void Update()
        {
            if (Input.GetMouseButtonDown(button))
            {
                down = true;
                downPosition = Input.mousePosition;
            }

            if (down && Input.GetMouseButtonUp(button))
            {
                down = false;
                if (Vector3.Distance(downPosition, Input.mousePosition) <= MAX_CLICK_DISTANCE)
                {
                    onClick();
                }
            }
        }
    }
}
