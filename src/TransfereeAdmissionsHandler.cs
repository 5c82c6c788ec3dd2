/*
 * Collects how many transferee students are admitted at each year level and brings them in on a
 * repeating arrival day. Each entry is bound to a row display, and any count change recomputes the
 * tuition, subsidy and transferee totals shown in the labels. While school is running, day changes
 * advance polledDay. At hour 7 on the arrival day, the totals are announced, a coroutine adds
 * students level by level, tuition is paid and the counts are reset. At hour 17 on the day before,
 * a reminder goes out. The counter and the entries are saved and loaded through XML writers and
 * loaders.
 */
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using MEC;
using System.Collections.Generic;
using System.Xml;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class TransfereeAdmissionsHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private UniRx.ReactiveProperty<int> polledDay = new UniRx.ReactiveProperty<int>(0);
		private static readonly IntGameVariable TRANSFEREES_ARRIVAL_DAY_INTERVAL =
			new IntGameVariable("TransfereesArrivalDayInterval");

		[SerializeField]
		private TransfereeAdmissionRowDisplay[] entryDisplays;
		[SerializeField]
		private Text totalSubsidyLabel;
		[SerializeField]
		private Text tuitionIncomeLabel;
		[SerializeField]
		private Text arrivalLabel;

		private int totalTuition = 0;
		private int totalTransferees = 0;
		private SchoolData playerSchoolData;
		private static readonly InstanceWriter HANDLER_WRITER = new InstanceWriter(typeof(TransfereeAdmissionsHandler));
		private static readonly InstanceWriter ENTRY_WRITER = new InstanceWriter(typeof(TransfereeAdmissionEntry));
		private static readonly InstanceLoader HANDLER_LOADER = new InstanceLoader(typeof(TransfereeAdmissionsHandler));
		private static readonly InstanceLoader ENTRY_LOADER = new InstanceLoader(typeof(TransfereeAdmissionEntry));

		private readonly SimpleList<TransfereeAdmissionEntry> entries = new SimpleList<TransfereeAdmissionEntry>();

		protected override void Awake()
		{
			base.Awake();
			// There is one display row per year level. Entry i gets year level i + 1, and
			// Deserialize relies on this when it maps saved entries back by index.
			Assertion.Assert(this.entryDisplays.Length == YearLevel.ALL.Length);
			for (int i = 0; i < YearLevel.ALL.Length; i++)
			{
				var entry = new TransfereeAdmissionEntry();
				entry.YearLevel = i + 1;
				entry.StudentCount = 0;
				entry.SubscribeToStudentCount(OnCountChanged);
				entryDisplays[i].Init(entry);
				entries.Add(entry);
			}

			polledDay
				.Subscribe(OnPolledDayChanged);

			AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
			AddSignalListener(GameSignals.OPEN_TRANSFEREE_ADMISSIONS, OnOpen);
			AddSignalListener(GameSignals.CLEAR_ALL, ResetEntries);
			GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
		}

		private void OnDayChanged(ISignalParameters parameters)
		{
			if (!HasSchoolYearStarted())
			{
				return;
			}

			polledDay.Value += 1;
		}

		private void OnHourChanged(HourChanged parameter)
		{
			if (!HasSchoolYearStarted())
			{
				return;
			}

			const int ADMISSION_TIME = 7;
			const int NOTIFICATION_TIME = 17;

			switch (parameter.hour)
			{
				case ADMISSION_TIME:
					{
						// With an interval of 5, polledDay reaches 5 on the fifth day change after
						// a reset, and students arrive at 7:00 that day. The counter resets to 0
						// even when no transferees were set.
						bool hasArrivalDayCome = polledDay.Value >= TRANSFEREES_ARRIVAL_DAY_INTERVAL.Value;
						if (hasArrivalDayCome)
						{
							if (this.totalTransferees > 0)
							{
								NotifyTransfereesArrival();
								Timing.RunCoroutine(AddTransfereeStudents());
							}
							this.polledDay.Value = 0;
						}
					}
					break;

				case NOTIFICATION_TIME:
					{
						NotifyTransfereesComingTomorrow();
					}
					break;

				default:
					break;
			}
		}

		private void NotifyTransfereesArrival()
		{
			NotificationManager.AddNotification("XTransfereesArrived", new object[] { this.totalTransferees }, true, null);
		}

		private void NotifyTransfereesComingTomorrow()
		{
			// True only when exactly one day remains: with an interval of 5 and polledDay at 4,
			// the reminder goes out at 17:00 on the day before arrival.
			bool willBeArrivalDayTomorrow = (TRANSFEREES_ARRIVAL_DAY_INTERVAL.Value - this.polledDay.Value) == 1;
			if (!willBeArrivalDayTomorrow)
			{
				return;
			}

			if (this.totalTransferees > 0)
			{
				NotificationManager.AddNotification("XTransfereesComingTomorrow", new object[] { this.totalTransferees }, true, null);
			}
		}

		private IEnumerator<float> AddTransfereeStudents()
		{
			for (int i = 0; i < this.entries.Count; i++)
			{
				TransfereeAdmissionEntry entry = entries[i];
				GameSignals.ADD_TRANSFEREE_STUDENTS.Dispatch(new AddTransfereeStudents(entry.YearLevel, entry.StudentCount));
				// MEC waits one frame between year levels, so each level's students are added on a
				// separate frame.
				yield return 0;
			}
			// Funds and the completion signal use the totals as they stand after the last level;
			// the counts are reset only after that.
			GameSignals.ADD_FUNDS.Dispatch(new FundParameters(this.totalTuition, "TuitionIncome"));
			GameSignals.TRANSFEREE_STUDENTS_ADDED.Dispatch();
			ResetEntries();
		}

		private void ResetEntries()
		{
			for (int i = 0; i < this.entries.Count; i++)
			{
				this.entries[i].ResetStudentCount();
			}
		}

		private void OnOpen(ISignalParameters parameters)
		{
			OnPolledDayChanged(this.polledDay.Value);
		}

		private void OnPolledDayChanged(int polledDayCount)
		{
			if (!HasSchoolYearStarted())
			{
				arrivalLabel.text = "";
				return;
			}

			// Clamped at zero so that a counter at or past the interval reads "Today" instead of a
			// negative count.
			int daysUntilArrival = TRANSFEREES_ARRIVAL_DAY_INTERVAL.Value - polledDayCount;
			if (daysUntilArrival < 0)
			{
				daysUntilArrival = 0;
			}

			if (daysUntilArrival == 0)
			{
				arrivalLabel.text = LocalizationCenter.GetTranslation("Today");
			}
			else if (daysUntilArrival == 1)
			{
				arrivalLabel.text = LocalizationCenter.GetTranslation("Tomorrow");
			}
			else
			{
				var timeUnit = LocalizationCenter.GetTranslation("Days").ToLower();

				arrivalLabel.text = "{0} {1}".FormatWith(daysUntilArrival.ToString(), timeUnit);
			}
		}

		private void OnCountChanged(int count)
		{
			// Totals are rebuilt from every entry on each change, ignoring the count passed in.
			// The income modifier of the player's school scales both displayed figures.
			this.playerSchoolData = QuerySystem.Query<SchoolData>("GetSchoolData");

			//Calculate expected subsidy and tuition
			int totalSubsidy = 0;
			this.totalTuition = 0;
			this.totalTransferees = 0;
			for (int i = 0; i < this.entries.Count; i++)
			{
				totalSubsidy += this.entries[i].TotalSubsidy;
				this.totalTuition += this.entries[i].TotalTuition;
				this.totalTransferees += this.entries[i].StudentCount;
			}

			var perDayText = LocalizationCenter.GetTranslation("Day").ToLower();

			//Display totals
			totalSubsidyLabel.text = "+{0} / {1}".FormatWith(
				TextUtils.AsCommaSeparated(Mathf.RoundToInt(Mathf.RoundToInt(totalSubsidy * playerSchoolData.IncomeModifier))),
				perDayText
			);
			tuitionIncomeLabel.text = "+" + TextUtils.AsCommaSeparated(Mathf.RoundToInt(Mathf.RoundToInt(totalTuition * this.playerSchoolData.IncomeModifier)));
		}

		/// <summary>
		/// Besides clearing the counts, this overload answers CLEAR_ALL by dispatching
		/// SHOW_TIME_SINCE_START labelled with this type's name.
		/// </summary>
		private void ResetEntries(ISignalParameters parameters)
		{
			for (int i = 0; i < this.entries.Count; i++)
			{
				this.entries[i].ResetStudentCount();
			}

			var signal = GameSignals.SHOW_TIME_SINCE_START;
			signal.ClearParameters();
			signal.AddParameter("Label", GetType().Name);
			signal.Dispatch();
		}

		public override void Serialize(XmlWriter writer)
		{
			HANDLER_WRITER.WriteProperties(writer, this);

			for (int i = 0; i < this.entries.Count; i++)
			{
				ENTRY_WRITER.Write(writer, this.entries[i]);
			}
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			HANDLER_LOADER.Load(node, this);
			for (var i = 0; i < node.Children.Count; i++)
			{
				var childNode = node.Children[i];
				if (childNode.TagName == "TransfereeAdmissionEntry")
				{
					int yearLevel = childNode.GetAttributeAsInt("YearLevel");
					// Year level 1 maps to index 0; entries missing from the node keep their
					// current values.
					var entry = this.entries[yearLevel - 1];
					ENTRY_LOADER.Load(childNode, entry);
				}
			}
		}

		private static bool HasSchoolYearStarted()
		{
			return GameQueries.IS_SCHOOL_STARTED.Execute();
		}

		[Persist(0)]
		public int PolledDay
		{
			get { return polledDay.Value; }
			// Values above the interval are clamped, so a saved 9 with an interval of 5 becomes 5,
			// and arrival happens at the next 7:00 while school is running.
			set { polledDay.Value = Mathf.Min(value, TRANSFEREES_ARRIVAL_DAY_INTERVAL.Value); }
		}
	}
}
