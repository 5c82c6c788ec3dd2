/*
 * Manages hired lawyers. A hire takes a pooled "Lawyer" object and places it on a tile. It then
 * randomises speed and gender, configures the view, sets a fixed schedule, requests an office,
 * assigns a new id, registers the lawyer and charges the yearly salary. Firing removes the lawyer.
 * Hour and day signals replay the current time into every lawyer's schedule. Loading rebuilds
 * lawyers from "Lawyer" child nodes and reports each saved id to the id generator. The lawyer
 * count query is also answered here.
 */
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    public class LawyerManager : CharacterTypeManager<Lawyer>
    {
        /// <summary>
        /// Used by both Hire and Load, so new ids and loaded ids go through the same generator.
        /// </summary>
        private readonly IdGenerator idGenerator = new IdGenerator();

        [SerializeField]
        private PrefabManager pool;

        /// <summary>
        /// This one string serves as the pool key, the view type and the XML tag that Deserialize
        /// matches.
        /// </summary>
        private const string STAFF_PREFAB = "Lawyer";

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.HIRE_LAWYER, Hire);
            AddSignalListener(GameSignals.FIRE_LAWYER, Fire);
            AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
            GameSignals.REMOVE_RANDOM_LAWYERS.AddListener(RemoveRandom);
            
            // The count provider ignores its argument and returns the current CharacterCount.
            GameQueries.GET_LAWYER_COUNT.RegisterProvider((a) => CharacterCount);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
            GameSignals.REMOVE_RANDOM_LAWYERS.RemoveListener(RemoveRandom);
        }

        private void Hire(ISignalParameters parameters)
        {
            // Uses the entrance tile when the parameters carry no Tile.
            var tile = parameters.GetParameter("Tile") as Tile ?? ZoneUtils.ResolveEntranceTile();

            GameObject characterObject = pool.Request(STAFF_PREFAB);
            characterObject.transform.position = tile.Cell.bottomCenterWorldPosition;

            ResetCommonComponents(characterObject);

            var character = characterObject.GetComponent<Character>();
            // The float overload of Random.Range gives a speed between 0.45 and 0.65.
            character.MoveSpeed = Random.Range(0.45f, 0.65f);
            character.Gender = Gender.ResolveRandomGender();
            character.GenerateName();

            var characterView = characterObject.GetComponent<CharacterView>();
            characterView.Unique = false;
            characterView.Type = STAFF_PREFAB;
            characterView.HeadType = "Teacher";
            characterView.FaceType = "Generic";
            characterView.Gender = character.Gender.Id;
            // Face and head gender are both copied from the view gender, which was set from the
            // character's gender id.
            characterView.FaceGender = characterView.Gender;
            characterView.HeadGender = characterView.Gender;

            var schedule = characterObject.GetComponent<Schedule>();
            SetDefaultSchedule(schedule);

            var officeOccupant = characterObject.GetComponent<OfficeOccupant>();
            // Two office signals are sent in order. The first assigns the occupant an id, and the
            // second assigns an office at the hire tile. Each shared signal is cleared before new
            // parameters are added.
            Common.Signal.Signal assignOccupantIdSignal = GameSignals.ASSIGN_OFFICE_OCCUPANT_ID;
            assignOccupantIdSignal.ClearParameters();
            assignOccupantIdSignal.AddParameter("OfficeOccupant", officeOccupant);
            assignOccupantIdSignal.Dispatch();

            Common.Signal.Signal assignOccupantAtTileSignal = GameSignals.ASSIGN_OFFICE_AT_TILE;
            assignOccupantAtTileSignal.ClearParameters();
            assignOccupantAtTileSignal.AddParameter("OfficeOccupant", officeOccupant);
            assignOccupantAtTileSignal.AddParameter("Tile", tile);
            assignOccupantAtTileSignal.Dispatch();

            Lawyer lawyer = characterObject.GetRequiredComponent<Lawyer>();
            lawyer.Id = idGenerator.Generate();

            Add(lawyer);

            // The scaled yearly salary is charged once, at hire, and tagged with "Lawyer".
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(StaffType.LAWYER.ScaledYearlySalary, STAFF_PREFAB));
            GameSignals.STAFF_ADDED.Dispatch();
        }

        private void SetDefaultSchedule(Schedule schedule)
        {
            // Default day: Work from 6 to 13, Lunch from 13 to 14, Work from 14 to 16. Sort is
            // called after all three entries are added.
            schedule.Add(null, 6, 13, "Work");
            schedule.Add(null, 13, 14, "Lunch");
            schedule.Add(null, 14, 16, "Work");
            schedule.Sort();
        }

        private void Fire(ISignalParameters parameters)
        {
            // Requires a CharacterObject parameter holding a GameObject that has a Lawyer
            // component.
            Lawyer lawyer = (parameters.GetParameter("CharacterObject") as GameObject).GetRequiredComponent<Lawyer>();
            Remove(lawyer);
        }

        private void OnHourChanged(HourChanged parameter)
        {
            RememberHour(parameter.hour);
        }
        
        private void OnDayChanged(ISignalParameters parameters)
        {
            // A new day replays hour 6, the start of the first default schedule entry.
            RememberHour(6);
        }

        private void RememberHour(int hour)
        {
            for (int i = 0; i < CharacterCount; ++i)
            {
                // Each lawyer's schedule is told the hour through RememberTime.
                GetCharacterByIndex(i).Schedule.RememberTime(hour);
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            // Only children tagged "Lawyer" are loaded. Any other child is ignored.
            for (int i = 0; i < node.Children.Count; ++i)
            {
                SimpleXmlNode child = node.Children[i];

                if (child.TagName.EqualsFast(STAFF_PREFAB))
                {
                    Load(child);
                }
            }
        }

        private void Load(SimpleXmlNode node)
        {
            GameObject characterObject = pool.Request(STAFF_PREFAB);
            var lawyer = characterObject.GetComponent<Lawyer>();
            Character character = lawyer.GetComponent<Character>();
            // Deserializing restores the id and other persisted fields before the gender check and
            // registration below.
            lawyer.Deserialize(node);

            // If the saved data leaves the gender as NONE, it is rebuilt from the view's stored
            // gender id.
            if (character.Gender == Gender.NONE)
            {
                var characterView = characterObject.GetComponent<CharacterView>();
                character.Gender = Gender.Convert(characterView.Gender);
            }

            // The loaded id is reported to the generator before the lawyer is registered.
            idGenerator.SaveGenerated(lawyer.Id);
            Add(lawyer);
        }
    }
}
