/*
 * Builds the health, toilet and lounge part of the UI under a "Health" root and sets each panel's,
 * report's and row's fields to child widgets and buttons. Load goes in order: the managers, the
 * sick students' handler, the detail panels, the four reports, then the clinic's zone details row,
 * and it returns the root. Widgets does the shared work: it capitalises each field name into a
 * child name and sends it to a button, tooltip dispatcher, disabled background or coffee selector,
 * or else to ZoneDetailsScene.Fields. Row prefabs go into PrefabManager pools, and both lounge
 * reports share one lounge prefab.
 */
using Common.Signal;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The health's, toilets' and lounges' part of the scene: the sick students' report with its
    /// ambulance panel, the nurses, the clinics' medicine, the toilets' paper and the lounges'
    /// coffee; the clinic, toilet, faculty and staff lounge, activity hall and principal's office
    /// panels; the clinic, toilet and lounge reports with their row prefabs, the activities, and
    /// the clinic's details row that follows its zone (ZoneDetailsHandler).
    /// </summary>
    public static class HealthScene
    {
        /// <summary>The methods that the panels' and rows' buttons call, by the button's field.</summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> BUTTON_METHODS = new System.Collections.Generic.Dictionary<string, string>
        {
            { "previousMedicineButton", "PreviousMedicineQuality" },
            { "nextMedicineButton", "NextMedicineQuality" },
            { "previousButton", "PreviousToiletPaperQuality" },
            { "nextButton", "NextToiletPaperQuality" },
        };

        /// <summary>
        /// Each object is activated only after its components and fields are set, and the root is
        /// returned to the caller.
        /// </summary>
        public static GameObject Load()
        {
            var root = Scene.Create("Health");

            // The values after the root are field name and value pairs for Scene.Add, so the
            // clinic and toilet managers each get their zone type id in "zoneType".
            Manager<ClinicMedicineManager>(root, "zoneType", ZoneType.CLINIC.Id);
            Manager<ToiletPaperManager>(root, "zoneType", ZoneType.TOILET.Id);
            Manager<CoffeeZonesManager>(root);
            Manager<NursesManager>(root);
            // This uses AddComponent directly rather than Scene.Add, so no fields are set on the
            // activity panel handler.
            Scene.Create("ActivityPanelRoot", root.transform).AddComponent<ActivityPanelHandler>().gameObject.SetActive(true);

            var sick = Scene.Create("SickStudentsReportHandler", root.transform);
            var sickHandler = Scene.Add<SickStudentsReportHandler>(sick);
            // Fields ending in "Button" become the child of the capitalised name, such as
            // "OpenCallAmbulanceButton". The "ooltipDispatcher" suffix matches both
            // "tooltipDispatcher" and "cantCallTooltipDispatcher". Every other field goes to
            // ZoneDetailsScene.Fields.
            Widgets(sick, sickHandler, "sickStudentsCountInReports", "sickInSchoolCount", "sickAtHomeCount", "sickStudentsInPopUp",
                "ambulanceStudentsCost", "openCallAmbulanceButton", "tooltipDispatcher", "cantCallTooltipDispatcher");
            // This field is set here rather than through Widgets because its child is named after
            // the method "CallAmbulance", not after the field, and its click must also call that
            // method.
            Engine.SetField(sickHandler, "callAmbulanceButton", Button(sick, sickHandler, "CallAmbulance"));
            Button(sick, sickHandler, "IncreaseAmbulanceStudents");
            Button(sick, sickHandler, "DecreaseAmbulanceStudents");
            var input = Scene.Child<InputField>(sick, "AmbulanceStudents");
            // Each edit of the input text is bound persistently to the handler's OnTextChanged.
            input.onValueChanged.AddPersistentListener(sickHandler, "OnTextChanged");
            Engine.SetField(sickHandler, "ambulanceStudentsInput", input);
            sick.SetActive(true);

            // The previous and next medicine fields are found in BUTTON_METHODS, so their children
            // are "PreviousMedicineQuality" and "NextMedicineQuality", and clicks call those
            // methods.
            Panel<ClinicDetailsPanel>(root, "nameField", "dailyUsageLabel", "sickStudentsLabel", "medicineQualitySelectionLabel", "costPerUseLabel",
                "recoveryEffectValueLabel", "tooltipDispatcher", "requiredObjectsDisplay", "disabledBackgrounds", "previousMedicineButton", "nextMedicineButton");
            // Here "previousButton" and "nextButton" map to the toilet paper quality methods, and
            // that map is checked before the generic "Button" suffix.
            var toilet = Panel<ToiletDetailsPanel>(root, "requiredObjectsHandler", "nameField", "genderLabel", "toiletPaperQualitySelectionLabel",
                "costPerDayLabel", "poopStainsChanceValueLabel", "tooltipDispatcher", "previousButton", "nextButton", "disabledBackgrounds");
            // The toilet panel holds its own row rather than a pooled one. It is built with
            // zoneDetailsRow true.
            var toiletRow = Scene.Create("ToiletRow", toilet.transform);
            Engine.SetField(toilet.GetComponent<ToiletDetailsPanel>(), "toiletReportGridRow", ToiletRow(toiletRow, true));
            Button(toilet, toilet.GetComponent<ToiletDetailsPanel>(), "SelectNextGender");
            Button(toilet, toilet.GetComponent<ToiletDetailsPanel>(), "SelectPreviousGender");
            toiletRow.SetActive(true);
            // A field ending in "SelectorHandler" creates a "CoffeeSelector" child. Names starting
            // with "staff" get a StaffLoungeSelectorHandler, and all others get a
            // FacultyLoungeSelectorHandler.
            Panel<FacultyLoungeDetailsPanel>(root, "requiredObjectsHandler", "nameField", "electricityCostLabel", "waterCostLabel", "facultyLoungeSelectorHandler");
            Panel<StaffLoungeDetailsPanel>(root, "requiredObjectsHandler", "nameField", "electricityCostLabel", "waterCostLabel", "staffLoungeSelectorHandler");
            Panel<ActivityHallDetailsPanel>(root, "requiredObjectsHandler", "nameField", "currentActivity", "nextActivity");
            var principal = Scene.Create(nameof(PrincipalZoneDetailsPanel), root.transform);
            // The panel requires a SignalIntegrityHandler beside it, as the engine adds it.
            Scene.Add<SignalIntegrityHandler>(principal);
            Widgets(principal, Scene.Add<PrincipalZoneDetailsPanel>(principal), "headerLabel", "electricityCostLabel", "delinquentStudents", "requiredObjectsDisplayHandler");
            principal.SetActive(true);

            // Footer labels are capitalised into child names, so "totalClinicBed" is read from the
            // footer's "TotalClinicBed" Text.
            var clinicReport = Report<ClinicReportHandler>(root, "ClinicReportRoot", ClinicRowPrefab(false), "salaryCost", "totalCabinet", "totalClinicBed");
            // The column headers sort the rows by their column (again: the other way).
            string[] columns = { "Name", "Cabinet", "Bed", "DailyUsage", "MedicineQuality", "CostPerUse", "RecoveryEffect" };
            for (int i = 0; i < columns.Length; i++)
            {
                // Each button passes its position in columns to Sort: "SortByName" passes 0 and
                // "SortByBed" passes 2.
                Scene.Child<Button>(clinicReport.gameObject, "SortBy" + columns[i]).onClick.AddPersistentListener(clinicReport, "Sort", i);
            }
            Report<ToiletReportHandler>(root, "ToiletReportRoot", ToiletRowPrefab());
            // This one prefab serves both lounge pools. It is a FacultyLoungeReportGridRow, and
            // "coffeeChoiceSelector" does not start with "staff", so both pools get a faculty
            // selector.
            var loungeRow = LoungeRowPrefab();
            Report<FacultyLoungeReportHandler>(root, "FacultyLoungeReportHandler", loungeRow);
            Report<StaffLoungeReportHandler>(root, "StaffLoungeReportHandler", loungeRow);

            // The clinic's row over its zone while its details are open; it takes the clinic's
            // daily usage from the clinics' report.
            var clinicDetails = Scene.Create("ClinicZoneDetailsHandler", root.transform);
            // This is a second clinic row, separate from the report's pooled prefab, built with
            // zoneDetailsRow true.
            var clinicRow = ClinicRowPrefab(true);
            clinicRow.transform.SetParent(clinicDetails.transform, false);
            // The handler is given the open and close signals by name, along with this row and the
            // root to show it under.
            Scene.Add<ZoneDetailsHandler>(clinicDetails, "openSignalName", GameSignals.OPEN_CLINIC_DETAILS.Name, "closeSignalName", GameSignals.CLOSE_CLINIC_DETAILS.Name,
                "row", clinicRow.GetComponent<ClinicReportGridRow>(), "rootView", clinicDetails.transform);
            clinicRow.SetActive(true);
            clinicDetails.SetActive(true);
            return root;
        }

        /// <summary>
        /// Creates an object named after T, adds T with the given name and value pairs, and
        /// activates it.
        /// </summary>
        private static void Manager<T>(GameObject root, params object[] fields) where T : Component
        {
            var go = Scene.Create(typeof(T).Name, root.transform);
            Scene.Add<T>(go, fields);
            go.SetActive(true);
        }

        /// <summary>
        /// Returns the panel's object so the caller can find its component and wire extra buttons
        /// or rows.
        /// </summary>
        private static GameObject Panel<T>(GameObject root, params string[] fields) where T : Component
        {
            var panel = Scene.Create(typeof(T).Name, root.transform);
            Widgets(panel, Scene.Add<T>(panel), fields);
            panel.SetActive(true);
            return panel;
        }

        /// <summary>
        /// A report: the row pool, the grid with its empty and footer rows and the footer's labels.
        /// </summary>
        private static T Report<T>(GameObject root, string name, GameObject rowPrefab, params string[] labels) where T : Component
        {
            // Grid and FooterRow are activated here, but EmptyRow is left as created. Every report
            // also gets "totalDailyUsage" from the footer's "TotalDailyUsage" and an empty icons
            // array.
            var report = Scene.Create(name, root.transform);
            var grid = Scene.Create("Grid", report.transform);
            grid.SetActive(true);
            var empty = Scene.Create("EmptyRow", grid.transform);
            var footer = Scene.Create("FooterRow", grid.transform);
            footer.SetActive(true);
            var handler = Scene.Add<T>(report,
                "viewRoot", report,
                "pool", Scene.Add<PrefabManager>(report, "prefabs", new[] { rowPrefab }),
                "gridContentRoot", grid.transform,
                "emptyRow", empty.transform,
                "footerRow", footer.transform,
                "totalDailyUsage", Scene.Child<Text>(footer, "TotalDailyUsage"),
                "icons", new Sprite[0]);
            foreach (string label in labels)
            {
                // The first letter is capitalised, so "salaryCost" becomes the footer child
                // "SalaryCost".
                Engine.SetField(handler, label, Scene.Child<Text>(footer, char.ToUpper(label[0]) + label.Substring(1)));
            }
            report.SetActive(true);
            return handler;
        }

        /// <summary>A row's kind, name and daily usage labels (ReportGridRow's).</summary>
        private static void RowBase(GameObject row, Component component, bool zoneDetailsRow)
        {
            // These fields are shared by the clinic, toilet and lounge rows, and zoneDetailsRow
            // marks a row shown over its zone rather than in a report.
            Widgets(row, component, "typeLabel", "zoneNameLabel", "dailyUsageLabel");
            Engine.SetField(component, "zoneDetailsRow", zoneDetailsRow);
        }

        private static GameObject ClinicRowPrefab(bool zoneDetailsRow)
        {
            var prefab = Scene.Create("ClinicReportGridRow");
            // SwarmItem is added beside the row component on every pooled prefab.
            prefab.AddComponent<SwarmItem>();
            var row = Scene.Add<ClinicReportGridRow>(prefab);
            RowBase(prefab, row, zoneDetailsRow);
            Widgets(prefab, row, "cabinetText", "bedText", "medicineQualityLabel", "costPerUseLabel", "recoveryEffectLabel", "tooltipDispatcher",
                "disabledBackground", "previousMedicineButton", "nextMedicineButton");
            return prefab;
        }

        private static GameObject ToiletRowPrefab()
        {
            var prefab = Scene.Create("ToiletReportGridRow");
            prefab.AddComponent<SwarmItem>();
            ToiletRow(prefab, false);
            return prefab;
        }

        /// <summary>
        /// This adds the row to an existing object and serves both the pooled prefab (false) and
        /// the toilet panel's own row (true).
        /// </summary>
        private static ToiletReportGridRow ToiletRow(GameObject go, bool zoneDetailsRow)
        {
            var row = Scene.Add<ToiletReportGridRow>(go);
            RowBase(go, row, zoneDetailsRow);
            Widgets(go, row, "cubicleText");
            return row;
        }

        private static GameObject LoungeRowPrefab()
        {
            var prefab = Scene.Create("FacultyLoungeReportGridRow");
            prefab.AddComponent<SwarmItem>();
            var row = Scene.Add<FacultyLoungeReportGridRow>(prefab);
            RowBase(prefab, row, false);
            Widgets(prefab, row, "coffeeMachineText", "sofaText", "tvText", "microwaveText", "electricityCostText", "waterCostText", "coffeeChoiceSelector");
            // The coffee choice in each lounge row is tied to the "CoffeeOptions" research through
            // a ResearchLockUi with its own Lock view and "Research" label.
            var researchLock = Scene.Create("ResearchLock", prefab.transform);
            var lockView = Scene.Create("Lock", researchLock.transform);
            Engine.SetField(row, "researchLock", Scene.Add<ResearchLockUi>(researchLock, "researchId", "CoffeeOptions", "lockView", lockView,
                "researchLabel", Scene.Child<Text>(researchLock, "Research")));
            researchLock.SetActive(true);
            return prefab;
        }

        /// <summary>
        /// Each field gets its widget by its name: a button, a tooltip, a disabled background, a
        /// coffee selector, or else as the zone panels' (required objects, name field, label).
        /// </summary>
        private static void Widgets(GameObject panel, Component component, params string[] fields)
        {
            foreach (string field in fields)
            {
                // The child name is the field with its first letter in upper case, so "nameField"
                // becomes "NameField".
                string name = char.ToUpper(field[0]) + field.Substring(1);
                // The order of these checks matters. A field in BUTTON_METHODS is bound to its
                // method's button, so "previousButton" finds the child
                // "PreviousToiletPaperQuality" rather than "PreviousButton".
                if (BUTTON_METHODS.TryGetValue(field, out string method))
                {
                    Engine.SetField(component, field, Button(panel, component, method));
                }
                else if (field.EndsWith("Button"))
                {
                    Engine.SetField(component, field, Scene.Child<Button>(panel, name));
                }
                else if (field.EndsWith("ooltipDispatcher"))
                {
                    Engine.SetField(component, field, Scene.Child<PointerFollowingTooltipDispatcher>(panel, name));
                }
                else if (field == "disabledBackgrounds")
                {
                    // The plural field takes a one-element array built from the single
                    // "DisabledBackground" child.
                    Engine.SetField(component, field, new[] { Scene.Child<Image>(panel, "DisabledBackground") });
                }
                else if (field == "disabledBackground")
                {
                    Engine.SetField(component, field, Scene.Child<Image>(panel, "DisabledBackground"));
                }
                else if (field.EndsWith("SelectorHandler") || field == "coffeeChoiceSelector")
                {
                    var selector = Scene.Create("CoffeeSelector", panel.transform);
                    // The handler type is picked by name from the field's "staff" prefix, and its
                    // label is the selector's "Coffee" Text.
                    var handler = Scene.Add(selector, field.StartsWith("staff") ? nameof(StaffLoungeSelectorHandler) : nameof(FacultyLoungeSelectorHandler),
                        "coffeeLabel", Scene.Child<Text>(selector, "Coffee"));
                    Button(selector, handler, "SelectNext");
                    Button(selector, handler, "SelectPrevious");
                    selector.SetActive(true);
                    Engine.SetField(component, field, handler);
                }
                else
                {
                    // Every name not matched above is handled by ZoneDetailsScene.Fields.
                    ZoneDetailsScene.Fields(panel, component, field);
                }
            }
        }

        /// <summary>A button named after the method that its click calls.</summary>
        private static Button Button(GameObject panel, Component component, string method)
        {
            // The child is looked up by the method's name, so the object's name and the bound
            // method always agree.
            var button = Scene.Child<Button>(panel, method);
            button.onClick.AddPersistentListener(component, method);
            return button;
        }
    }
}
