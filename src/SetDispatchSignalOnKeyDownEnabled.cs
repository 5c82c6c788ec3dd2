/*
 * On entry, sets ProcessEnabled on every DispatchSignalOnKeyDown component that FindObjectsOfType
 * returns at that moment. Components created later keep their own setting.
 */
using Common;
using UnityCommon;
using UnityEngine;

namespace Game {
    [Group("Game.Input")]
    public class SetDispatchSignalOnKeyDownEnabled : SsmAction {
        public NamedBool enabled { get; set; }
        
        public override void OnEnter() {
            var listeners = Object.FindObjectsOfType<DispatchSignalOnKeyDown>();
            foreach (var listener in listeners) {
                listener.ProcessEnabled = enabled.Value;
            }
        }
    }
}
