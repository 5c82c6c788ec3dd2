/*
 * A report row for one faculty lounge zone that counts its coffee machines, sofas, TVs and
 * microwaves and sums their daily electricity and water costs. UpdateUsage resets both costs, then
 * adds each furniture type's modified cost through ComputeUsage; UpdateDisplay prints the costs
 * per localized day and syncs the coffee selector with the zone. Init must run first, since it
 * caches the CoffeeZone that the coffee properties read.
 */
using Common.Query;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class FacultyLoungeReportGridRow : ReportGridRow
	{
		[SerializeField]
		private Text coffeeMachineText;

		[SerializeField]
		private Text sofaText;

		[SerializeField]
		private Text tvText;

		[SerializeField]
		private Text microwaveText;

		[SerializeField]
		private Text electricityCostText;

		[SerializeField]
		private Text waterCostText;

		[SerializeField]
		private FacultyLoungeSelectorHandler coffeeChoiceSelector;

		[SerializeField]
		private ResearchLockUi researchLock;

		public CoffeeChoice CoffeeChoice
		{
			get { return this.coffeeZone.CoffeeChoice; }
		}

		public int CoffeeChoiceId
		{
			get { return this.coffeeZone.CoffeeChoice.IntId; }
		}

		public int Tv { get; private set; }

		public int CoffeeMachine { get; private set; }

		public int Sofa { get; private set; }

		public int Microwave { get; private set; }

		public int ElectricityCost { get; private set; }

		public int WaterCost { get; private set; }

		private CoffeeZone coffeeZone;

		public override void Init(Zone zone, int type)
		{
			base.Init(zone, type);
			this.coffeeZone = zone.GetComponent<CoffeeZone>();
			this.researchLock.InitLabels();
		}

		protected override string[] GetTypeNames()
		{
			// Only the faculty lounge zone type applies to this row.
			return new[] {ZoneType.FACULTY_LOUNGE.DescriptionId};
		}


		public override void UpdateDisplay(int totalDays)
		{
			base.UpdateDisplay(totalDays);
			string day = LocalizationCenter.GetTranslation("Day").ToLower();
			// With a cost of 12 the label reads "$12/" followed by the lowercased translation of
			// "Day".
			this.electricityCostText.text = "$" + this.ElectricityCost + "/" + day;
			this.waterCostText.text = "$" + this.WaterCost + "/" + day;

			this.coffeeChoiceSelector.SetZone(base.Zone);
			this.coffeeChoiceSelector.SetSelectedCoffeeById(this.coffeeZone.CoffeeChoiceId);
		}

		protected override void UpdateUsage()
		{
			base.UpdateUsage();

			// Costs restart at zero each pass because ComputeUsage only adds to them.
			this.WaterCost = 0;
			this.ElectricityCost = 0;

			// A null result means the zone has none of that furniture, and the label is set to
			// "0".
			var objectData = Zone.GetObjects("CoffeeMachine");
			if (objectData != null)
			{
				this.CoffeeMachine = objectData.Count;
				this.coffeeMachineText.text = this.CoffeeMachine.ToString();
				this.ComputeUsage(objectData);
			}
			else
			{
				this.coffeeMachineText.text = "0";
			}

			objectData = this.Zone.GetObjects("Sofa");
			if (objectData != null)
			{
				this.Sofa = objectData.Count;
				this.sofaText.text = this.Sofa.ToString();
				this.ComputeUsage(objectData);
			}
			else
			{
				this.sofaText.text = "0";
			}

			objectData = this.Zone.GetObjects("TV");
			if (objectData != null)
			{
				this.Tv = objectData.Count;
				this.tvText.text = this.Tv.ToString();
				this.ComputeUsage(objectData);
			}
			else
			{
				this.tvText.text = "0";
			}

			objectData = this.Zone.GetObjects("Microwave");
			if (objectData != null)
			{
				this.Microwave = objectData.Count;
				this.microwaveText.text = this.Microwave.ToString();
				this.ComputeUsage(objectData);
			}
			else
			{
				this.microwaveText.text = "0";
			}
		}

		/// <summary>
		/// Sums the base costs of the given objects; for example two sofas with base electricity 3
		/// each give 6 before the modifier.
		/// </summary>
		protected override void ComputeUsage(System.Collections.Generic.IReadOnlyList<ObjectData> objectData)
		{
			int electricityCost = 0;
			int waterCost = 0;
			for (int i = 0; i < objectData.Count; i++)
			{
				electricityCost += objectData[i].TileData.BaseElectricityCost;
				waterCost += objectData[i].TileData.BaseWaterCost;
			}

			// The daily modifier applies to this furniture type's base costs only, which are then
			// added to the running totals.
			this.ElectricityCost += UtilitiesCostUtils.GetModifiedElectricityCostPerDay(electricityCost);
			this.WaterCost += UtilitiesCostUtils.GetModifiedWaterCostPerDay(waterCost);
		}
	}
}
