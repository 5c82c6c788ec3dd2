/*
 * Drives the delinquency group panel, where delinquents of one selected delinquency type are moved
 * between group rows and the unassigned pool, and where a default group per type is chosen.
 * Signals open the panel, pick a type or a row, and change the hour; each path ends in
 * UpdateDisplay, which reads counts through GameQueries and redraws the labels and rows. The
 * selected type and selected row are kept as state, and the move methods act on that pair. The
 * per-type default assignment is exposed to DelinquencyManager as a provider and persisted through
 * the writer and loader.
 */
using System;
using System.Xml;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using Game.Achievements;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class DelinquencyGroupHandler : SignalHandlerAcademiaComponent
	{
		/// <summary>
		/// Marked for persistence; the setter replaces the whole assignment object, which is how
		/// saved defaults take effect after a load.
		/// </summary>
		[Persist]
		public DelinquencyGroupDefaultAssignment DefaultAssignment
		{
			get { return this.defaultAssignment; }
			set { this.defaultAssignment = value; }
		}

		[SerializeField]
		private Text detentionSeatsLabel;

		[SerializeField]
		private Text counselorCountLabel;

		[SerializeField]
		private ToggleGroup rowsToggleGroup;

		[SerializeField]
		private Toggle[] delinquencyTypeToggles;

		[SerializeField]
		private DelinquencyGroupRow[] rows;

		[SerializeField]
		private Button[] assignButtons;

		/// <summary>
		/// Starts at NONE until a type toggle dispatches SELECT_DELINQUENCY_TYPE, so row counts
		/// before that use NONE's id.
		/// </summary>
		private DelinquencyType delinquencyType = DelinquencyType.NONE;

		/// <summary>
		/// Holds a group type id set by SelectRow, not an index into rows.
		/// </summary>
		private int selectedRow;

		private Color negativeTextColor;

		/// <summary>
		/// Raised by a row's default-group toggle; the handler applies the group to whichever
		/// delinquency type is currently selected.
		/// </summary>
		public static readonly TypedSignal<SetDefaultDelinquencyGroupToSelectedDelinquencyType>
			SET_DEFAULT_DELINQUENCY_GROUP_TO_SELECTED_DELINQUENCY_TYPE =
				new TypedSignal<SetDefaultDelinquencyGroupToSelectedDelinquencyType>();

		private static readonly INotificationFocusResolver OPEN_DELINQUENCY_GROUP_WITH_UNASSIGNED =
			new OpenDelinquencyGroupFocusResolver(GameSignals.SELECT_DELINQUENCY_TYPE_WITH_UNASSIGNED);

		private static readonly INotificationFocusResolver OPEN_DELINQUENCY_GROUP_WITH_COUNSELING_ASSIGNMENT =
			new OpenDelinquencyGroupFocusResolver(
				GameSignals.SELECT_DELINQUENCY_TYPE_WITH_COUNSELING_ASSIGNMENT);

		/// <summary>
		/// Research names checked by HasUnlockedDelinquencyGroupRelatedResearch; unlocking any one
		/// of them enables the assign buttons.
		/// </summary>
		private static readonly string[] DELINQUENCY_GROUP_RELATED_RESEARCH =
		{
			"DetentionRooms",
			"Counseling",
			"DelinquencyGroup"
		};

		private DelinquencyGroupDefaultAssignment defaultAssignment = new DelinquencyGroupDefaultAssignment();

		private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(DelinquencyGroupHandler));
		private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(DelinquencyGroupHandler));

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(detentionSeatsLabel);
			Assertion.AssertNotNull(counselorCountLabel);
			Assertion.AssertNotNull(rowsToggleGroup);
			Assertion.Assert(delinquencyTypeToggles.Length > 0);
			Assertion.Assert(rows.Length > 0);
			Assertion.Assert(assignButtons.Length > 0);
			// The parsed colour marks the detention seat label when seats are full.
			ColorUtility.TryParseHtmlString("#FF7040", out this.negativeTextColor);

			AddSignalListener(GameSignals.OPEN_DELINQUENCY_GROUP, this.OnOpen);
			AddSignalListener(GameSignals.SELECT_DELINQUENCY_TYPE_WITH_COUNSELING_ASSIGNMENT,
				this.SelectDelinquencyTypeWithCounselingAssignment);
			AddSignalListener(GameSignals.SELECT_DELINQUENCY_TYPE_WITH_UNASSIGNED,
				this.SelectDelinquencyTypeWithUnassigned);
			GameSignals.TOGGLE_DELINQUENCY_TYPE_IN_DELINQUENCY_GROUP.AddListener(this.ToggleDelinquencyType);
			GameSignals.SELECT_DELINQUENCY_TYPE.AddListener(this.SelectDelinquencyType);
			GameSignals.LANGUAGE_CHANGED.AddListener(this.OnLanguageChanged);
			GameSignals.HOUR_CHANGED.AddListener(this.OnHourChanged);
			// DelinquencyManager reads each type's default group through this provider, so it
			// always sees the current defaultAssignment, including one replaced by Load.
			DelinquencyManager.GET_DEFAULT_DELINQUENCY_GROUP_TYPE.RegisterProvider(
				delTypeInt => this.defaultAssignment.GetAssignment(delTypeInt));
			SET_DEFAULT_DELINQUENCY_GROUP_TO_SELECTED_DELINQUENCY_TYPE.AddListener(
				this.SetDefaultGroupAssignment);
		}

		protected override void OnDestroy()
		{
			GameSignals.HOUR_CHANGED.RemoveListener(this.OnHourChanged);
			GameSignals.TOGGLE_DELINQUENCY_TYPE_IN_DELINQUENCY_GROUP.RemoveListener(this.ToggleDelinquencyType);
			GameSignals.SELECT_DELINQUENCY_TYPE.RemoveListener(this.SelectDelinquencyType);
			GameSignals.LANGUAGE_CHANGED.RemoveListener(this.OnLanguageChanged);
			SET_DEFAULT_DELINQUENCY_GROUP_TO_SELECTED_DELINQUENCY_TYPE.RemoveListener(
				this.SetDefaultGroupAssignment);
			base.OnDestroy();
		}

		private void OnHourChanged(HourChanged parameter)
		{
			CheckUnassignedDelinquentsNotif(parameter);
			this.CheckAssignedCounselingButNoCounselorsNotif(parameter);
		}

		/// <summary>
		/// Fires at most once a day, at hour 8, and only when the unassigned group holds at least
		/// one delinquent.
		/// </summary>
		private static void CheckUnassignedDelinquentsNotif(in HourChanged parameter)
		{
			if (parameter.hour != 8)
			{
				return;
			}

			int amount = GameQueries.GET_DELINQUENTS_GROUP_COUNT.Execute(DelinquencyGroupType.UNASSIGNED.Id);
			if (amount > 0)
			{
				NotificationManager.AddNotification("HaveUnassignedDelinquents", null,
					DelinquencyGroupHandler.OPEN_DELINQUENCY_GROUP_WITH_UNASSIGNED);
			}
		}

		/// <summary>
		/// At hour 7, when no counselors exist, scans every type and raises a single notification
		/// for the first type with anyone in counseling; with one or more counselors it does
		/// nothing.
		/// </summary>
		private void CheckAssignedCounselingButNoCounselorsNotif(in HourChanged parameter)
		{
			if (parameter.hour != 7)
			{
				return;
			}

			int counselorCount = GameQueries.GET_COUNSELOR_COUNT.Execute();
			if (counselorCount > 0)
			{
				return;
			}

			for (int i = 0; i < DelinquencyType.ALL.Length; i++)
			{
				DelinquencyType delinquencyType = DelinquencyType.ALL[i];
				GetDelinquentGroupCountByDelinquentType req = new GetDelinquentGroupCountByDelinquentType(
					delinquencyType.Id, DelinquencyGroupType.COUNSELING.Id);
				int amount = GameQueries.GET_DELINQUENTS_GROUP_COUNT_BY_TYPE.Execute(req);
				if (amount > 0)
				{
					NotificationManager.AddNotification("DelinquentsAssignedToCounselingButNoCounselor", null,
						DelinquencyGroupHandler.OPEN_DELINQUENCY_GROUP_WITH_COUNSELING_ASSIGNMENT);
					return;
				}
			}
		}

		/// <summary>
		/// Without any related research the assign buttons are disabled and the row toggles may all
		/// be off, so nothing is selected; with research a row is forced on and switching off is
		/// forbidden.
		/// </summary>
		private void OnOpen(ISignalParameters parameters)
		{
			bool hasUnlockedResearch = DelinquencyGroupHandler.HasUnlockedDelinquencyGroupRelatedResearch();
			for (int i = 0; i < this.assignButtons.Length; i++)
			{
				this.assignButtons[i].interactable = hasUnlockedResearch;
			}

			if (hasUnlockedResearch)
			{
				this.EnsureSelectedRow();
				this.rowsToggleGroup.allowSwitchOff = false;
			}
			else
			{
				this.rowsToggleGroup.allowSwitchOff = true;
				this.rowsToggleGroup.SetAllTogglesOff();
			}

			this.UpdateDisplay();
		}

		/// <summary>
		/// Picks the first row whose toggle exists and is interactable, and only when no row toggle
		/// is on yet.
		/// </summary>
		private void EnsureSelectedRow()
		{
			if (this.rowsToggleGroup.AnyTogglesOn())
			{
				return;
			}

			for (int i = 0; i < this.rows.Length; i++)
			{
				Toggle rowToggle = this.rows[i].RowToggle;
				if (rowToggle != null && rowToggle.interactable)
				{
					rowToggle.isOn = true;
					break;
				}
			}
		}

		private static bool HasUnlockedDelinquencyGroupRelatedResearch()
		{
			for (int i = 0; i < DelinquencyGroupHandler.DELINQUENCY_GROUP_RELATED_RESEARCH.Length; i++)
			{
				if (!ResearchUtils.IsLocked(DELINQUENCY_GROUP_RELATED_RESEARCH[i]))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Type ids start at 1 while the toggle array starts at 0, so type 1 uses toggle 0. Turning
		/// the toggle off before on makes the isOn setter see a change, so its listeners fire even
		/// when it was already on.
		/// </summary>
		private void ToggleDelinquencyType(int delinquencyTypeInt)
		{
			this.delinquencyTypeToggles[delinquencyTypeInt - 1].isOn = false;
			this.delinquencyTypeToggles[delinquencyTypeInt - 1].isOn = true;
		}

		/// <summary>
		/// Opens the panel on the first type with delinquents in counseling and also ticks the
		/// counseling row; if no type has any, nothing changes.
		/// </summary>
		private void SelectDelinquencyTypeWithCounselingAssignment(ISignalParameters parameters)
		{
			for (int i = 0; i < DelinquencyType.ALL.Length; i++)
			{
				DelinquencyType delinquencyType = DelinquencyType.ALL[i];
				GetDelinquentGroupCountByDelinquentType req = new GetDelinquentGroupCountByDelinquentType(
					delinquencyType.Id, DelinquencyGroupType.COUNSELING.Id);
				int amount = GameQueries.GET_DELINQUENTS_GROUP_COUNT_BY_TYPE.Execute(req);
				if (amount > 0)
				{
					this.ToggleDelinquencyType(delinquencyType.Id);
					this.TickGroupRow(DelinquencyGroupType.COUNSELING);
					return;
				}
			}
		}

		/// <summary>
		/// Only the type toggle is switched here; no row is ticked.
		/// </summary>
		private void SelectDelinquencyTypeWithUnassigned(ISignalParameters parameters)
		{
			for (int i = 0; i < DelinquencyType.ALL.Length; i++)
			{
				DelinquencyType delinquencyType = DelinquencyType.ALL[i];
				GetDelinquentGroupCountByDelinquentType req = new GetDelinquentGroupCountByDelinquentType(
					delinquencyType.Id, DelinquencyGroupType.UNASSIGNED.Id);
				int amount = GameQueries.GET_DELINQUENTS_GROUP_COUNT_BY_TYPE.Execute(req);
				if (amount > 0)
				{
					this.ToggleDelinquencyType(delinquencyType.Id);
					return;
				}
			}
		}

		/// <summary>
		/// Ticks the first row whose group id matches and stops.
		/// </summary>
		private void TickGroupRow(DelinquencyGroupType groupType)
		{
			for (int i = 0; i < this.rows.Length; i++)
			{
				if (this.rows[i].DelinquencyGroupTypeInt == groupType.Id)
				{
					this.rows[i].RowToggle.isOn = true;
					return;
				}
			}
		}

		private void SelectDelinquencyType(int delinquencyTypeInt)
		{
			this.delinquencyType = DelinquencyType.Convert(delinquencyTypeInt);
			this.UpdateDisplay();
		}

		/// <summary>
		/// Shows detention use as students over seats; the label turns to the negative colour once
		/// students reach capacity, for example 5/5 or 6/5, while 3/5 stays white.
		/// </summary>
		private void UpdateDisplay()
		{
			int detentionGroupStudentCount =
				GameQueries.GET_DELINQUENTS_GROUP_COUNT.Execute(DelinquencyGroupType.DETENTION.Id);
			int detentionGroupCapacity = GameQueries.GET_DETENTION_SEAT_COUNT.Execute();
			this.detentionSeatsLabel.text = detentionGroupStudentCount + "/" + detentionGroupCapacity;
			this.detentionSeatsLabel.color = detentionGroupStudentCount >= detentionGroupCapacity
				? this.negativeTextColor
				: ColorUtils.WHITE;
			this.counselorCountLabel.text = GameQueries.GET_COUNSELOR_COUNT.Execute().ToString();
			this.UpdateRowsDisplay();
		}

		/// <summary>
		/// Each row shows the count for the selected type only, while the achievement dispatch uses
		/// the whole group's count across types.
		/// </summary>
		private void UpdateRowsDisplay()
		{
			for (int i = 0; i < this.rows.Length; i++)
			{
				DelinquencyGroupRow row = this.rows[i];
				GetDelinquentGroupCountByDelinquentType req = new GetDelinquentGroupCountByDelinquentType(
					this.delinquencyType.Id, row.DelinquencyGroupTypeInt);
				row.UpdateDisplay(GameQueries.GET_DELINQUENTS_GROUP_COUNT_BY_TYPE.Execute(req));
				DispatchDelinquencyGroupAchievementRequirement(row.DelinquencyGroupTypeInt);
			}

			DelinquencyGroupType defaultGroupType = this.defaultAssignment.GetAssignment(this.delinquencyType);
			// FREE and UNASSIGNED are never ticked as defaults; other default groups tick their
			// row's default toggle.
			if (defaultGroupType != DelinquencyGroupType.FREE
			    && defaultGroupType != DelinquencyGroupType.UNASSIGNED)
			{
				this.TickDefaultDelinquencyGroupToggle(defaultGroupType);
			}
		}

		/// <summary>
		/// Unlike TickGroupRow this does not stop at the first match, so every row with the group
		/// id is ticked.
		/// </summary>
		private void TickDefaultDelinquencyGroupToggle(DelinquencyGroupType defaultGroupType)
		{
			for (int i = 0; i < this.rows.Length; i++)
			{
				DelinquencyGroupRow row = this.rows[i];
				if (row.DelinquencyGroupTypeInt == defaultGroupType.Id)
				{
					Assertion.AssertNotNull(row.DefaultGroupToggle);
					if (row.DefaultGroupToggle != null)
					{
						row.DefaultGroupToggle.isOn = true;
					}
				}
			}
		}

		private void OnLanguageChanged(ISignalParameters parameters)
		{
			for (int i = 0; i < this.rows.Length; i++)
			{
				this.rows[i].UpdateNameLabel();
			}
		}

		/// <summary>
		/// Called with a group type id; the move methods below use it as the row to move
		/// delinquents to or from.
		/// </summary>
		public void SelectRow(int delinquencyGroupTypeInt)
		{
			this.selectedRow = delinquencyGroupTypeInt;
		}

		/// <summary>
		/// Moves one delinquent of the selected type out of the selected row's group into
		/// UNASSIGNED; returns early when that group has none for this type.
		/// </summary>
		public void MoveDelinquentsUp()
		{
			GetDelinquentGroupCountByDelinquentType request = new GetDelinquentGroupCountByDelinquentType(
				this.delinquencyType.Id, this.selectedRow);
			if (GameQueries.GET_DELINQUENTS_GROUP_COUNT_BY_TYPE.Execute(request) == 0)
			{
				return;
			}

			DelinquencyManager.Instance.SetSingleDelinquencyGroupType(this.delinquencyType, this.selectedRow,
				DelinquencyGroupType.UNASSIGNED.Id);
			this.UpdateDisplay();
		}

		/// <summary>
		/// Same check as MoveDelinquentsUp, but moves every delinquent of the selected type from
		/// the selected group into UNASSIGNED.
		/// </summary>
		public void MoveAllDelinquentsUp()
		{
			GetDelinquentGroupCountByDelinquentType request = new GetDelinquentGroupCountByDelinquentType(
				this.delinquencyType.Id, this.selectedRow);
			if (GameQueries.GET_DELINQUENTS_GROUP_COUNT_BY_TYPE.Execute(request) == 0)
			{
				return;
			}

			DelinquencyManager.Instance.SetAllDelinquencyGroupType(this.delinquencyType, this.selectedRow,
				DelinquencyGroupType.UNASSIGNED.Id);
			this.UpdateDisplay();
		}

		/// <summary>
		/// Moves one delinquent of the selected type from UNASSIGNED into the selected row's group,
		/// and does nothing when none are unassigned.
		/// </summary>
		public void MoveDelinquentsDown()
		{
			GetDelinquentGroupCountByDelinquentType request = new GetDelinquentGroupCountByDelinquentType(
				this.delinquencyType.Id, DelinquencyGroupType.UNASSIGNED.Id);
			if (GameQueries.GET_DELINQUENTS_GROUP_COUNT_BY_TYPE.Execute(request) == 0)
			{
				return;
			}

			DelinquencyManager.Instance.SetSingleDelinquencyGroupType(this.delinquencyType,
				DelinquencyGroupType.UNASSIGNED.Id, this.selectedRow);
			this.UpdateDisplay();
		}

		/// <summary>
		/// Moves all unassigned delinquents of the selected type into the selected group.
		/// </summary>
		public void MoveAllDelinquentsDown()
		{
			GetDelinquentGroupCountByDelinquentType request = new GetDelinquentGroupCountByDelinquentType(
				this.delinquencyType.Id, DelinquencyGroupType.UNASSIGNED.Id);
			if (GameQueries.GET_DELINQUENTS_GROUP_COUNT_BY_TYPE.Execute(request) == 0)
			{
				return;
			}

			DelinquencyManager.Instance.SetAllDelinquencyGroupType(this.delinquencyType,
				DelinquencyGroupType.UNASSIGNED.Id, this.selectedRow);
			this.UpdateDisplay();
		}

		/// <summary>
		/// Reports the group's total count and its description under fixed parameter names for
		/// achievement checks.
		/// </summary>
		private void DispatchDelinquencyGroupAchievementRequirement(int groupIntId)
		{
			DelinquencyGroupType groupType = DelinquencyGroupType.Convert(groupIntId);
			AchievementRequirementParams requirement =
				new AchievementRequirementParams("DelinquencyGroupRequirement");
			requirement.AddIntParameter("DelinquentsGroupCount",
				GameQueries.GET_DELINQUENTS_GROUP_COUNT.Execute(groupType.Id));
			requirement.AddStringParameter("DelinquentsGroupType",
				groupType.Description);
			GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(requirement);
		}

		/// <summary>
		/// The default is stored against the currently selected type, so picking a default before
		/// any type is selected stores it for NONE.
		/// </summary>
		private void SetDefaultGroupAssignment(SetDefaultDelinquencyGroupToSelectedDelinquencyType parameter)
		{
			this.defaultAssignment.SetAssignment(this.delinquencyType, parameter.groupType);
		}

		/// <summary>
		/// A load begins with a new school's default groups; a save's replace them.
		/// </summary>
		public override void Load()
		{
			this.defaultAssignment = new DelinquencyGroupDefaultAssignment();
		}

		public override void Serialize(XmlWriter writer)
		{
			DelinquencyGroupHandler.WRITER.WriteProperties(writer, this);
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			DelinquencyGroupHandler.LOADER.Load(node, this);
		}
	}
}
