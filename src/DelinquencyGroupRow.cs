/*
 * Shows one delinquency group row: its localized name, the delinquent count it is given, and
 * toggles for selecting the row and for marking the group as the default. The group id comes from
 * the inspector and is converted once in Awake.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class DelinquencyGroupRow : AcademiaComponent
	{
		public int DelinquencyGroupTypeInt
		{
			get { return this.delinquencyGroupTypeInt; }
		}

		[SerializeField]
		private Text delinquencyGroupNameLabel;

		[SerializeField]
		private Text delinquentsLabel;

		[SerializeField]
		private Toggle toggle;

		[SerializeField]
		private Toggle defaultGroupToggle;

		[SerializeField]
		private int delinquencyGroupTypeInt;

		private DelinquencyGroupType delinquencyGroupType;

		public Toggle RowToggle
		{
			get { return this.toggle; }
		}

		private void Awake()
		{
			Assertion.AssertNotNull(this.delinquencyGroupNameLabel);
			Assertion.AssertNotNull(this.delinquentsLabel);

			// Must run before UpdateNameLabel or the default-group setter, which both use the
			// converted group type.
			this.delinquencyGroupType = DelinquencyGroupType.Convert(this.delinquencyGroupTypeInt);
			this.UpdateNameLabel();
		}

		public void UpdateNameLabel()
		{
			this.delinquencyGroupNameLabel.text = this.delinquencyGroupType.LocalizedDescription;
		}

		public void UpdateDisplay(int delinquentsCount)
		{
			this.delinquentsLabel.text = delinquentsCount.ToString();
		}

		/// <summary>
		/// Only a true value dispatches, so turning the default toggle off sends nothing.
		/// </summary>
		public bool SetDefaultDelinquencyGroup
		{
			set
			{
				if (value)
				{
					DelinquencyGroupHandler.SET_DEFAULT_DELINQUENCY_GROUP_TO_SELECTED_DELINQUENCY_TYPE.Dispatch(
						new SetDefaultDelinquencyGroupToSelectedDelinquencyType(this.delinquencyGroupType));
				}
			}
		}

		public Toggle DefaultGroupToggle
		{
			get { return this.defaultGroupToggle; }
		}
	}
}
