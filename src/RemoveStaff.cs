/*
 * Event effect that removes a given number of random staff of one type. Apply resolves the
 * StaffType from staffTypeId and dispatches that type's RemoveRandomSignal with removeCount. Text
 * loads the template named by descriptionTextId under "Events/" and uses the count as its one
 * parameter.
 */
using Common;

namespace Game {
    [Group("Game.Staff")]
    public class RemoveStaff : AcademiaEventEffect {
        public NamedString staffTypeId { get; set; }
        public NamedInt removeCount { get; set; }
        public NamedString descriptionTextId { get; set; }
        StaffType staffType;
        LocalizedFormattedText text;

        public RemoveStaff() : base((string)null)
        {
        }

        public override void Apply()
        {
            // The type is cached after the first Apply, so a later change to staffTypeId is not
            // picked up.
            if (staffType == null) {
                staffType = StaffType.ConvertFromId(staffTypeId.Value);
            }
            Assertion.AssertNotNull(staffType.RemoveRandomSignal, staffTypeId.Value);
            staffType.RemoveRandomSignal.Dispatch(removeCount.Value);
        }

        public override string Text {
            get {
                if (text == null) {
                    text = new LocalizedFormattedText($"Events/{descriptionTextId.Value}", 1);
                }
                text.SetParameter(0, removeCount.Value.ToString());
                return text.ToString();
            }
        }

        public override string Icon {
            get { return staffTypeId.Value; }
        }
    }
}
