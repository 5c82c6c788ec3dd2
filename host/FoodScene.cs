using Common;
using Game;
using GoapBrain;
using UnityEngine;
using UnityEngine.UI;
using UtilityBrain;

namespace Host
{
    /// <summary>
    /// The food's part of the scene: the kitchens' owner and the food's other owners on the objects
    /// that the save names, the kitchen, cafeteria and delivery zone panels with the kitchen's food
    /// quality picker, the kitchen's link mini panel, the food projectiles' pool, and the students'
    /// food fights (their domain's actions and their goal selector's utility brain).
    /// </summary>
    public static class FoodScene
    {
        /// <summary>The students' food fight goals: throwing food, and throwing back at a thrower.</summary>
        public const string FOUGHT_FOOD = "FoughtFood";
        public const string COUNTER_THREW_FOOD = "CounterThrewFood";

        private const string MEAL_TIME = "IsMealTime";
        private const string FOOD_FIGHT_VICTIM = "IsFoodFightVictim";

        public static GameObject Load()
        {
            var root = Scene.Create("Food");
            Scene.Add<FoodManager>(Scene.Create("FoodManager", root.transform));
            Scene.Add<KitchenZoneManager>(Scene.Create("KitchenManager", root.transform), "zoneType", ZoneType.KITCHEN.Id);
            Scene.Add<CooksManager>(Scene.Create("CooksManager", root.transform));
            Scene.Add<TableManager>(Scene.Create("TableManager", root.transform));
            Scene.Add<TableManager>(Scene.Create("CanteenTableManager", root.transform));
            Scene.Add<KitchenSinkManager>(Scene.Create("KitchenSinkManager", root.transform));
            Scene.Add<PlateCounterManager>(Scene.Create("PlateCounterManager", root.transform));
            Scene.Add<KitchenReportHandler>(Scene.Create("KitchenReportRoot", root.transform));
            Scene.Add<CafeteriaReportHandler>(Scene.Create("CafeteriaReportRoot", root.transform));

            var projectiles = Scene.Create("FoodProjectilePool", root.transform);
            var projectile = Scene.Create("FoodProjectile");
            projectile.AddComponent<SwarmItem>();
            projectile.AddComponent<PackedSprite>();
            Scene.Add<FoodProjectilePool>(projectiles, "pool", Scene.Add<PrefabManager>(projectiles, "prefabs", new[] { projectile }));

            var kitchen = ZoneDetailsScene.Panel<KitchenDetailsPanel>(root, "requiredObjectsHandler", "nameField", "electricityCostLabel", "waterCostLabel", "dailyUsageLabel");
            Engine.SetField(kitchen.GetComponent<KitchenDetailsPanel>(), "foodQualitySelector", FoodQualitySelector(kitchen));
            ZoneDetailsScene.Panel<CafeteriaDetailsPanel>(root, "headerLabel", "nameField", "dailyUsageLabel", "requiredObjectsDisplay");
            ZoneDetailsScene.Panel<DeliveryZoneDetailsHandler>(root, "deliveryFoodCratesCount", "dailyCost", "nameInputField");

            foreach (Transform child in root.transform)
            {
                child.gameObject.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// The kitchen panel's food quality picker: the quality, its cost a day and health effect,
        /// its tooltip, and the next and previous buttons.
        /// </summary>
        private static FoodQualitySelectorHandler FoodQualitySelector(GameObject panel)
        {
            var picker = Scene.Create("FoodQualitySelector", panel.transform);
            var selector = Scene.Add<FoodQualitySelectorHandler>(picker,
                "selectedOption", Scene.Child<Text>(picker, "SelectedFoodQuality"),
                "costPerDay", Scene.Child<Text>(picker, "FoodCostPerDay"),
                "healthEffect", Scene.Child<Text>(picker, "FoodHealthEffect"),
                "tooltipDispatcher", picker.AddComponent<PointerFollowingTooltipDispatcher>());
            Scene.Child<Button>(picker, "NextFoodQuality").onClick.AddPersistentListener(selector, "NextOption");
            Scene.Child<Button>(picker, "PreviousFoodQuality").onClick.AddPersistentListener(selector, "PreviousOption");
            picker.SetActive(true);
            return selector;
        }

        /// <summary>A kitchen's mini panel on the link screens: its links and its cooks.</summary>
        public static GameObject KitchenZoneLinkPanelPrefab()
        {
            var prefab = Scene.Create("KitchenZoneLinkPanel");
            prefab.AddComponent<SwarmItem>();
            Scene.Add<KitchenZoneLinkPanel>(prefab,
                "linksCountLabel", Scene.Child<Text>(prefab, "Links"),
                "cooksCountLabel", Scene.Child<Text>(prefab, "Cooks"));
            return prefab;
        }

        /// <summary>
        /// Adds the food fights to the students' domain. At meal time a student who is nobody's
        /// victim finds a victim (a classmate near its seat), tells it, gets in position and throws
        /// food at it, again and again while the meal lasts; a victim throws back at its thrower.
        /// </summary>
        public static GoapDomain AddFoodFightActions(GoapDomain domain)
        {
            domain.AddConditionResolver(MEAL_TIME, new IsMealTime());
            domain.AddConditionResolver(FOOD_FIGHT_VICTIM, new IsFoodFightVictim());
            domain.AddAction("StartFoodFight")
                .AddPrecondition(MEAL_TIME, true)
                .AddPrecondition(FOOD_FIGHT_VICTIM, false)
                .AddEffect(FOUGHT_FOOD, true)
                .AddAtomAction(new ResolveFoodFightVictim())
                .AddAtomAction(new VerifyFoodFightVictim())
                .AddAtomAction(new NotifyFoodFightVictim())
                .AddAtomAction(new SetIsInPosition())
                .AddAtomAction(new ThrowFood());
            domain.AddAction("CounterThrowFood")
                .AddPrecondition(MEAL_TIME, true)
                .AddPrecondition(FOOD_FIGHT_VICTIM, true)
                .AddEffect(COUNTER_THREW_FOOD, true)
                .AddAtomAction(new VerifyFoodFightVictim())
                .AddAtomAction(new SetIsInPosition())
                .AddAtomAction(new ThrowFood());
            return domain;
        }

        /// <summary>
        /// A student's food fighter parts: its role, and the utility brain of its goal selector,
        /// whose only option is to throw back, ranked first by CounterThrowFoodConsideration.
        /// </summary>
        public static void AddFoodFighter(GameObject studentPrefab)
        {
            Scene.Add<FoodFightActorComponent>(studentPrefab);
            Engine.SetField(studentPrefab.GetComponent<GoalSelector>(), "brain",
                new Brain().AddOption(new UtilityBrain.Option(COUNTER_THREW_FOOD).AddConsideration(new CounterThrowFoodConsideration())));
        }
    }
}
