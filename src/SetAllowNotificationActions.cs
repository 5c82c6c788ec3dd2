/*
 * On entry, dispatches the configured flag that allows or blocks notification actions; exit
 * changes nothing.
 */
using Common;

namespace Game {
    [Group("Game.Notifications")]
    public class SetAllowNotificationActions : SsmAction {
        public NamedBool Allow { get; set; }

        public override void OnEnter() {
            GameSignals.SET_ALLOW_NOTIFICATION_ACTIONS.Dispatch(Allow.Value);
        }
    }
}
