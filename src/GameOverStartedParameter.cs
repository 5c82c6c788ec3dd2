using UnityEngine;

namespace Game
{
    /// <summary>
    /// What the game over cut scene frames: the transform the camera follows and its zoom.
    /// </summary>
    public readonly struct GameOverStartedParameter
    {
        public GameOverStartedParameter(Transform transform, float orthographicZoom)
        {
            Transform = transform;
            OrthographicZoom = orthographicZoom;
        }

        public Transform Transform { get; }

        public float OrthographicZoom { get; }
    }
}
