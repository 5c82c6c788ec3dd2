/*
 * Shows the delivery zone's food crate stock and daily cost, fills the name field when the panel
 * opens, and refreshes the figures on every food delivery. Opening stores the zone so that
 * ZoneName can rename it, and a deserialization start dispatches the close signal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Common.Signal;
using Common;
using System.Globalization;

namespace Game
{
	public class DeliveryZoneDetailsHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private Text deliveryFoodCratesCount;
		[SerializeField]
		private Text dailyCost;
		[SerializeField]
		private InputField nameInputField;

		private const string DAY = "Day";

		/// <summary>
		/// Two-parameter template: the cost comes first, then the translated day word.
		/// </summary>
		private readonly FormattedText dailyCostText = new FormattedText("${0}/{1}", 2);

		private Option<Zone> selectedZone;
		private Zone currentZone;
		private Action<Zone> onOpenMatcher;

		public string ZoneName
		{
			set
			{
				selectedZone.Match(new SetZoneNameMatcher(value));
			}
		}

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(deliveryFoodCratesCount);
			AddSignalListener(GameSignals.OPEN_DELIVERY_DETAILS, OnOpen);
			AddSignalListener(GameSignals.DESERIALIZATION_STARTED, ClosePanel);
			AddSignalListener(GameSignals.FOOD_DELIVERED, delegate
			{
				UpdateCounts();
			});
		}

		private void ClosePanel(ISignalParameters parameters)
		{
			GameSignals.CLOSE_DELIVERY_DETAILS.Dispatch();
		}

		private void OnOpen(ISignalParameters parameters)
		{
			selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
			// The delegate that fills the name is created on the first open and reused afterward.
			if (onOpenMatcher == null)
			{
				onOpenMatcher = delegate (Zone zone)
				{
					nameInputField.text = zone.Name;
				};
			}
			selectedZone.Match(onOpenMatcher);
			UpdateCounts();
		}

		private void UpdateCounts()
		{
			int num = GameQueries.GET_FOOD_DELIVERY_STOCK_COUNT.Execute();
			string text = num.ToString();
			// The daily cost is stock times the average ingredient cost, printed with the
			// invariant culture so the decimal separator is a point. For example, 12 crates at 2.5
			// give "$30/" followed by the day word, which is not lowercased here.
			float num2 = (float)num * GameQueries.GET_INGREDIENTS_AVERAGE_COST.Execute();
			deliveryFoodCratesCount.text = text;
			dailyCostText.SetParameter(0, num2.ToString(CultureInfo.InvariantCulture));
			dailyCostText.SetParameter(1, LocalizationCenter.GetTranslation(DAY));
			dailyCost.text = dailyCostText.ToString();
		}
	}
}
