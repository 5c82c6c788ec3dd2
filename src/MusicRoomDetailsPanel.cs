/*
 * Fills the music room details panel when GameSignals.OPEN_MUSIC_ROOM_DETAILS arrives. The "Zone"
 * parameter is kept as an option, and a present zone gets its required objects and name displayed.
 * The ZoneName setter renames that stored zone through SetZoneNameMatcher and is a no-op while
 * nothing has been opened.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class MusicRoomDetailsPanel : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        RequiredObjectsDisplayHandler requiredObjectsHandler;
        [SerializeField]
        InputField nameField;

        IOptionMatcher<Zone> onOpenMatcher;

        Option<Zone> selectedZone = Option<Zone>.NONE;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(requiredObjectsHandler);
            Assertion.AssertNotNull(nameField);

            // The matcher is created once here and reused on each open.
            onOpenMatcher = new DelegateOptionMatcher<Zone>(OnOpenInternal);
            AddSignalListener(GameSignals.OPEN_MUSIC_ROOM_DETAILS, OnOpen);
        }

        void OnOpen(ISignalParameters parameters)
        {
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            selectedZone.Match(onOpenMatcher);
        }

        public string ZoneName
        {
            set
            {
                selectedZone.Match(new SetZoneNameMatcher(value));
            }
        }

        void OnOpenInternal(Zone zone)
        {
            requiredObjectsHandler.Open(zone);
            nameField.text = zone.Name;
        }
    }
}
