/*
 * Drives the context panel for a clicked tile. It reacts to signals that open, close, reset or
 * refresh it. On open it fills the labels, the utility cost rows and the action buttons for the
 * tile's item, then moves the panel to the pointer and opens it. A repeat click on the same
 * position, with no change in whether the tile has task items, only repositions the panel. The
 * dismantle, cancel, repair, door and flag handlers act on the item, door or flagpole remembered
 * from the last open and dispatch further signals. The matcher objects these handlers use are
 * created on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common;
using Common.Query;
using Common.Signal;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game
{
	[UsedImplicitly]
	internal class TileContextPanel : AcademiaComponent
	{
		[SerializeField] private CameraPointerInput pointerInput;
		[SerializeField] private RectTransform rootRect;
		[SerializeField] private Text itemLabel;
		[SerializeField] private Text descriptionLabel;
		[SerializeField] private GameObject descriptionRoot;
		[SerializeField] private TextMeshProUGUI dismantlePriceLabel;
		[SerializeField] private TextMeshProUGUI electricityCostLabel;
		[SerializeField] private GameObject electricityCostRoot;
		[SerializeField] private TextMeshProUGUI waterCostLabel;
		[SerializeField] private GameObject waterCostRoot;
		[SerializeField] private GuiPanelHandler panelHandler;
		[SerializeField] private Button dismantleButton;
		[SerializeField] private Button moveButton;
		[SerializeField] private Button cancelButton;
		[SerializeField] private Button repairButton;
		[SerializeField] private Button tileObjectButton;
		[SerializeField] private Button selectFlagButton;
		[SerializeField] private GameObject flagDescriptionGameObject;
		[SerializeField] private Text flagText;
		[SerializeField] private Image flagSprite;
		[SerializeField] private GameObject doorPermissionRoot;
		[SerializeField] private Text doorPermissionLabel;
		[SerializeField] private Text repairButtonLabel;
		[SerializeField] private Text tileObjectButtonLabel;
		
		private Transform selfTransform;
		[SerializeField] private int objectElectricityCost;
		private float objectWaterCost;
		/// <summary>
		/// Parent of the flag button, taken in Awake. It is the object shown or hidden to toggle
		/// the flag picker.
		/// </summary>
		private GameObject countryDropdownParent;

		/// <summary>
		/// Set only when a Flagpole item is opened and not cleared afterwards. The flag button and
		/// the FLAGPOLE_UPDATED refresh both act on it.
		/// </summary>
		private Option<Flagpole> currentFlagpole;
		/// <summary>
		/// Tile the panel was last built for. It is cleared on language change, after
		/// deserialization, for Dirt items and for empty tiles, so the next open rebuilds the
		/// panel.
		/// </summary>
		private Option<Tile> previousTile;
		private Option<TileItem> tileItem;
		/// <summary>
		/// Task state of that tile when the panel was built. If it changes, the panel is rebuilt
		/// even on the same position.
		/// </summary>
		private bool hasTaskOnPreviousTile;
		private const string CAN_BE_SOLD_PROPERTY = "CanBeSold";
		
		/// <summary>
		/// ProcessButtons hides only these four buttons. tileObjectButton is hidden by
		/// ProcessTileObjectAction.
		/// </summary>
		private readonly SimpleList<Button> buttons = new SimpleList<Button>();
		/// <summary>
		/// Maps an item's layer to the routine that shows its buttons. Layers not listed here get
		/// no buttons.
		/// </summary>
		private readonly Dictionary<string, Action<TileItem>> buttonProcessorMap = new Dictionary<string, Action<TileItem>>();
		/// <summary>
		/// Cycles through every door permission. Its observer keeps the permission label in step
		/// with the selected entry.
		/// </summary>
		private readonly SelectionSequence<DoorPermission> doorSelection = new SelectionSequence<DoorPermission>(DoorPermission.ALL_AS_ARRAY);
		private Option<Door> selectedDoor;
		/// <summary>
		/// Each matcher is built on first use and then reused. Each closes over this panel, so it
		/// always reads the current selectedDoor or tileItem.
		/// </summary>
		private IOptionMatcher<Door> processDoorMatcher;
		private IOptionMatcher<Door> nextDoorSelectionMatcher;
		private IOptionMatcher<Door> previousDoorSelectionMatcher;
		private IOptionMatcher<Door> dispatchDoorPermissionMatcher;
		private IOptionMatcher<TileItem> cancelTaskMatcher;
		private IOptionMatcher<TileItem> repairObjectMatcher;
		/// <summary>
		/// Reused one-element argument array sent with the refund funds signal. It is overwritten
		/// before each dispatch.
		/// </summary>
		private readonly object[] parameters = new object[1];

		private DynamicButtonAction buttonAction;

		/// <summary>
		/// Formatted with one argument, the object's translated name, when a repair cannot be paid
		/// for.
		/// </summary>
		private readonly LocalizedFormattedText notEnoughFundsText =
			new LocalizedFormattedText("NotEnoughFundsToRepair", 1);

		/// <summary>
		/// Checks the required references, fills the button list and the layer routing, then
		/// subscribes to signals. OnDestroy removes the same six signal listeners.
		/// </summary>
		private void Awake()
		{
			Assertion.AssertNotNull(pointerInput);
			Assertion.AssertNotNull(rootRect);
			Assertion.AssertNotNull(itemLabel);
			Assertion.AssertNotNull(descriptionLabel);
			Assertion.AssertNotNull(moveButton);
			Assertion.AssertNotNull(doorPermissionRoot);
			Assertion.AssertNotNull(doorPermissionLabel);
			Assertion.AssertNotNull(repairButton);
			Assertion.AssertNotNull(repairButtonLabel);
			Assertion.AssertNotNull(dismantlePriceLabel);
			Assertion.AssertNotNull(electricityCostLabel);
			Assertion.AssertNotNull(waterCostLabel);
			Assertion.AssertNotNull(selectFlagButton);
			countryDropdownParent = selectFlagButton.transform.parent.gameObject;

			buttons.Add(dismantleButton);
			buttons.Add(moveButton);
			buttons.Add(cancelButton);
			buttons.Add(repairButton);

			// Four object-like layers share one routine. ObjectUi gets the repair check instead.
			buttonProcessorMap["Tasks"] = ProcessTasksButtons;
			buttonProcessorMap["Objects"] = ProcessObjectsButtons;
			buttonProcessorMap["MountedObjects"] = ProcessObjectsButtons;
			buttonProcessorMap["Structures"] = ProcessObjectsButtons;
			buttonProcessorMap["Vegetation"] = ProcessObjectsButtons;
			buttonProcessorMap["ObjectUi"] = ProcessObjectUiButtons;

			selfTransform = transform;

			// The observer receives the selected index and shows that permission's localized name.
			doorSelection.AddObserver((id => { doorPermissionLabel.text = doorSelection.GetAt(id).LocalizedName; }));

			selectFlagButton.onClick.AddListener(() =>
			{
				// Hands the remembered flagpole to the flag handler before the flags panel opens.
				FlagpoleHandler.SET_CURRENT_FLAGPOLE.Dispatch(currentFlagpole);
				GameSignals.OPEN_FLAGS_PANEL.Dispatch();
			});
			
			GameSignals.LANGUAGE_CHANGED.AddListener(OnLanguageChanged);
			GameSignals.OPEN_TILE_CONTEXT.AddListener(OnOpen);
			GameSignals.DESERIALIZATION_DONE.AddListener(ResetData);
			GameSignals.CLOSE_TILE_CONTEXT.AddListener(OnClose);
			GameSignals.CLEAR_ALL.AddListener(Close);
			GameSignals.FLAGPOLE_UPDATED.AddListener(UpdateFlagpoleDescription);
		}

		private void OnDestroy()
		{
			GameSignals.LANGUAGE_CHANGED.RemoveListener(OnLanguageChanged);
			GameSignals.OPEN_TILE_CONTEXT.RemoveListener(OnOpen);
			GameSignals.DESERIALIZATION_DONE.RemoveListener(ResetData);
			GameSignals.CLOSE_TILE_CONTEXT.RemoveListener(OnClose);
			GameSignals.CLEAR_ALL.RemoveListener(Close);
			GameSignals.FLAGPOLE_UPDATED.RemoveListener(UpdateFlagpoleDescription);
		}

		/// <summary>
		/// Forgets the tile so that the next open rebuilds the labels in the new language rather
		/// than only repositioning the panel.
		/// </summary>
		private void OnLanguageChanged(ISignalParameters parameters)
		{
			previousTile = Option<Tile>.NONE;
		}

		/// <summary>
		/// After deserialization, forgets the item and the tile so that neither the buttons nor the
		/// next open use state from before the load.
		/// </summary>
		private void ResetData(ISignalParameters parameters)
		{
			tileItem = Option<TileItem>.NONE;
			previousTile = Option<Tile>.NONE;
			hasTaskOnPreviousTile = false;
		}

		/// <summary>
		/// Needs a Tile parameter and takes an optional TileItem. Anything that is not a Tile is
		/// ignored.
		/// </summary>
		private void OnOpen(ISignalParameters parameters)
		{
			Tile tile = parameters.GetParameter("Tile") as Tile;
			if (tile == null)
			{
				return;
			}

			// Example: clicking the same tile twice with no task change just moves the already
			// built panel to the new pointer position.
			if (previousTile.MatchExplicit(new SameAsPreviousTileMatcher(tile, hasTaskOnPreviousTile)))
			{
				UpdatePanelPosition();
				return;
			}

			// The tile is recorded before processing so that a repeat click can short-circuit.
			// OnOpenMatcher may clear it again.
			previousTile = Option<Tile>.Some(tile);
			hasTaskOnPreviousTile = tile.HasTaskItems;
			// Optional rows are hidden up front. The later steps re-show only the rows that apply.
			waterCostRoot.Deactivate();
			electricityCostRoot.Deactivate();
			countryDropdownParent.SetActive(false);
			flagDescriptionGameObject.SetActive(false);
			// With no item on the tile, OnOpenMatcher only forgets the tile and the panel is not opened.
			tileItem = parameters.GetParameterAsOption<TileItem>("TileItem");
			tileItem.Match(new OnOpenMatcher(this));
		}

		private void UpdatePanelPosition()
		{
			// The panel is placed at the pointer's world position and opened again on each call.
			selfTransform.position = pointerInput.PointerWorldPosition;
			panelHandler.Open();
		}

		/// <summary>
		/// Shows the item-specific extra button or the flag picker. This happens only for built
		/// Objects-layer items that are not dismantle markers; otherwise the extra button stays
		/// hidden.
		/// </summary>
		private void ProcessTileObjectAction(TileItem tileItem)
		{
			Deactivate(tileObjectButton);

			if (tileItem.Layer != "Objects")
			{
				return;
			}

			if (tileItem.IsTask || tileItem.ObjectData.IsDismantleMarker())
			{
				return;
			}

			switch (tileItem.Data.Id)
			{
				// A trophy case gets an Achievements button that closes this panel and then opens
				// the achievements panel.
				case "TrophyCase":
					SetDynamicButton(
						LocalizationCenter.GetTranslation("Achievements"),
						GameSignals.OPEN_ACHIEVEMENTS_PANEL.Name
					);
					return;
				case "Flagpole":
					// Remembers the flagpole and refreshes its flag name and sprite before showing
					// the picker.
					currentFlagpole = tileItem.ObjectData.GetComponentAsOption<Flagpole>();
					currentFlagpole.Match(new OpenFlagpole(this));
					countryDropdownParent.SetActive(true);
					flagDescriptionGameObject.SetActive(true);
					return;
				default:
					Deactivate(tileObjectButton);
					countryDropdownParent.SetActive(false);
					flagDescriptionGameObject.SetActive(false);
					return;
			}
		}

		/// <summary>
		/// Refreshes the flag row from the remembered flagpole whenever a flagpole update is
		/// signalled. Nothing happens if no flagpole was remembered.
		/// </summary>
		private void UpdateFlagpoleDescription(int flagId)
		{
			currentFlagpole.Match(new OpenFlagpole(this));
		}

		/// <summary>
		/// Hides the four standard buttons, then lets the layer's routine re-enable the relevant
		/// ones. If Find yields null, nothing is invoked.
		/// </summary>
		private void ProcessButtons(TileItem item)
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				Deactivate(buttons[i]);
			}

			buttonProcessorMap.Find(item.Layer)?
				.Invoke(item);
		}

		/// <summary>
		/// Toggles the button's parent object, so anything else under that parent shows or hides
		/// with the button.
		/// </summary>
		private static void Activate(Button button)
		{
			button.transform.parent.gameObject.Activate();
		}

		private static void Deactivate(Button button)
		{
			button.transform.parent.gameObject.Deactivate();
		}

		private void ProcessTasksButtons(TileItem item)
		{
			Activate(cancelButton);
		}

		/// <summary>
		/// Task items show only Cancel. Built items go on to the cost and sell display.
		/// </summary>
		private void ProcessObjectsButtons(TileItem item)
		{
			if (item.IsTask)
			{
				ProcessTasksButtons(item);
				return;
			}

			ProcessNonTaskButtons(item);
		}

		private void ProcessNonTaskButtons(TileItem item)
		{
			TileItemStaticData data = item.Data;

			// A base cost of zero means no electricity row. A negative base cost means the object
			// produces power, so the row shows income with the absolute value. Example: if the
			// modified cost comes back as -6, the row reads as income of $6 per day.
			if (data.BaseElectricityCost != 0)
			{
				objectElectricityCost = Math.Abs(UtilitiesCostUtils.GetModifiedElectricityCostPerDay(data.BaseElectricityCost));

				string electricityPrefix = data.BaseElectricityCost >= 0 ?
					LocalizationCenter.GetTranslation("ElectricityCost") : LocalizationCenter.GetTranslation("ElectricityIncome");

				electricityCostLabel.text = $"{electricityPrefix} <color=#FFD800FF>${objectElectricityCost.ToString(CultureInfo.InvariantCulture)}/{LocalizationCenter.GetTranslation("Day")}</color>";
				electricityCostRoot.Activate();
			}

			// Same rule as electricity. The float cost is printed with invariant culture, so the
			// decimal separator is always a period.
			if (data.BaseWaterCost != 0)
			{
				objectWaterCost = Math.Abs(UtilitiesCostUtils.GetModifiedWaterCostPerDay(data.BaseWaterCost));
				string waterPrefix = data.BaseWaterCost >= 0 ? LocalizationCenter.GetTranslation("WaterCost") : LocalizationCenter.GetTranslation("WaterIncome");
				waterCostLabel.text = $"{waterPrefix} <color=#FFD800FF>${objectWaterCost.ToString(CultureInfo.InvariantCulture)}/{LocalizationCenter.GetTranslation("Day")}</color>";
				waterCostRoot.Activate();
			}

			// Items are sellable unless their CanBeSold property says false. The default of true
			// covers items without the property.
			if (data.GetPropertyAsBool(CAN_BE_SOLD_PROPERTY, true))
			{
				dismantlePriceLabel.text = $"{LocalizationCenter.GetTranslation("Sell")} <color=#FFD800FF>+${ObjectsManager.ResolveObjectPrice(item.ObjectData)}</color>";
				Activate(dismantleButton);
			}
		}

		/// <summary>
		/// Shows Repair only if every check passes: the item has durability, a Durability component
		/// that can take a repair task, and a shown durability view, and its current durability is
		/// at or below the almost-broken threshold. OnOpenMatcher also calls it directly for every
		/// item.
		/// </summary>
		private void ProcessObjectUiButtons(TileItem item)
		{
			Deactivate(repairButton);

			if (item.Data.Durability <= 0)
			{
				return;
			}

			Durability durability = item.ObjectData.GetComponent<Durability>();
			if (durability == null)
			{
				return;
			}

			if (!Durability.CanAddRepairTask(durability))
			{
				return;
			}
			
			if (!durability.IsShown || durability.DurabilityView == null)
			{
				return;
			}
			
			// Example: if the threshold were 20, durability 20 would show Repair and 21 would not.
			if (durability.CurrentDurability <= Durability.DURABILITY_ALMOST_BROKEN_THRESHOLD.Value)
			{
				Activate(repairButton);
				repairButtonLabel.text = $"{LocalizationCenter.GetTranslation("Repair")} <color=#FFD800FF>-${durability.RepairCost}</color>";
			}
		}

		/// <summary>
		/// Task items are titled "Dismantle X", or "Build Y" with Y taken from the task's BuildItem
		/// property, and their description is hidden. Built items show their own name, and the
		/// description row only when the description is not empty.
		/// </summary>
		private void ProcessLabel(TileItem item)
		{
			if (item.IsTask)
			{
				if (item.ObjectData.IsDismantleMarker())
				{
					itemLabel.text = $"{LocalizationCenter.GetTranslation("Dismantle")} {LocalizationCenter.GetTranslation(item.Data.Id)}";
				}
				else
				{
					string buildItem = item.Data.GetProperty("BuildItem");
					Assertion.AssertNotEmpty(buildItem);
					itemLabel.text = $"{LocalizationCenter.GetTranslation("Build")} {LocalizationCenter.GetTranslation(buildItem)}";
				}

				descriptionRoot.SetActive(false);
			}
			else
			{
				itemLabel.text = LocalizationCenter.GetTranslation(item.Data.Id);
				string description = item.Data.LocalizedDescription;
				descriptionLabel.text = description;
				descriptionRoot.SetActive(!string.IsNullOrEmpty(description));
			}

			// Plays a sound keyed by the item ID plus "Object". For example, a Flagpole plays
			// "FlagpoleObject".
			GameSignals.PLAY_SFX_BY_STRING.Dispatch(new MusicIdParameter(item.Data.Id + "Object"));
		}

		/// <summary>
		/// Clears any door selection, then handles built Structures items with a Door component.
		/// For those it shows the permission row and selects the door's stored permission.
		/// </summary>
		private void ProcessDoor(TileItem item)
		{
			doorPermissionRoot.Deactivate();
			selectedDoor = Option<Door>.NONE;
			
			if (item.Layer != "Structures")
			{
				return;
			}

			if (item.IsTask || item.ObjectData.IsDismantleMarker())
			{
				return;
			}

			selectedDoor = item.ObjectData.GetComponentAsOption<Door>();

			if (processDoorMatcher == null)
			{
				processDoorMatcher = new DelegateOptionMatcher<Door>((door =>
				{
					doorPermissionRoot.Activate();
					doorSelection.Select(DoorPermission.Convert(door.DoorPermissionId));
				}));
			}
			
			selectedDoor.Match(processDoorMatcher);
		}

		/// <summary>
		/// Advances to the next permission, writes it to the door and announces the change. It does
		/// nothing when no door is selected.
		/// </summary>
		public void NextDoorSelection()
		{
			if (nextDoorSelectionMatcher == null)
			{
				nextDoorSelectionMatcher = new DelegateOptionMatcher<Door>((door =>
				{
					doorSelection.MoveToNext();
					door.DoorPermissionId = doorSelection.Current.Id;
					DispatchDoorPermissionChanged();
				}));
			}
			
			selectedDoor.Match(nextDoorSelectionMatcher);
		}

		/// <summary>
		/// Mirror of NextDoorSelection that steps backwards.
		/// </summary>
		public void PreviousDoorSelection()
		{
			if (previousDoorSelectionMatcher == null)
			{
				previousDoorSelectionMatcher = new DelegateOptionMatcher<Door>((door =>
				{
					doorSelection.MoveToPrevious();
					door.DoorPermissionId = doorSelection.Current.Id;
					DispatchDoorPermissionChanged();
				}));
			}
			
			selectedDoor.Match(previousDoorSelectionMatcher);
		}

		/// <summary>
		/// The shared signal's parameters are cleared first so that only this door is sent.
		/// </summary>
		private void DispatchDoorPermissionChanged()
		{
			if (dispatchDoorPermissionMatcher == null)
			{
				dispatchDoorPermissionMatcher = new DelegateOptionMatcher<Door>((door =>
				{
					Signal signal = GameSignals.DOOR_PERMISSION_CHANGED;
					signal.ClearParameters();

					signal.AddParameter("Door", door);
					signal.Dispatch();
				}));
			}
			
			selectedDoor.Match(dispatchDoorPermissionMatcher);
		}

		private void OnClose(ISignalParameters parameters)
		{
			panelHandler.Close();
		}

		/// <summary>
		/// Bound to CLEAR_ALL. It goes through CLOSE_TILE_CONTEXT so that OnClose does the actual
		/// closing.
		/// </summary>
		private static void Close(ISignalParameters parameters)
		{
			GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
		}

		/// <summary>
		/// Queues a dismantle for the remembered item, then closes the panel. With no item it only
		/// closes.
		/// </summary>
		public void Dismantle()
		{
			tileItem.Match(new DismantleMatcher());
			GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
		}

		/// <summary>
		/// Refunds the item's modified price unless the price is zero or less or the item is a
		/// dismantle marker, then removes the object. A missing or inactive object is skipped. The
		/// panel closes either way.
		/// </summary>
		public void CancelTask()
		{
			if (cancelTaskMatcher == null)
			{
				cancelTaskMatcher = new DelegateOptionMatcher<TileItem>((item =>
				{
					ObjectData objectData = item.ObjectData;
					if (objectData == null)
					{
						return;
					}

					if (!objectData.Active)
					{
						return;
					}
					
					TileItemStaticData itemData = item.Data;
					
					// Example: a price of 200 adds 200 funds tagged CancelledItem with the item ID
					// as argument. A price of 0 adds nothing.
					int refundAmount = itemData.GetModifiedPrice();
					if (refundAmount > 0 && !objectData.IsDismantleMarker())
					{
						parameters[0] = itemData.Id;
						GameSignals.ADD_FUNDS.Dispatch(new FundParameters(refundAmount, itemData.Id, "CancelledItem", parameters));
					}

					Signal removeObjectSignal = GameSignals.REMOVE_OBJECT;
					removeObjectSignal.ClearParameters();

					Assertion.AssertNotNull(objectData);
					removeObjectSignal.AddParameter("ObjectData", objectData);
					removeObjectSignal.Dispatch();
				}));
			}
			
			tileItem.Match(cancelTaskMatcher);
			GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
		}

		/// <summary>
		/// Asks for the remembered item's repair to be prioritized if funds cover the repair cost.
		/// Otherwise it shows a not-enough-funds message naming the object. The panel closes in
		/// both cases.
		/// </summary>
		public void RepairObject()
		{
			if (repairObjectMatcher == null)
			{
				repairObjectMatcher = new DelegateOptionMatcher<TileItem>((item =>
				{
					Durability durability = item.ObjectData.GetComponent<Durability>();
					Assertion.AssertNotNull((object)durability);
					if (durability == null)
					{
						return;
					}
					// Only strictly lower funds fail. With a RepairCost of 80, funds of 50 show
					// the message and funds of 80 proceed.
					if (GameQueries.GET_FUNDS.Execute() < durability.RepairCost)
					{
						string notEnoughFundsMessage = notEnoughFundsText.ToString(LocalizationCenter.GetTranslation(durability.ObjectName));
						GameSignals.SHOW_FUNDS_TEXT.Dispatch(new ShowFundsText(notEnoughFundsMessage, false));
						GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
						return;
					}
					Signal prioritizeRepairObject = GameSignals.PRIORITIZE_REPAIR_OBJECT;
					prioritizeRepairObject.ClearParameters();
					prioritizeRepairObject.AddParameter("TileItem", item);
					prioritizeRepairObject.Dispatch();
					GameSignals.PLAY_SFX_BY_STRING.Dispatch(new MusicIdParameter("DismantleObjectUI"));
				}));
			}
			
			tileItem.Match(repairObjectMatcher);
			GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
		}

		/// <summary>
		/// Rebinds the extra button. Old listeners are removed, then one chained delegate closes
		/// this panel, runs the optional action and dispatches the named signal, in that order.
		/// </summary>
		private void SetDynamicButton(string buttonText, string signalName, Action action = null)
		{
			Activate(tileObjectButton);
			tileObjectButtonLabel.text = buttonText;
			tileObjectButton.onClick.RemoveAllListeners();
			// Assigning starts a fresh chain, and each += appends to it.
			buttonAction = GameSignals.CLOSE_TILE_CONTEXT.Dispatch;

			if (action != null)
			{
				buttonAction += action.Invoke;
			}

			if (!string.IsNullOrEmpty(signalName))
			{
				buttonAction += GameSignals.GetSignal(signalName).Dispatch;
			}
			tileObjectButton.onClick.AddListener(buttonAction.Invoke);
		}

		/// <summary>
		/// Builds the full panel for a present item. Dirt items and empty tiles forget the tile, so
		/// the next click rebuilds instead of only repositioning.
		/// </summary>
		private readonly struct OnOpenMatcher : IOptionMatcher<TileItem>
		{
			private readonly TileContextPanel panel;

			public OnOpenMatcher(TileContextPanel panel)
			{
				this.panel = panel;
			}

			public void OnSome(TileItem item)
			{
				//DIRT ISN'T ALLOWED TO BE DISPLAYED
				if (StringExtensions.EqualsFast("Dirt", item.Layer))
				{
					panel.previousTile = Option<Tile>.NONE;
					return;
				}
				
				// Order matters. ProcessButtons hides Repair before ProcessObjectUiButtons may
				// show it, and the panel opens only after every row is filled.
				panel.ProcessButtons(item);
				panel.ProcessLabel(item);
				panel.ProcessTileObjectAction(item);
				panel.ProcessDoor(item);
				panel.ProcessObjectUiButtons(item);
				panel.UpdatePanelPosition();
			}

			public void OnNone()
			{
				panel.previousTile = Option<Tile>.NONE;
			}
		}

		/// <summary>
		/// Yields true only when a remembered tile exists, has the new tile's position, and still
		/// has the task state captured at the last build.
		/// </summary>
		private readonly struct SameAsPreviousTileMatcher : IFuncOptionMatcher<Tile, bool>
		{
			private readonly Tile selectedTile;
			private readonly bool hasTaskOnPreviousTile;

			public SameAsPreviousTileMatcher(Tile selectedTile, bool hasTaskOnPreviousTile)
			{
				this.selectedTile = selectedTile;
				this.hasTaskOnPreviousTile = hasTaskOnPreviousTile;
			}

			public bool OnSome(Tile valueTile)
			{
				// XOR is true when exactly one side is true. Example: recorded false and now true
				// gives true, so the tile gained tasks and the panel is rebuilt.
				if (valueTile.HasTaskItems ^ hasTaskOnPreviousTile)
				{
					return false;
				}

				return selectedTile.Position.Equals(valueTile.Position);
			}

			public bool OnNone()
			{
				return false;
			}
		}

		/// <summary>
		/// Gives an unset flagpole (FlagId of -1 or below) the school's flag, then refreshes its
		/// view and the panel's flag name and sprite.
		/// </summary>
		private readonly struct OpenFlagpole : IOptionMatcher<Flagpole>
		{
			private readonly TileContextPanel contextPanel;

			public OpenFlagpole(TileContextPanel contextPanel)
			{
				this.contextPanel = contextPanel;
			}

			public void OnSome(Flagpole flagpole)
			{
				if (flagpole.FlagId <= -1)
				{
					flagpole.FlagId = GameQueries.GET_SCHOOL_FLAG_ID.Execute();
				}

				flagpole.UpdateView();

				contextPanel.flagText.text = GameQueries.GET_CURRENT_FLAG_LOCALIZED_NAME.Execute(flagpole.FlagId);
				contextPanel.flagSprite.sprite = GameQueries.GET_FLAG_SPRITE_FROM_ID.Execute(flagpole.FlagId);
			}

			public void OnNone()
			{
			}
		}

		/// <summary>
		/// Removes the repair task of a repair marker before the dismantle task is created. Null
		/// object data does nothing.
		/// </summary>
		private readonly struct DismantleMatcher : IOptionMatcher<TileItem>
		{
			public void OnSome(TileItem item)
			{
				ObjectData objectData = item.ObjectData;
				if (objectData == null)
				{
					return;
				}

				if (objectData.IsRepairMarker())
				{
					Durability durability = objectData.GetComponent<Durability>();
					Assertion.AssertNotNull((object)durability);
					if (durability == null)
					{
						return;
					}
					durability.RemoveTask();
				}

				Signal signal = GameSignals.CREATE_DISMANTLE_TASK_OBJECT;
				signal.ClearParameters();
				signal.AddParameter("TileItem", item);
				signal.Dispatch();
				GameSignals.PLAY_SFX_BY_STRING.Dispatch(new MusicIdParameter("DismantleObjectUI"));
			}

			public void OnNone()
			{
			}
		}

		/// <summary>
		/// Parameterless delegate type, so Dispatch methods and actions can be chained into one
		/// button callback.
		/// </summary>
		private delegate void DynamicButtonAction();
	}
}
