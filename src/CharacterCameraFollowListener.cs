using Com.LuisPedroFonseca.ProCamera2D;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Defines a listener used to handle camera pan target following.
    /// </summary>
    public class CharacterCameraFollowListener : AcademiaComponent
    {
        /// <summary>
        /// This readonly struct unfollows the current target.
        /// </summary>
        private readonly struct UnFollowTargetMatcher : IOptionMatcher<Transform>
        {
            /// <summary>
            /// Camera pan target.
            /// </summary>
            private readonly CameraTarget cameraPanTarget;

            public UnFollowTargetMatcher(
                CameraTarget cameraPanTarget)
            {
                this.cameraPanTarget = cameraPanTarget;
            }

            /// <summary>
            /// Unfollows target and resets
            /// camera panning back to default.
            /// </summary>
            public void OnSome(Transform currentTarget)
            {
                // Triggers the move camera function to stop any previous
                // animation on the camera that is still in progress
                GameSignals.MOVE_CAMERA.Dispatch();

                // Full influence is restored to the pan target that FollowTarget set to zero, so
                // panning control goes back to it.
                cameraPanTarget.TargetInfluence = 1.0f;

                // The target is removed over 0.1 seconds instead of being dropped at once.
                ProCamera2D.Instance.RemoveCameraTarget(currentTarget, 0.1f);
            }

            /// <summary>
            /// With no target there is nothing to undo.
            /// </summary>
            public void OnNone()
            {
            }
        }

        /// <summary>
        /// Defines the current target.
        /// </summary>
        private Option<Transform> currentTarget;

        /// <summary>
        /// Camera target to locate the student
        /// in the view port.
        /// </summary>
        private CameraTarget cameraPanTarget;

        /// <summary>
        /// Triggered on awake.
        /// </summary>
        private void Awake()
        {
            // Get first target of camera targets.
            cameraPanTarget = Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.CameraTargets[0];
            // These listeners are never removed in the shown code.
            GameSignals.OPEN_STUDENT_PROFILE.
                AddListener(OnOpenStudentProfile);
            GameSignals.START_GAME_OVER_CUT_SCENE.AddListener(OnStartGameOverCutScene);
            GameSignals.OPEN_TITLE_SCREEN.AddListener(UnFollowTarget);
            GameSignals.CLOSE_STUDENT_PROFILE.AddListener(UnFollowTarget);
            GameSignals.TEACHER_CONTEXT_OPENED.AddListener(OnCharacterSelect);
            GameSignals.CLOSE_TEACHER_CONTEXT.AddListener(UnFollowTarget);
            GameSignals.YEAR_CHANGED.AddListener(UnFollowTarget);
        }

        private void OnStartGameOverCutScene(GameOverStartedParameter parameter)
        {
            // The old target is released first so that two transforms never share the camera's
            // focus.
            UnFollowTarget(null);
            FollowTarget(parameter.Transform, parameter.OrthographicZoom);
        }

        /// <summary>
        /// Framing in the student.
        /// </summary>
        private void OnOpenStudentProfile(ISignalParameters parameters)
        {
            Student student = parameters.GetParameter("Student") as Student;

            // unfollows the previous student approached
            // if any.
            UnFollowTarget(null);

            // The profile always opens with the camera at a zoom of 0.5.
            FollowTarget(student.SelfTransform, 0.5f);
        }

        /// <summary>
        /// Frames in the selected character.
        /// </summary>
        private void OnCharacterSelect(ISignalParameters parameters)
        {
            GameObject characterObject =
                parameters.GetParameter("CharacterObject") as GameObject;

            // The teacher context opens for any character, but the camera only follows characters
            // that have a Staff component.
            if (!characterObject.GetComponent<Staff>())
            {
                return;
            }

            // unfollows the previous staff approached
            UnFollowTarget(null);

            FollowTarget(characterObject.transform, 0.5f);
        }

        /// <summary>
        /// Unfollows the target.
        /// </summary>
        private void UnFollowTarget(ISignalParameters parameters)
        {
            // matching based on current target
            currentTarget.Match(new UnFollowTargetMatcher(
                cameraPanTarget));

            // This is reset even when there was no target, so calling it again does nothing.
            currentTarget = Option<Transform>.NONE;
        }

        /// <summary>
        /// Frames in the transform.
        /// </summary>
        private void FollowTarget(Transform t, float zoomAmount = 0.5f)
        {
            // The pan target's pull drops to zero so that the followed transform alone drives the
            // camera until UnFollowTarget sets it back.
            cameraPanTarget.TargetInfluence = 0.0f;

            GameSignals.SET_CAMERA_FOCUS.Dispatch(
                new SetCameraFocus(t.position, new Maybe<float>(zoomAmount)));

            currentTarget = Option<Transform>.Some(t);

            // The offset of 0.24 on y frames the character a little above center.
            ProCamera2D.Instance.AddCameraTarget(t, 1.0f, 1.0f, 0.0f,
                new Vector2(0, 0.24f));
        }
    }
}
