/*
 * The unassigned-students entry in the transfer list. It shows a year icon and a student count,
 * and when its toggle turns on it dispatches SELECT_TRANSFER_CLASSROOM with -1 in place of a
 * classroom zone id.
 */
using Common;
using Text = UnityEngine.UI.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
	public class TransferUnassignedClassroomRow : AcademiaComponent {
		[SerializeField]
		private Image yearIcon;

		[SerializeField]
		private Text classSizeLabel;

		[SerializeField]
		private Toggle toggle;

		public Toggle Toggle {
			get => toggle;
			set => toggle = value;
		}

		[Log(Categories = new[] { LogCategory.ASSERTION })]
		private void Awake() {
			Assertion.AssertNotNull(yearIcon);
			Assertion.AssertNotNull(classSizeLabel);
			Assertion.AssertNotNull(toggle);
		}
		
		public void Init(Sprite yearIcon, int studentCount) {
			this.yearIcon.sprite = yearIcon;
			classSizeLabel.text = studentCount.ToString();
		}
		
		/// <summary>
		/// After Init only the count changes; the icon set there is kept.
		/// </summary>
		public void UpdateDisplay(int studentCount) {
			classSizeLabel.text = studentCount.ToString();
		}

		public void OnToggle(bool value) {
			if (value) {
				GameSignals.SELECT_TRANSFER_CLASSROOM.Dispatch(new TransferClassroomParameter(-1, 0));
			}
		}
	}
}
