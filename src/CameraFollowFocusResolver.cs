using Common;

namespace Game
{
    /// <summary>
    /// Focuses a notification about a character: the camera goes to where it is.
    /// </summary>
    public class CameraFollowFocusResolver : INotificationFocusResolver
    {
        private readonly Character character;

        public CameraFollowFocusResolver(Character character)
        {
            this.character = character;
        }

        public void Focus()
        {
            GameSignals.SET_CAMERA_FOCUS.Dispatch(new SetCameraFocus(character.WorldPosition, Maybe<float>.Nothing));
        }
    }
}
