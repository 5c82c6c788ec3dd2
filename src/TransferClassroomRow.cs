/*
 * One selectable classroom in the transfer-classroom list. Init binds the classroom and its toggle
 * group. UpdateDisplay copies the classroom's name, class size, seats and teaching bonus into the
 * labels. Turning the toggle on dispatches SELECT_TRANSFER_CLASSROOM with the classroom's zone id.
 * Rows are returned to their pool through the SwarmItem component.
 */
using Common;
using Text = UnityEngine.UI.Text;
using UnityEngine;
using UnityEngine.UI;
using Game.Localization;

namespace Game {
	public class TransferClassroomRow : AcademiaComponent {
		[SerializeField]
		private Image yearIcon;
		
		[SerializeField]
		private Text classNameLabel;
		
		[SerializeField]
		private Text classSizeLabel;
		
		[SerializeField]
		private Text seatsLabel;

		[SerializeField]
		private Text teachingBonusLabel;
		
		[SerializeField]
		private Toggle toggle;
		
		private Classroom classroom;
		
		private SwarmItem swarm;

		public Toggle Toggle {
			get => toggle;
			set => toggle = value;
		}

		/// <summary>
		/// Reads the bound classroom, so Init must have been called first.
		/// </summary>
		public int FreeSeat => classroom.FreeSeat;

		[Log(Categories = new[] { LogCategory.ASSERTION })]
		private void Awake() {
			Assertion.AssertNotNull(yearIcon);
			Assertion.AssertNotNull(classNameLabel);
			Assertion.AssertNotNull(classSizeLabel);
			Assertion.AssertNotNull(seatsLabel);
			Assertion.AssertNotNull(teachingBonusLabel);
			Assertion.AssertNotNull(toggle);

			swarm = GetRequiredComponent<SwarmItem>();
		}

		public void Init(Classroom classroom, ToggleGroup toggleGroup) {
			this.classroom = classroom;
			toggle.group = toggleGroup;
		}

		public void SetYearIcon(Sprite yearIcon) {
			this.yearIcon.sprite = yearIcon;
		}

		public void UpdateDisplay() {
			// A row that Init has not yet bound keeps its current labels.
			if (classroom == null) return;

			classNameLabel.text = classroom.Name;
			classSizeLabel.text = classroom.ClassSize.ToString();
			seatsLabel.text = classroom.SlotCount.ToString();
			// The colour is chosen by comparing the seat count with the class size.
			seatsLabel.color = TextColorDisplayUtils.ResolveTextColor(classroom.SlotCount, classroom.ClassSize);
			teachingBonusLabel.text = "+" + classroom.TeachingBonus;
		}

		public void Recycle() {
			// Clears the selection before the row returns to the pool, so a reused row starts
			// unselected.
			toggle.isOn = false;
			swarm.Recycle();
		}

		public void OnToggle(bool value) {
			// Only selecting sends the signal; turning the toggle off, as Recycle does, sends
			// nothing.
			if (value) {
				GameSignals.SELECT_TRANSFER_CLASSROOM.Dispatch(new TransferClassroomParameter(classroom.ZoneId, 0));
			}
		}

		public void SetAsLastSibling() {
			this.transform.SetAsLastSibling();
		}
	}
}
