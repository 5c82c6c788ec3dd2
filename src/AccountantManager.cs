/*
 * Creates, loads and tracks accountant characters in response to game signals. Hiring takes an
 * object from the prefab pool, randomises and configures it, and gives it a fixed schedule and an
 * office. It then assigns a fresh id, adds the character to the base manager's list and charges
 * its salary. Firing removes the character named by the signal, and hour and day changes are
 * passed to every tracked schedule. Loading from XML rebuilds each saved accountant from the pool
 * and records its id with the generator.
 */
namespace Game {
	using System;
	using Common;
	using Common.Signal;
	using UnityEngine;
	using Common.Xml;

	public class AccountantManager : CharacterTypeManager<Accountant>
	{
		[SerializeField]
		private PrefabManager pool;

		#region Fields
		private readonly IdGenerator idGenerator = new IdGenerator();

		private const string STAFF_PREFAB = "Accountant";
		#endregion

		protected override void Awake()
		{
			base.Awake();
			AddSignalListener(GameSignals.HIRE_ACCOUNTANT, Hire);
			AddSignalListener(GameSignals.FIRE_ACCOUNTANT, Fire);
			AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);

			GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);

			GameSignals.REMOVE_RANDOM_ACCOUNTANTS.AddListener(RemoveRandom);

			GameQueries.GET_ACCOUNTANT_COUNT.RegisterProvider(a => CharacterCount);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
			GameSignals.REMOVE_RANDOM_ACCOUNTANTS.RemoveListener(RemoveRandom);
		}

		private void Hire(ISignalParameters parameters) {
			// Falls back to the zone entrance tile when the signal carries no Tile parameter, or
			// one of another type.
			Tile tile = parameters.GetParameter("Tile") as Tile ?? ZoneUtils.ResolveEntranceTile();

			GameObject g = pool.Request(STAFF_PREFAB);
			g.transform.position = tile.Cell.bottomCenterWorldPosition;

			ResetCommonComponents(g);

			Character character = g.GetComponent<Character>();
			// Walking speed is picked at random between 0.45 and 0.65.
			character.MoveSpeed = UnityEngine.Random.Range(0.45F, 0.65F);
			character.Gender = Gender.ResolveRandomGender();
			character.GenerateName();

			CharacterView view = g.GetComponent<CharacterView>();
			view.Unique = false;
			view.Type = STAFF_PREFAB;
			view.HeadType = "Teacher";
			view.FaceType = "Generic";
			view.Gender = character.Gender.Id;
			view.FaceGender = view.Gender;
			view.HeadGender = view.Gender;

			Schedule schedule = g.GetComponent<Schedule>();
			SetDefaultSchedule(schedule);

			OfficeOccupant accountantOccupant = g.GetComponent<OfficeOccupant>();

			// The occupant id is assigned before the office at the tile is requested. Both signals
			// are shared objects, so their parameters are cleared before each use.
			Signal signal = GameSignals.ASSIGN_OFFICE_OCCUPANT_ID;
			signal.ClearParameters();
			signal.AddParameter("OfficeOccupant", accountantOccupant);
			signal.Dispatch();

			signal = GameSignals.ASSIGN_OFFICE_AT_TILE;
			signal.ClearParameters();
			signal.AddParameter("OfficeOccupant", accountantOccupant);
			signal.AddParameter("Tile", tile);
			signal.Dispatch();

			Accountant accountant = g.GetRequiredComponent<Accountant>();
			accountant.Id = idGenerator.Generate();
			Add(accountant);

			// Charges one year's scaled accountant salary at hire time.
			GameSignals.USE_FUNDS.Dispatch(new FundParameters(StaffType.ACCOUNTANT.ScaledYearlySalary, STAFF_PREFAB));
			GameSignals.STAFF_ADDED.Dispatch();
		}

		private void SetDefaultSchedule(Schedule schedule) {
			// Gives work from 6 to 13, lunch from 13 to 14 and work again from 14 to 16.
			schedule.Add(null, 6, 13, "Work");
			schedule.Add(null, 13, 14, "Lunch");
			schedule.Add(null, 14, 16, "Work");
			schedule.Sort();
		}
			
		private void Fire(ISignalParameters parameters) {
			Accountant accountant = (parameters.GetParameter("CharacterObject") as GameObject).GetRequiredComponent<Accountant>();
			Remove(accountant);
		}

		private void OnHourChanged(HourChanged parameter) {
			RememberHour(parameter.hour);
		}

		private void OnDayChanged(ISignalParameters parameters) {
			// A new day is treated as hour 6, where the default schedule starts.
			RememberHour(6);
		}

		private void RememberHour(int hour) {
			for (int i = 0; i < CharacterCount; i++) {
				GetCharacterByIndex(i).Schedule.RememberTime(hour);
			}
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			for (int i = 0; i < node.Children.Count; i++)
			{
				SimpleXmlNode child = node.Children[i];
				// Only children tagged with the prefab name are loaded, and other tags are
				// skipped.
				if (child.TagName.EqualsFast(STAFF_PREFAB))
				{
					Load(child);
				}
			}
		}

		private void Load(SimpleXmlNode node)
		{
			GameObject instance = pool.Request(STAFF_PREFAB);
			Accountant accountant = instance.GetComponent<Accountant>();
			Character character = accountant.GetComponent<Character>();
			accountant.Deserialize(node);

			// Saves with no gender fall back to the gender stored on the view.
			if (character.Gender == Gender.NONE)
			{
				CharacterView view = instance.GetComponent<CharacterView>();
				character.Gender = Gender.Convert(view.Gender);
			}

			idGenerator.SaveGenerated(accountant.Id);
			Add(accountant);
		}
	}
}
