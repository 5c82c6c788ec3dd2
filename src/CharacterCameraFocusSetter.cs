using Common;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    /// <summary>
    /// A click on it moves the world camera to its character.
    /// </summary>
    public class CharacterCameraFocusSetter : MonoBehaviour, IPointerClickHandler
    {
        public Character Character { get; set; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Character == null)
            {
                return;
            }
            GameSignals.SET_CAMERA_FOCUS.Dispatch(new SetCameraFocus(Character.WorldPosition, Maybe<float>.Nothing));
        }
    }
}
