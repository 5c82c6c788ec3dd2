/*
 * On entry, dispatches the configured flag that enables or disables the cafeteria-to-classroom
 * unlink.
 */
using Common;

namespace Game {
    [Group("Game.ZoneLink")]
    public class SetCafeteriaToClassroomUnlinkEnabled : SsmAction {
        public NamedBool enabled { get; set; }
        
        public override void OnEnter() {
            GameSignals.SET_CAFETERIA_TO_CLASSROOM_UNLINK_ENABLED.Dispatch(enabled.Value);
        }
    }
}
