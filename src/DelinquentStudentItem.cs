/*
 * A pooled report entry that shows a delinquent's portrait, camera focus and progress bar, and
 * returns itself to the pool through its SwarmItem.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class DelinquentStudentItem : AcademiaComponent
	{
		[SerializeField]
		private CharacterUiPortrait studentPortrait;

		[SerializeField]
		private CharacterCameraFocusSetter studentFocusSetter;

		[SerializeField]
		private Slider progressBar;

		private SwarmItem swarmItem;

		public void Awake()
		{
			if (this.swarmItem == null)
			{
				this.swarmItem = this.GetComponent<SwarmItem>();
			}
		}

		public void UpdateStudentDisplay(CharacterView view, Character character)
		{
			this.studentPortrait.UpdateDisplay(view);
			this.studentFocusSetter.Character = character;
		}

		public void UpdateProgressBar(float value)
		{
			this.progressBar.value = value;
		}

		/// <summary>
		/// Relies on the SwarmItem cached in Awake.
		/// </summary>
		public void Recycle()
		{
			this.swarmItem.Recycle();
		}
	}
}
