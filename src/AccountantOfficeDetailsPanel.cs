/*
 * Fills the accountant office details panel when its open signal carries a zone: the daily
 * electricity cost, the current loan state and the zone's required objects.
 */
namespace Game
{
	using UnityEngine;
	using Common;
	using Common.Signal;
	using UnityEngine.UI;

	public class AccountantOfficeDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsHandler;
		[SerializeField]
		private Text electricityCostLabel;
		[SerializeField]
		private Text currentLoanLabel;

		#region Fields
		private IOptionMatcher<Zone> onOpenMatcher;

		#endregion

		protected override void Awake()
		{
			base.Awake();

			Assertion.AssertNotNull(requiredObjectsHandler);
			Assertion.AssertNotNull(electricityCostLabel);
			Assertion.AssertNotNull(currentLoanLabel);

			// Built once and reused for every open signal that carries a zone.
			onOpenMatcher = new DelegateOptionMatcher<Zone>(zone =>
			{
				int electricityCost = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
				string day = LocalizationCenter.GetTranslation("Day").ToLower();

				// Shows the cost as a dollar amount per day, with the word for day taken from the
				// translation and lowercased.
				electricityCostLabel.text = "$" + electricityCost.AsCommaSeparated() + "/" + day;

				UpdateCurrentLoan();
				requiredObjectsHandler.Open(zone);
			});

			AddSignalListener(GameSignals.OPEN_ACCOUNTANT_OFFICE_DETAILS, OnOpen);
		}

		private void UpdateCurrentLoan() {
			if(!GameQueries.HAS_ACTIVE_LOAN.Execute())
			{
				currentLoanLabel.text = LocalizationCenter.GetTranslation("NoCurrentLoan");
				return;
			}

			int remainingPayment = GameQueries.GET_REMAINING_UNPAID_LOAN_AMOUNT.Execute();
			int remainingLoanAmount = GameQueries.GET_LOAN_AMOUNT_OWED.Execute();

			// Reads as what remains unpaid over the total owed, each with a dollar sign.
			currentLoanLabel.text = "$" + remainingPayment.AsCommaSeparated() + " / $" + remainingLoanAmount.AsCommaSeparated();
		}

		private void OnOpen(ISignalParameters parameters)
		{
			parameters.GetParameterAsOption<Zone>("Zone").Match(onOpenMatcher);
		}
	}
}
