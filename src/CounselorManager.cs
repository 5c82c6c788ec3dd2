using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The school's counselors: it hires one into the office zone at the clicked tile, or at the
    /// entrance when no tile is given (HIRE_COUNSELOR), pays its yearly salary, follows its day's
    /// schedule, counts them (GET_COUNSELOR_COUNT), removes so many at random
    /// (REMOVE_RANDOM_COUNSELORS) and tells the panels of each one added (MANAGED_CHARACTER_ADDED).
    /// </summary>
    public class CounselorManager : CharacterTypeManager<Counselor>
    {
        private const string STAFF_PREFAB = "Counselor";

        [SerializeField]
        private PrefabManager pool;

        private readonly IdGenerator idGenerator = new IdGenerator();

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.HIRE_COUNSELOR, Hire);
            AddSignalListener(GameSignals.DAY_CHANGED, _ => RememberHour(6));
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
            GameQueries.GET_COUNSELOR_COUNT.RegisterProvider(_ => CharacterCount);
            GameSignals.REMOVE_RANDOM_COUNSELORS.AddListener(RemoveRandom);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
            GameSignals.REMOVE_RANDOM_COUNSELORS.RemoveListener(RemoveRandom);
        }

        /// <summary>
        /// The counselor with the id; null when there is none.
        /// </summary>
        public Counselor Find(int id)
        {
            foreach (Counselor counselor in Characters)
            {
                if (counselor.Id == id)
                {
                    return counselor;
                }
            }
            return null;
        }

        private void Hire(ISignalParameters parameters)
        {
            Tile tile = parameters.GetParameter("Tile") as Tile ?? ZoneUtils.ResolveEntranceTile();
            Counselor counselor = Request();
            counselor.transform.position = tile.Cell.bottomCenterWorldPosition;
            Character character = counselor.Character;
            character.MoveSpeed = Random.Range(0.45f, 0.65f);
            character.Gender = Gender.ResolveRandomGender();
            character.GenerateName();
            counselor.Id = idGenerator.Generate();

            Signal signal = GameSignals.ASSIGN_OFFICE_OCCUPANT_ID;
            signal.ClearParameters();
            signal.AddParameter("OfficeOccupant", counselor.OfficeOccupant);
            signal.Dispatch();
            signal = GameSignals.ASSIGN_OFFICE_AT_TILE;
            signal.ClearParameters();
            signal.AddParameter("OfficeOccupant", counselor.OfficeOccupant);
            signal.AddParameter("Tile", tile);
            signal.Dispatch();

            Register(counselor);
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(StaffType.COUNSELOR.ScaledYearlySalary, STAFF_PREFAB));
            GameSignals.STAFF_ADDED.Dispatch();
        }

        private Counselor Request()
        {
            GameObject go = pool.Request(STAFF_PREFAB);
            ResetCommonComponents(go);
            Counselor counselor = go.GetRequiredComponent<Counselor>();
            // Work 6–13, lunch 13–14, work 14–16, as the other office staff.
            counselor.Schedule.Add(null, 6, 13, "Work");
            counselor.Schedule.Add(null, 13, 14, "Lunch");
            counselor.Schedule.Add(null, 14, 16, "Work");
            counselor.Schedule.Sort();
            counselor.Schedule.RememberTime(GameQueries.GET_HOUR.Execute());
            return counselor;
        }

        /// <summary>
        /// A hired or loaded counselor is drawn by its gender, as the session rows' portraits
        /// show it, and told of.
        /// </summary>
        private void Register(Counselor counselor)
        {
            CharacterView view = counselor.GetComponent<CharacterView>();
            view.Unique = false;
            view.Type = STAFF_PREFAB;
            view.HeadType = "Teacher";
            view.FaceType = "Generic";
            view.Gender = counselor.Character.Gender.Id;
            view.FaceGender = view.Gender;
            view.HeadGender = view.Gender;
            Add(counselor);
            Signal added = GameSignals.MANAGED_CHARACTER_ADDED;
            added.ClearParameters();
            added.AddParameter("ManagedCharacter", counselor.gameObject);
            added.Dispatch();
        }

        private void OnHourChanged(HourChanged parameter)
        {
            RememberHour(parameter.hour);
        }

        private void RememberHour(int hour)
        {
            foreach (Counselor counselor in Characters)
            {
                counselor.Schedule.RememberTime(hour);
            }
        }

        /// <summary>
        /// The running game's counselors leave with their session rows before the save's come.
        /// </summary>
        public override void Load()
        {
            foreach (Counselor counselor in Characters)
            {
                Signal removed = GameSignals.MANAGED_CHARACTER_REMOVED;
                removed.ClearParameters();
                removed.AddParameter("ManagedCharacter", counselor.gameObject);
                removed.Dispatch();
            }
            base.Load();
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (Counselor counselor in Characters)
            {
                counselor.Serialize(writer);
            }
        }

        /// <summary>
        /// Each saved counselor comes back with its id, patient, character and office.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName.EqualsFast(STAFF_PREFAB))
                {
                    Counselor counselor = Request();
                    counselor.Deserialize(child);
                    idGenerator.SaveGenerated(counselor.Id);
                    Register(counselor);
                }
            }
        }
    }
}
