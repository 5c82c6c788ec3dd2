using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Where the camera moves to, and the orthographic size it zooms to, if any.
    /// </summary>
    public readonly struct SetCameraFocus
    {
        public readonly Vector3 position;
        public readonly Maybe<float> orthoSize;

        public SetCameraFocus(Vector3 position) : this(position, Maybe<float>.Nothing)
        {
        }

        public SetCameraFocus(Vector3 position, Maybe<float> orthoSize)
        {
            this.position = position;
            this.orthoSize = orthoSize;
        }
    }
}
