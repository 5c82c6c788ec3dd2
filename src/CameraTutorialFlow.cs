using Common.Fsm;
using Common.Signal;

namespace Game {
    public class CameraTutorialFlow : SignalHandlerAcademiaComponent {
        private static class TutorialMessages {
            public const string ZOOM_MESSAGE = "Zoom";
            public const string PAN_CAMERA = "PanCamera";
            public const string MIDDLE_MOUSE_PAN = "MiddleMousePan";
            public const string MORE_GRANTS = "MoreGrants";
            public const string APPLY_GRANT = "ApplyGrant";
        }

        private readonly Fsm fsm = new Fsm("CameraTutorialFlow", false);

        private const string TODO = "Todo";
        private const string GRANTS = "Grants";
        private const string ZOOM = "Zoom";

        protected override void Awake() {
            base.Awake();
            // PrepareFsm runs before the listeners are added, so every forwarded event finds the
            // states and transitions already in place.
            PrepareFsm();
            AddSignalListener(GameSignals.START_CAMERA_TUTORIAL, Begin);
            AddSignalListener(GameSignals.TUTORIAL_MESSAGE_DISMISSED, OnTutorialMessageDismissed);
            // Only moreGrants has a GRANTS_OPENED transition and only applyGrant has an APPLIED
            // one, so these signals advance the flow only from those states.
            AddSignalListener(GameSignals.OPEN_TODO_PANEL, delegate { fsm.SendEvent(GRANTS_OPENED); });
            AddSignalListener(GameSignals.APPLY_GRANT, delegate { fsm.SendEvent(APPLIED); });
        }

        private void PrepareFsm() {
            // State order is zoom, panCamera, middleMousePan, moreGrants, applyGrant, done. The
            // transitions at the end of this method link them in that sequence.
            FsmState zoom = fsm.AddState(ZOOM);
            FsmState panCamera = fsm.AddState("PanCamera");
            FsmState middleMousePan = fsm.AddState("MiddleMousePan");
            FsmState moreGrants = fsm.AddState("MoreGrants");
            FsmState applyGrant = fsm.AddState("ApplyGrant");
            FsmState done = fsm.AddState("Done");
            
            zoom.AddAction(new FsmDelegateAction(zoom, _ => {
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility(ZOOM, true));
            }));
            
            panCamera.AddAction(new FsmDelegateAction(panCamera, _ => {
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("Zoom", false));
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("PanCamera", true));
            }));
            middleMousePan.AddAction(new FsmDelegateAction(middleMousePan, _ => {
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("PanCamera", false));
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("MiddleMousePan", true));
            }));
            moreGrants.AddAction(new FsmDelegateAction(moreGrants, _ => {
                GameSignals.TURN_ON_UI_HIGHLIGHT.Dispatch(new UiHighlightParameter(TODO));
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("MiddleMousePan", false));
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("MoreGrants", true));
                GameSignals.TOGGLE_GRANTS_ON.Dispatch();
            }));
            applyGrant.AddAction(new FsmDelegateAction(applyGrant, _ => {
                GameSignals.TURN_OFF_UI_HIGHLIGHT.Dispatch(new UiHighlightParameter(TODO));
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("MoreGrants", false));
                GameSignals.UNLOCK_UI_ITEM.Dispatch(new UiLockingParameter(GRANTS));
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("ApplyGrant", true));
            }));
            done.AddAction(new FsmDelegateAction(done, _ => {
                GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("ApplyGrant", false));
                // UNLOCK_ALL_ITEMS is dispatched before the two locks, so BankLoan and Cashflow
                // stay locked afterwards. Reversing the order would leave them unlocked.
                GameSignals.UNLOCK_ALL_ITEMS.Dispatch();
                GameSignals.LOCK_UI_ITEM.Dispatch(new UiLockingParameter("BankLoan"));
                GameSignals.LOCK_UI_ITEM.Dispatch(new UiLockingParameter("Cashflow"));
            }));
            
            zoom.AddTransition(DONE, panCamera);
            panCamera.AddTransition(DONE, middleMousePan);
            // moreGrants and applyGrant define no DONE transition, so dismissing their messages
            // does not move the flow on.
            middleMousePan.AddTransition(DONE, moreGrants);
            moreGrants.AddTransition(GRANTS_OPENED, applyGrant);
            applyGrant.AddTransition(APPLIED, done);
        }

        private const string DONE = "Done";
        private const string GRANTS_OPENED = "GrantsOpened";
        private const string APPLIED = "Applied";

        private void Begin(ISignalParameters parameters) {
            fsm.Start(ZOOM);
        }

        private void OnTutorialMessageDismissed(ISignalParameters parameters) {
            fsm.SendEvent(DONE);
        }
    }
}
