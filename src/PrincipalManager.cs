/*
 * Hires and keeps at most one principal and one vice principal, and saves and restores them. Each
 * HIRE_PRINCIPAL fills the first empty slot. The outer Create pays the salary and announces the
 * new staff member. The inner Create, which loading also uses, builds the character from the pool,
 * gives it its schedule and asks for its office. DAY_CHANGED and HOUR_CHANGED pass the hour on to
 * both schedules. Load removes the running pair before Deserialize rebuilds them from XML.
 */
using System.Globalization;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Hires the principal at the tile that HIRE_PRINCIPAL carries, and once a principal stands, the
    /// vice principal (the vice principal's tool sends the same signal): a staff character from
    /// the pool, paid its yearly salary, who works in the office zone on that tile, if that zone
    /// is an office that no one has, from six to four with an hour for lunch.
    /// </summary>
    public class PrincipalManager : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// These names are also the XML element names in Serialize, and Deserialize compares tags
        /// against PRINCIPAL_PREFAB, so renaming them changes the save format.
        /// </summary>
        private const string PRINCIPAL_PREFAB = "Principal";
        private const string VICE_PRINCIPAL_PREFAB = "VicePrincipal";

        [SerializeField]
        private PrefabManager pool;

        private Principal principal;
        private Principal vicePrincipal;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(pool);
            AddSignalListener(GameSignals.HIRE_PRINCIPAL, Hire);
            // At a day change both schedules are set to hour 6, the hour the first Work entry
            // begins.
            AddSignalListener(GameSignals.DAY_CHANGED, _ => RememberHour(6));
            // Added directly rather than through AddSignalListener, so OnDestroy has to remove it
            // by hand.
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
            GameQueries.GET_PRINCIPAL_COUNT.RegisterProvider(_ => principal != null ? 1 : 0);
            GameQueries.GET_VICE_PRINCIPAL_COUNT.RegisterProvider(_ => vicePrincipal != null ? 1 : 0);
            // Without a principal, this answers NO_OFFICE, even if a vice principal has an office.
            GameQueries.GET_PRINCIPAL_OFFICE_ZONE_ID.RegisterProvider(_ => principal != null ? principal.OfficeOccupant.OfficeZoneId : OfficeOccupant.NO_OFFICE);
            QueryManager.RegisterProvider<GetPrincipalRequest, Principal>(_ => principal);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
        }

        private void Hire(ISignalParameters parameters)
        {
            // A missing Tile parameter (null) falls back to the entrance tile.
            var tile = (Tile)parameters.GetParameter(ParameterId.TILE) ?? ZoneUtils.ResolveEntranceTile();
            // The principal is hired first. A hire while both slots are filled creates no one and
            // pays nothing.
            if (principal == null)
            {
                principal = Create(PRINCIPAL_PREFAB, tile, StaffType.PRINCIPAL);
                GameSignals.PRINCIPAL_HIRED.Dispatch();
            }
            else if (vicePrincipal == null)
            {
                vicePrincipal = Create(VICE_PRINCIPAL_PREFAB, tile, StaffType.VICE_PRINCIPAL);
            }
        }

        private Principal Create(string prefab, Tile tile, StaffType staffType)
        {
            // The speed is random between 0.45 and 0.65. Passing a null name makes the inner
            // Create generate one.
            Principal created = Create(prefab, tile, tile.Cell.bottomCenterWorldPosition, Random.Range(0.45f, 0.65f), Gender.ResolveRandomGender(), null);
            // The staff type's scaled yearly salary is paid at once, labeled with the prefab name.
            // Only hiring pays, because Deserialize calls the inner Create directly.
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(staffType.ScaledYearlySalary, prefab));
            GameSignals.STAFF_ADDED.Dispatch();
            return created;
        }

        /// <summary>
        /// A principal of the prefab at the position, with the office at the tile (none without
        /// one); a new one's name is made up.
        /// </summary>
        private Principal Create(string prefab, Tile tile, Vector3 position, float moveSpeed, Gender gender, string name)
        {
            GameObject go = pool.Request(prefab);
            go.transform.position = position;
            // The pooled object may have served before, since Load recycles principals, so every
            // component's state is reset before the new values are set.
            foreach (AcademiaComponent component in go.GetComponents<AcademiaComponent>())
            {
                component.ResetStates();
            }

            var character = go.GetRequiredComponent<Character>();
            character.MoveSpeed = moveSpeed;
            character.Gender = gender;
            if (name == null)
            {
                character.GenerateName();
            }
            else
            {
                character.CharacterName = name;
            }

            var view = go.GetRequiredComponent<CharacterView>();
            // The head, face and body all take the character's gender id.
            view.Unique = false;
            view.Type = prefab;
            view.HeadType = "Teacher";
            view.FaceType = "Generic";
            view.Gender = character.Gender.Id;
            view.FaceGender = view.Gender;
            view.HeadGender = view.Gender;

            var principalComponent = go.GetRequiredComponent<Principal>();
            Schedule schedule = principalComponent.Schedule;
            // Work runs from 6 to 13, Lunch from 13 to 14 and Work again from 14 to 16.
            // RememberTime with the current hour lets the current entry resolve at once, without
            // waiting for the next HOUR_CHANGED.
            schedule.Add(null, 6, 13, "Work");
            schedule.Add(null, 13, 14, "Lunch");
            schedule.Add(null, 14, 16, "Work");
            schedule.Sort();
            schedule.RememberTime(GameQueries.GET_HOUR.Execute());

            // The occupant id is assigned first. An office at the tile is requested only when
            // there is a tile.
            Dispatch(GameSignals.ASSIGN_OFFICE_OCCUPANT_ID, principalComponent.OfficeOccupant, null);
            if (tile != null)
            {
                Dispatch(GameSignals.ASSIGN_OFFICE_AT_TILE, principalComponent.OfficeOccupant, tile);
            }
            return principalComponent;
        }

        private static void Dispatch(Signal signal, OfficeOccupant occupant, Tile tile)
        {
            // These signal objects are shared, so without clearing them, parameters from an
            // earlier dispatch, such as a Tile, would still be attached.
            signal.ClearParameters();
            signal.AddParameter("OfficeOccupant", occupant);
            if (tile != null)
            {
                signal.AddParameter("Tile", tile);
            }
            signal.Dispatch();
        }

        private void OnHourChanged(HourChanged parameter)
        {
            RememberHour(parameter.hour);
        }

        private void RememberHour(int hour)
        {
            // Before anyone is hired, both calls do nothing.
            principal?.Schedule.RememberTime(hour);
            vicePrincipal?.Schedule.RememberTime(hour);
        }

        /// <summary>
        /// A load starts without principals: the running game's leave their offices and the lot.
        /// </summary>
        public override void Load()
        {
            // Each occupant gives up its office before it returns to the pool, so the loaded
            // principals can take those zones.
            foreach (Principal staff in new[] { principal, vicePrincipal })
            {
                if (staff != null)
                {
                    staff.OfficeOccupant.GiveUpOffice();
                    staff.gameObject.GetRequiredComponent<SwarmItem>().Recycle();
                }
            }
            principal = null;
            vicePrincipal = null;
        }

        /// <summary>
        /// Saves the principal and the vice principal: where each stands, its speed, gender and
        /// name, and its office.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            Write(writer, PRINCIPAL_PREFAB, principal);
            Write(writer, VICE_PRINCIPAL_PREFAB, vicePrincipal);
        }

        private static void Write(XmlWriter writer, string prefab, Principal staff)
        {
            if (staff == null)
            {
                return;
            }
            Character character = staff.GetComponent<Character>();
            writer.WriteStartElement(prefab);
            // The invariant culture keeps '.' as the decimal separator whatever the locale. Z is
            // not saved, and Deserialize restores it as 0.
            writer.WriteAttributeString("X", staff.transform.position.x.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Y", staff.transform.position.y.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("MoveSpeed", character.MoveSpeed.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Gender", character.Gender.Id);
            writer.WriteAttributeString("Name", character.CharacterName);
            writer.WriteAttributeString("Office", staff.OfficeOccupant.OfficeZoneId.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// The principals come back where they stood, each in its office; nothing is paid again.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                // An office id with no matching zone gives no tile, so no office is requested.
                // Otherwise the office's first position supplies the tile.
                Zone office = ZoneUtils.GetZoneWithId(ZoneType.OFFICE.Id, child.GetAttributeAsInt("Office"));
                Tile tile = office == null ? null : office.Positions[0].ResolveTile();
                // A saved name is passed in, so no name is generated, and no salary is paid and no
                // STAFF_ADDED is sent.
                Principal loaded = Create(child.TagName, tile, new Vector3(child.GetAttributeAsFloat("X"), child.GetAttributeAsFloat("Y")),
                    child.GetAttributeAsFloat("MoveSpeed"), Gender.Convert(child.GetAttribute("Gender")), child.GetAttribute("Name"));
                // Any tag other than Principal is taken as the vice principal.
                if (child.TagName == PRINCIPAL_PREFAB)
                {
                    principal = loaded;
                    // PRINCIPAL_HIRED is sent again on load, as it is on a hire.
                    GameSignals.PRINCIPAL_HIRED.Dispatch();
                }
                else
                {
                    vicePrincipal = loaded;
                }
            }
        }
    }
}
