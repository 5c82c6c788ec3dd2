/*
 * One year level's line in the unassigned-students list. The StudentCount setter also updates the
 * label, and UnassignedStudentsHandler changes it as students are added or removed.
 * OpenTransferClassroom hides any tooltip, opens the transfer-classroom view and sends
 * TRANSFER_CLASSROOM_PARAMETER with -1 and this row's year level.
 */
using Common;
using Text = UnityEngine.UI.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
	public class UnassignedStudentsRow : AcademiaComponent {
		/// <summary>
		/// Set in the inspector. OpenTransferClassroom sends it as the year level.
		/// </summary>
		[SerializeField]
		private int yearLevel;

		[SerializeField]
		private Image yearIcon;
		
		[SerializeField]
		private Text classSizeLabel;
		
		private int studentCount;

		public int StudentCount {
			get => studentCount;

			set {
				studentCount = value;
				classSizeLabel.text = StudentCount.ToString();
			}
		}

		[Log(Categories = new[] { LogCategory.ASSERTION })]
		private void Awake() {
			Assertion.AssertNotNull(yearIcon);
			Assertion.AssertNotNull(classSizeLabel);
		}

		public void OpenTransferClassroom() {
			GameSignals.HIDE_TOOLTIP.Dispatch();
			GameSignals.OPEN_TRANSFER_CLASSROOM.Dispatch();
			GameSignals.TRANSFER_CLASSROOM_PARAMETER.Dispatch(new TransferClassroomParameter( -1, yearLevel ));
		}
		
		public override void ResetStates() {
			base.ResetStates();
			
			studentCount = 0;
		}
	}
}
