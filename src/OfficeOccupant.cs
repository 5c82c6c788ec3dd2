using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A staff member who works in an office (a principal, an accountant, a lawyer): its kind of
    /// staff, the occupant id it is given when it is hired, and the office zone it has, if any.
    /// It gives its office up when it leaves the lot.
    /// </summary>
    public class OfficeOccupant : AcademiaComponent
    {
        public const int NO_OFFICE = 0;

        [SerializeField]
        private string staffTypeId;

        private Zone office;

        private void Awake()
        {
            Assertion.AssertNotEmpty(staffTypeId, "Office occupant's staff type");
        }

        public override void ResetStates()
        {
            GiveUpOffice();
            Id = 0;
        }

        private void OnDisable()
        {
            GiveUpOffice();
        }

        public StaffType StaffType => StaffType.ConvertFromId(staffTypeId);

        public int Id { get; set; }

        public Option<Zone> CurrentOffice => Option<Zone>.AsOption(office);

        public bool HasOffice => office != null;

        /// <summary>
        /// NO_OFFICE while it has none.
        /// </summary>
        public int OfficeZoneId => office == null ? NO_OFFICE : office.Id;

        /// <summary>
        /// The first object of that name in its office; none without an office or such an object.
        /// </summary>
        public Option<ObjectData> GetObjectFromOffice(string objectName)
        {
            if (office == null)
            {
                return Option<ObjectData>.NONE;
            }
            System.Collections.Generic.IReadOnlyList<ObjectData> objects = office.GetObjects(objectName);
            return objects == null || objects.Count == 0 ? Option<ObjectData>.NONE : Option<ObjectData>.Some(objects[0]);
        }

        /// <summary>
        /// It takes the office of the zone, which no one has.
        /// </summary>
        public void TakeOffice(Zone zone)
        {
            Office zoneOffice = zone.GetComponent<Office>();
            Assertion.Assert(!zoneOffice.HasOccupant, "The office is taken");
            GiveUpOffice();
            zoneOffice.Occupy(this);
            office = zone;
        }

        /// <summary>
        /// Its office, if it has one, is free again.
        /// </summary>
        public void GiveUpOffice()
        {
            if (office == null)
            {
                return;
            }
            office.GetComponent<Office>().Vacate();
            office = null;
        }
    }
}
