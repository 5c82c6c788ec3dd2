/*
 * Drives a kitchen's food quality selector. SetKitchen must run first, and NextOption,
 * PreviousOption and UpdateTexts all go through SetCurrentSelectedFoodOption. That method wraps
 * the index, applies the quality to the kitchen, refreshes the name, cost, health and tooltip
 * texts, and dispatches FOOD_QUALITY_CHANGED on every call.
 */
using Common;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class FoodQualitySelectorHandler : MonoBehaviour
    {
        [SerializeField]
        private Text selectedOption = null;

        [SerializeField]
        private Text costPerDay = null;

        [SerializeField]
        private Text healthEffect = null;

        [SerializeField]
        private PointerFollowingTooltipDispatcher tooltipDispatcher = null;

        private Kitchen kitchen;
        private int currentSelectedFoodOptionIntId;
        /// <summary>
        /// Shared by all instances: parameter 0 is the cost and 1 is the translated day word, so a
        /// cost of 13 gives "$13/" followed by that word.
        /// </summary>
        private static readonly FormattedText PER_DAY_FORMAT = new FormattedText("${0}/{1}", 2);
        private const string DAY = "Day";

        public FoodQuality FoodQuality => kitchen.FoodQuality;

        public void SetKitchen(Kitchen kitchen)
        {
            this.kitchen = kitchen;
            // Starts from the kitchen's current quality, so the first UpdateTexts shows it.
            currentSelectedFoodOptionIntId = this.kitchen.FoodQuality.IntId;
        }

        public void UpdateTexts()
        {
            UpdateTexts(currentSelectedFoodOptionIntId);
        }

        private void UpdateTexts(int intId)
        {
            SetCurrentSelectedFoodOption(intId);
        }

        private void SetCurrentSelectedFoodOption(int intId)
        {

            if (kitchen.Zone.IsUsable)
            {
                // Indices wrap: with ALL of length 3, NextOption from 2 passes 3 and lands on 0,
                // and PreviousOption from 0 passes -1 and lands on 2.
                if (intId >= FoodQuality.ALL.Length)
                {
                    currentSelectedFoodOptionIntId = 0;
                }
                else if (intId < 0)
                {
                    currentSelectedFoodOptionIntId = (FoodQuality.ALL.Length - 1);
                }
                else
                {
                    currentSelectedFoodOptionIntId = intId;
                }
            }
            else
            {
                // An unusable kitchen zone forces NONE, whatever index was asked for.
                currentSelectedFoodOptionIntId = FoodQuality.NONE.IntId;
            }

            FoodQuality currentFoodQuality = FoodQuality.Convert(currentSelectedFoodOptionIntId);
            kitchen.SetFoodQuality(currentFoodQuality);

            selectedOption.text = currentFoodQuality.LocalizedStringId;
            // The crate cost is rounded to a whole number before formatting, so 12.6 shows as 13.
            float dietCost = Mathf.RoundToInt((float)currentFoodQuality.FoodCrateCost);
            PER_DAY_FORMAT.SetParameter(0, dietCost.ToString(CultureInfo.InvariantCulture));
            PER_DAY_FORMAT.SetParameter(1, LocalizationCenter.GetTranslation(DAY));
            costPerDay.text = PER_DAY_FORMAT.ToString();
            healthEffect.text = currentFoodQuality.HealthEffect.ToString();

            tooltipDispatcher.InitWithTranslation(currentFoodQuality.LocalizedTooltipHeader, currentFoodQuality.LocalizedTooltipBody);

            GameSignals.FOOD_QUALITY_CHANGED.Dispatch();
        }

        public void NextOption()
        {
            SetCurrentSelectedFoodOption(++currentSelectedFoodOptionIntId);
        }

        public void PreviousOption()
        {
            SetCurrentSelectedFoodOption(--currentSelectedFoodOptionIntId);
        }
    }
}
