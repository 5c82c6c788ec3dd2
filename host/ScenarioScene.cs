/*
 * Builds the scenarios' branch of the scene: an in-memory pool holding four scenarios, a prefab
 * pool for list rows, stars, checks and goal items, and the selection screen whose handler ties
 * them together. Every object comes from Scene.Create, so it starts inactive while Scene.Add sets
 * its components' serialized fields by name. The parts are switched on only at the end of Load.
 * The root is returned still inactive, so nothing under it is active in the hierarchy until the
 * caller activates it.
 */
using System.Collections.Generic;
using Common;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scenarios' part of the scene: the scenarios pool asset, the scenario selection screen
    /// (the list of scenarios, the chosen one's map, description, goals and "Passed" stamp), and the
    /// scenario complete panel's keeper.
    /// </summary>
    public static class ScenarioScene
    {
        /// <summary>The scenarios, by id.</summary>
        public const string PAY_THE_BANK = "PayTheBank";
        public const string PROFITABLE_SCHOOL = "ProfitableSchool";
        public const string PROUD_GRADUATES = "ProudGraduates";
        public const string RECYCLING_DRIVE = "RecyclingDrive";

        /// <summary>The goals' icons (blank art), by the ids that the goals give.</summary>
        public static readonly string[] GOAL_ICONS = { "BankLoan", "Build", "Cashflow", "Food", "Funds", "Graduate", "Zone" };

        /// <summary>The stamp's colours: failed, passed.</summary>
        public static readonly Color[] STAMP_COLORS = { new Color(0.8f, 0.2f, 0.2f), new Color(0.2f, 0.6f, 0.2f) };

        public static GameObject Load()
        {
            // The root gets no parent, so placing it in the scene is left to whoever calls Load.
            var root = Scene.Create("Scenarios");

            // One pool object fills both the production and the test slots of the handler below.
            var pool = ScenariosPool();
            // One prefab pool serves both the scenario list and the goals display, which is why
            // both handlers get the same rows object.
            var rows = Scene.Add<PrefabManager>(Scene.Create("ScenarioRows", root.transform), "prefabs", new[]
            {
                ScenarioEntryPrefab(), Indicator("DifficultyStar"), Indicator("CompletedCheck"), GoalItemPrefab(),
            });
            rows.gameObject.SetActive(true);

            // The save system finds the handler by its object's name.
            var screen = Scene.Create("ScenarioHandler", root.transform);
            var list = Scene.Create("ScenarioList", screen.transform);
            var goals = Scene.Create("Goals", screen.transform);
            // The goal icon sprites are looked up through a SpriteDictionary built from
            // GOAL_ICONS, so each goal's icon id must appear in that array.
            var goalsDisplay = Scene.Add<ScenarioGoalsDisplayHandler>(goals,
                "objectPool", rows,
                "entriesParent", goals.transform,
                "iconDictionary", Scene.Add<SpriteDictionary>(goals, "sprites", Icons(GOAL_ICONS)));
            var stampObject = Scene.Create("Stamp", screen.transform);
            // STAMP_COLORS is ordered failed then passed, so index 0 is the failed colour and
            // index 1 the passed one.
            var stamp = Scene.Add<StudentExamDetailsStamp>(stampObject,
                "label", Scene.Child<Text>(stampObject, "Label"),
                "colors", STAMP_COLORS);
            // The field names given here must match ScenarioHandler's serialized field names
            // exactly, since Scene.Add sets them by name.
            Scene.Add<ScenarioHandler>(screen,
                "objectPool", rows,
                "productionDataPool", pool,
                "testDataPool", pool,
                "goalsDisplay", goalsDisplay,
                "scenariosParent", (RectTransform)list.transform,
                "toggleGroup", list.AddComponent<ToggleGroup>(),
                "scenarioMapImage", Scene.Child<RawImage>(screen, "MapImage"),
                "scenarioDescriptionLabel", Scene.Child<Text>(screen, "Description"),
                "stamp", stamp);

            var completePanel = Scene.Create("ScenarioCompletePanel", root.transform);
            // The complete panel's handler is added with no serialized fields set.
            Scene.Add<ScenarioCompletePanelHandler>(completePanel);

            // Activation comes after all fields are set, so no component is enabled while it still
            // holds empty references.
            foreach (var go in new[] { list, goals, stampObject, screen, completePanel })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// Four scenarios: paying back a starting loan while opening a library, running the school
        /// at a profit, graduating seniors and earning from recycling. The test pool is the same
        /// asset here.
        /// </summary>
        private static ScenarioDataPool ScenariosPool()
        {
            // Only this scenario sets a starting loan, tuition per year and cost modifiers. The
            // other three leave those fields at ScenarioData's defaults.
            var payTheBank = new ScenarioData
            {
                Id = PAY_THE_BANK,
                IntId = 1,
                MapFileName = "SmallLot",
                MapImageFileName = "SmallLot",
                DescriptionTermId = PAY_THE_BANK + "Description",
                Difficulty = 1,
                StartingFunds = 20000,
                StartingPrestige = 20,
                StartingLoan = 10000,
                DailyLoanPaymentRate = 0.05f,
                Year1Tuition = 900,
                Year2Tuition = 1000,
                Year3Tuition = 1100,
                Year4Tuition = 1200,
                ObjectsPriceModifier = 1.25f,
                WaterCostModifier = 1.5f,
                ElectricityCostModifier = 2f,
                TeacherSalaryModifier = 0.8f,
            };
            // Each goal is a class name plus named values. The value names differ between goal
            // classes, for example targetCount here and goalCount in the next line.
            payTheBank.Goals.Add(new ClassData("Game.PaidDebt"));
            payTheBank.Goals.Add(new ClassData("Game.ZonesBuilt", new NamedString("zoneType", "LibraryZone"), new NamedInt("targetCount", 1)));
            payTheBank.Goals.Add(new ClassData("Game.ObjectsBuilt", new NamedString("objectName", "Bookshelf"), new NamedInt("goalCount", 2)));
            // The bank's balance shows once the money manager is researched.
            payTheBank.ResearchDataList.Add(new ScenarioResearchData("MoneyManager"));
            payTheBank.ResearchDataList.Add(new ScenarioResearchData("Library"));
            // This entry is listed with Enabled set to false, unlike the two before it.
            payTheBank.ResearchDataList.Add(new ScenarioResearchData("ReducePrestigeLoss") { Enabled = false });

            var profitableSchool = new ScenarioData
            {
                Id = PROFITABLE_SCHOOL,
                IntId = 2,
                MapFileName = "LargeLot",
                MapImageFileName = "LargeLot",
                DescriptionTermId = PROFITABLE_SCHOOL + "Description",
                Difficulty = 3,
                StartingFunds = 5000,
                StartingPrestige = 50,
                TargetUniversitySubjects = "Math, Science",
            };
            // Profitable school's goals are a cashflow target of 1000 and the superior food
            // quality setting.
            profitableSchool.Goals.Add(new ClassData("Game.CashflowReached", new NamedInt("target", 1000)));
            profitableSchool.Goals.Add(new ClassData("Game.FoodQualitySetToSuperior"));

            var proudGraduates = new ScenarioData
            {
                Id = PROUD_GRADUATES,
                IntId = 3,
                MapFileName = "SmallLot",
                MapImageFileName = "SmallLot",
                DescriptionTermId = PROUD_GRADUATES + "Description",
                Difficulty = 2,
                StartingFunds = 20000,
                StartingPrestige = 20,
            };
            proudGraduates.Goals.Add(new ClassData("Game.GraduatedStudentCountReached", new NamedInt("studentCount", 10)));

            var recyclingDrive = new ScenarioData
            {
                Id = RECYCLING_DRIVE,
                IntId = 4,
                MapFileName = "SmallLot",
                MapImageFileName = "SmallLot",
                DescriptionTermId = RECYCLING_DRIVE + "Description",
                Difficulty = 1,
                StartingFunds = 20000,
                StartingPrestige = 20,
            };
            recyclingDrive.Goals.Add(new ClassData("Game.FundsEarnedFromRecycling", new NamedInt("goalFundsToEarn", 500)));

            // The pool is a ScriptableObject made at run time, and its private fields are filled
            // through Engine.SetField instead of an asset.
            var pool = ScriptableObject.CreateInstance<ScenarioDataPool>();
            Engine.SetField(pool, "dataList", new List<ScenarioData> { payTheBank, profitableSchool, proudGraduates, recyclingDrive });
            // The research data pool is a fresh, empty ResearchData instance.
            Engine.SetField(pool, "researchDataPool", ScriptableObject.CreateInstance<ResearchData>());
            // Sort runs after the list is set, so it orders the four scenarios just added.
            pool.Sort();
            return pool;
        }

        /// <summary>A row of the scenario list: its name, its stars and the toggle that chooses it.</summary>
        private static GameObject ScenarioEntryPrefab()
        {
            // Every pooled prefab gets a SwarmItem so the PrefabManager can hand it out and take
            // it back.
            var prefab = Scene.Create("ScenarioEntry");
            prefab.AddComponent<SwarmItem>();
            var toggle = prefab.AddComponent<Toggle>();
            var stars = Scene.Create("Stars", prefab.transform);
            stars.SetActive(true);
            var entry = Scene.Add<ScenarioEntry>(prefab,
                "nameLabel", Scene.Child<Text>(prefab, "Name"),
                "difficultyStarsParent", (RectTransform)stars.transform,
                "toggle", toggle);
            // This persistent listener makes the toggle call the entry's ToggleValue, which is how
            // choosing a row reaches the entry.
            toggle.onValueChanged.AddPersistentListener(entry, "ToggleValue");
            return prefab;
        }

        /// <summary>A difficulty star or a completed check (blank art).</summary>
        private static GameObject Indicator(string name)
        {
            // The difficulty star and the completed check share this shape and differ only by
            // name.
            var prefab = Scene.Create(name);
            prefab.AddComponent<SwarmItem>();
            // The returned Image is not kept. The call is made only to create the Icon child.
            Scene.Child<Image>(prefab, "Icon");
            return prefab;
        }

        /// <summary>A row of the chosen scenario's goals: its icon and its text.</summary>
        private static GameObject GoalItemPrefab()
        {
            var prefab = Scene.Create("ScenarioGoalItem");
            prefab.AddComponent<SwarmItem>();
            // The goal item's icon and label are wired as children the same way Scene.Child builds
            // them elsewhere.
            Scene.Add<ScenarioGoalItem>(prefab, "icon", Scene.Child<Image>(prefab, "Icon"), "label", Scene.Child<Text>(prefab, "Label"));
            return prefab;
        }

        /// <summary>Missing art: blank sprites with the icons' names.</summary>
        private static Sprite[] Icons(string[] names)
        {
            var icons = new Sprite[names.Length];
            for (int i = 0; i < icons.Length; i++)
            {
                // Each sprite is a 1×1 blank texture with a centred pivot, for example
                // GOAL_ICONS[0] gives a sprite named BankLoan.
                icons[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                // The sprite takes the name from the array at the same index, so its position
                // matches GOAL_ICONS.
                icons[i].name = names[i];
            }
            return icons;
        }
    }
}
