/*
 * Builds the key-binding list from Rewired's action categories the first time the title screen
 * opens. Each category gets a header, each button action gets one row, and each axis action gets
 * three rows: full, positive and negative. Every row shows a primary and a secondary binding,
 * searched in player 0's mouse map first and then its keyboard map. Clicking a binding starts the
 * InputMapper with a context for that keyboard mapping and opens the bind popup. When input is
 * mapped, the rows are redrawn. Bindings are loaded from the user data store in Awake and saved
 * when the help panel closes.
 */
using Common;
using Common.Signal;
using JetBrains.Annotations;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class RewiredHotkeyHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private PrefabManager pool;
        [SerializeField]
        private RectTransform contentParent;

        /// <summary>
        /// Rows are stored in creation order. The click closures in UpdateKeys refer to a row by
        /// its index in this list.
        /// </summary>
        private readonly SimpleList<RewiredActionKeyItem> rows = new SimpleList<RewiredActionKeyItem>();
        /// <summary>
        /// One text per action category, in category order, so UpdateLocalization can pair each
        /// with its category by index.
        /// </summary>
        private readonly SimpleList<Text> categoryTexts = new SimpleList<Text>();
        private readonly InputMapper inputMapper = new InputMapper();
        /// <summary>
        /// Set on each binding click and read when the next input is mapped.
        /// </summary>
        private TargetMapping replaceTargetMapping;

        /// <summary>
        /// Looked up on every access, and always for player 0.
        /// </summary>
        [UsedImplicitly]
        private Player player => ReInput.players.GetPlayer(0);

        private const string CATEGORY_ITEM = "RewiredCategorySubHeader";
        private const string ACTION_KEY_ITEM = "RewiredActionKeyItem";

        /// <summary>
        /// Every GetMap call here uses these category and layout names.
        /// </summary>
        private const string CATEGORY = "Default";
        private const string LAYOUT = "Default";

        private bool initialized;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(contentParent);

            inputMapper.options.timeout = 0f;
            // Mouse movement axes are ignored, so moving the mouse while the popup is open cannot
            // become a binding.
            inputMapper.options.ignoreMouseXAxis = true;
            inputMapper.options.ignoreMouseYAxis = true;
            // The filter rejects the keyboard Escape key.
            inputMapper.options.isElementAllowedCallback = OnIsElementAllowed;

            ReInput.userDataStore.Load();

            AddSignalListener(GameSignals.CLOSE_HELP_PANEL, OnClose);
            AddSignalListener(GameSignals.CLOSE_BIND_KEY_POPUP, OnClosePopup);
            AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, GenerateActionKeyItems);
            AddSignalListener(GameSignals.LANGUAGE_CHANGED, UpdateLocalization);
        }

        private void GenerateActionKeyItems(ISignalParameters parameters)
        {
            // Rows are generated only once. Later openings of the title screen reuse them.
            if (initialized)
            {
                return;
            }

            GenerateActionKeyItems();
            initialized = true;
        }

        private void OnClosePopup(ISignalParameters parameters)
        {
            inputMapper.Stop();
        }

        private void OnClose(ISignalParameters parameters)
        {
            // Bindings are written to the user data store only when the help panel closes.
            ReInput.userDataStore.Save();
        }

        private void OnEnable()
        {
            Subscribe();
        }

        private void OnDisable()
        {
            Unsubscribe();
        }

        private void Subscribe()
        {
            // Calling Unsubscribe first means a repeated OnEnable cannot register the handlers
            // twice. It also stops any mapping still running.
            Unsubscribe();
            inputMapper.InputMappedEvent += OnInputMapped;
            inputMapper.StoppedEvent += OnStopped;
        }

        private void Unsubscribe()
        {
            inputMapper.Stop();
            inputMapper.RemoveAllEventListeners();
        }

        public void ResetHotkeys()
        {
            // Resets only the keyboard maps to their defaults, then refreshes every row's labels,
            // contexts and click handlers.
            player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
            RedrawUi();
        }

        private void GenerateActionKeyItems()
        {
            for (int i = 0; i < ReInput.mapping.ActionCategories.Count; ++i)
            {
                string actionCategoryName = ReInput.mapping.ActionCategories[i].descriptiveName;
                CreateUiCategoryRow(actionCategoryName);

                foreach (InputAction action in ReInput.mapping.ActionsInCategory(i))
                {
                    if (action.type == InputActionType.Axis)
                    {
                        // Example: an axis named "Zoom" with no positive or negative names gets
                        // rows labelled "Zoom", "Zoom +" and "Zoom -".
                        CreateUiRow(action, AxisRange.Full, action.descriptiveName);
                        CreateUiRow(action, AxisRange.Positive,
                            !string.IsNullOrEmpty(action.positiveDescriptiveName) ? action.positiveDescriptiveName : action.descriptiveName + " +");
                        CreateUiRow(action, AxisRange.Negative,
                            !string.IsNullOrEmpty(action.negativeDescriptiveName) ? action.negativeDescriptiveName : action.descriptiveName + " -");
                    }
                    else if (action.type == InputActionType.Button)
                    {
                        // Buttons are bound on the positive range only. Actions of any other type
                        // get no row.
                        CreateUiRow(action, AxisRange.Positive, action.descriptiveName);
                    }
                }
            }
        }

        private void UpdateLocalization(ISignalParameters parameters)
        {
            if (!initialized)
            {
                return;
            }

            // Requires the category count to match the headers created during generation.
            Assertion.Assert(ReInput.mapping.ActionCategories.Count == categoryTexts.Count);

            for (int i = 0; i < ReInput.mapping.ActionCategories.Count; ++i)
            {
                string actionCategoryName = ReInput.mapping.ActionCategories[i].descriptiveName;
                // The translation key is "Hotkeys/" plus the descriptive name, the same key
                // CreateUiCategoryRow uses.
                categoryTexts[i].text = LocalizationCenter.GetTranslation("Hotkeys/" + actionCategoryName);
            }

            for (int i = 0; i < rows.Count; ++i)
            {
                rows[i].LocalizeActionName();
            }
        }

        private void CreateUiCategoryRow(string category)
        {
            GameObject categoryRowObj = pool.Request(CATEGORY_ITEM);
            categoryRowObj.transform.SetParent(contentParent);
            // Scale is reset to one after reparenting under the content object.
            categoryRowObj.transform.localScale = VectorUtils.ONE;

            var text = categoryRowObj.GetComponentInChildren<Text>();
            text.text = LocalizationCenter.GetTranslation("Hotkeys/" + category);
            categoryTexts.Add(text);
        }

        private void CreateUiRow(InputAction action, AxisRange axisRange, string label)
        {
            GameObject actionKeyItemObj = pool.Request(ACTION_KEY_ITEM);
            actionKeyItemObj.transform.SetParent(contentParent);
            actionKeyItemObj.transform.localScale = VectorUtils.ONE;

            var row = actionKeyItemObj.GetComponent<RewiredActionKeyItem>();
            row.Init(action, axisRange, label);
            rows.Add(row);

            // Every row added triggers a full redraw of all rows so far, so building n rows runs n
            // redraws.
            RedrawUi();
        }

        private void RedrawUi()
        {
            // The primary pass runs first, then the secondary. Each pass rebuilds the text,
            // context and click listener of every row.
            UpdateRows(false);
            UpdateRows(true);
        }

        private void UpdateRows(bool isSecondary)
        {
            for (int i = 0; i < rows.Count; ++i)
            {
                RewiredActionKeyItem row = rows[i];
                InputAction action = rows[i].Action;
                // The index is copied into a local variable so the click closure built in
                // UpdateKeys captures this row's value.
                int index = i;

                FindActionElementMap(isSecondary, action, row, index);
            }
        }

        private void FindActionElementMap(bool isSecondary, InputAction action, RewiredActionKeyItem row, int index)
        {
            // Starts with id -1 and an empty name, which is what the row shows when no binding is
            // found. UpdateActionElement passes over the first matching map while Skip is set.
            var actionElement = new ActionElement(-1, string.Empty, isSecondary);

            // j = 0 searches the mouse map and j = 1 the keyboard map. The keyboard is searched
            // only if the mouse map gave no binding. Skip carries over between the two, so if it
            // starts set and the mouse map has one match, that match is skipped and the keyboard
            // map's first match is shown.
            for (int j = 0; j < 2; ++j)
            {
                ControllerType controllerType = j == 0 ? ControllerType.Mouse : ControllerType.Keyboard;
                ControllerMap controllerMap = player.controllers.maps.GetMap(controllerType, 0, CATEGORY, LAYOUT);
                actionElement = UpdateActionElement(action, row, controllerMap, actionElement);

                if (actionElement.Id >= 0)
                {
                    // A binding found in the mouse map makes that key button non-interactable. A
                    // keyboard result leaves the button as it was.
                    DisableMouseKeys(isSecondary, row, controllerType);
                    break;
                }
            }

            UpdateKeys(isSecondary, row, index, actionElement);
        }

        private static void DisableMouseKeys(bool isSecondary, RewiredActionKeyItem row, ControllerType controllerType)
        {
            if (controllerType == ControllerType.Mouse)
            {
                if (isSecondary)
                {
                    row.SecondaryKey.interactable = false;
                }
                else
                {
                    row.PrimaryKey.interactable = false;
                }
            }
        }

        private void UpdateKeys(bool isSecondary, RewiredActionKeyItem row, int index, ActionElement actionElement)
        {
            // The context and click handler always target the keyboard map, even when the shown
            // element came from the mouse map.
            ControllerMap keyboardMap = player.controllers.maps.GetMap(ControllerType.Keyboard, 0, CATEGORY, LAYOUT);
            if (isSecondary)
            {
                row.SecondaryKeyText.text = actionElement.Name;
                row.SecondaryContext = new InputMapper.Context
                {
                    actionId = rows[index].Action.id,
                    controllerMap = keyboardMap,
                    actionRange = rows[index].AxisRange,
                    actionElementMapToReplace = keyboardMap.GetElementMap(actionElement.Id)
                };
                // Old listeners are removed first, so repeated redraws do not stack click
                // handlers.
                row.SecondaryKey.onClick.RemoveAllListeners();
                // The handler captures the index, element id and map as they are at this redraw.
                // The next redraw replaces it.
                row.SecondaryKey.onClick.AddListener(() => OnInputFieldClicked(index, actionElement.Id, keyboardMap, isSecondary));
            }
            else
            {
                row.PrimaryKeyText.text = actionElement.Name;
                row.PrimaryContext = new InputMapper.Context
                {
                    actionId = rows[index].Action.id,
                    controllerMap = keyboardMap,
                    actionRange = rows[index].AxisRange,
                    actionElementMapToReplace = keyboardMap.GetElementMap(actionElement.Id)
                };
                row.PrimaryKey.onClick.RemoveAllListeners();
                row.PrimaryKey.onClick.AddListener(() => OnInputFieldClicked(index, actionElement.Id, keyboardMap, isSecondary));
            }
        }

        private static ActionElement UpdateActionElement(InputAction action, RewiredActionKeyItem row, ControllerMap controllerMap, ActionElement actionElement)
        {
            // Only maps whose ShowInField accepts the row's axis range are counted.
            foreach (ActionElementMap aem in controllerMap.ElementMapsWithAction(action.id))
            {
                if (!aem.ShowInField(row.AxisRange))
                {
                    continue;
                }

                // Skip lets one match pass and then clears itself, so the next match is taken.
                if (actionElement.Skip)
                {
                    actionElement.Skip = false;
                    continue;
                }

                actionElement.Name = aem.elementIdentifierName;
                actionElement.Id = aem.id;
                break;
            }

            return actionElement;
        }

        [UsedImplicitly]
        private bool OnIsElementAllowed(ControllerPollingInfo obj)
        {
            // Returns false only for the Escape key on a keyboard. Every other element from any
            // controller is allowed.
            return obj.controllerType == ControllerType.Keyboard && obj.keyboardKey == KeyCode.Escape ? false : true;
        }

        private void OnInputMapped(InputMapper.InputMappedEventData data)
        {
            inputMapper.Stop();
            // Runs only when the clicked binding existed in the keyboard map and the new mapping
            // landed in a different map. In that case the old mapping is deleted explicitly.
            if ((replaceTargetMapping.controllerMap != null) && (data.actionElementMap.controllerMap != replaceTargetMapping.controllerMap))
            {
                replaceTargetMapping.controllerMap.DeleteElementMap(replaceTargetMapping.actionElementMapId);
            }

            RedrawUi();
        }

        /// <summary>
        /// Any stop of the mapper closes the bind popup.
        /// </summary>
        private void OnStopped(InputMapper.StoppedEventData data)
        {
            GameSignals.CLOSE_BIND_KEY_POPUP.Dispatch();
        }

        private void OnInputFieldClicked(int index, int actionElementMapToReplaceId, ControllerMap keyboardMap, bool isSecondary)
        {
            // Ignores any index outside the current row list.
            if (index < 0 || index >= rows.Count)
            {
                return;
            }

            // A null map means the clicked id is not in the keyboard map, and OnInputMapped then
            // deletes nothing.
            var map = keyboardMap.ContainsElementMap(actionElementMapToReplaceId) ? keyboardMap : null;
            replaceTargetMapping = new TargetMapping
            {
                actionElementMapId = actionElementMapToReplaceId,
                controllerMap = map
            };

            if (isSecondary)
            {
                inputMapper.Start(rows[index].SecondaryContext);
            }
            else
            {
                inputMapper.Start(rows[index].PrimaryContext);
            }

            // The popup opens after the mapper has started. Closing the popup stops the mapper
            // through OnClosePopup.
            GameSignals.OPEN_BIND_KEY_POPUP.Dispatch();
        }

        private struct TargetMapping
        {
            /// <summary>
            /// Null when there is no existing keyboard mapping to remove.
            /// </summary>
            [CanBeNull] public ControllerMap controllerMap;
            public int actionElementMapId;
        }
    }
}
