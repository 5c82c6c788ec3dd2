/*
 * Controls when the building flow panel opens and keeps a show-again choice in PlayerPrefs as 1 or
 * 0. A new game opens the panel if the choice is on. A load closes the panel and raises the canvas
 * to sorting order 2, and the title screen sets it to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Common.Signal;

namespace Game
{
	public class BuildingFlowHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private Canvas canvas;
		[SerializeField]
		private Toggle showAgainToggle;
		private const string SHOW_BUILDING_FLOW = "VelbeNix.Academia.ShowBuildingFlow";
		protected override void Awake()
		{
			base.Awake();
			
			AddSignalListener(GameSignals.PROCESS_LOAD, OnProcessLoad);
			AddSignalListener(GameSignals.NEW_GAME_LOADED, OnNewGameLoaded);
			AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, OnOpenTitleScreen);
		}
		private void OnOpenTitleScreen(ISignalParameters parameters)
		{
			canvas.sortingOrder = 1;
		}
		/// <summary>
		/// First run stores 1. The panel is dispatched only when the stored value is 1.
		/// </summary>
		private void OnNewGameLoaded(ISignalParameters parameters)
		{
			if (!PlayerPrefs.HasKey(SHOW_BUILDING_FLOW))
			{
				SetShowAgainKey(true);
			}
			int showAgainValue = PlayerPrefs.GetInt(SHOW_BUILDING_FLOW);
			showAgainToggle.isOn = Convert.ToBoolean(showAgainValue);
			if (showAgainValue == 1)
			{
				GameSignals.OPEN_BUILDING_FLOW_PANEL.Dispatch();
			}
		}
		private void OnProcessLoad(ISignalParameters parameters)
		{
			GameSignals.CLOSE_BUILDING_FLOW_PANEL.Dispatch();
			canvas.sortingOrder = 2;
		}
		public void SetShowAgainKey(bool state)
		{
			// Save writes the value to disk at once instead of waiting for the application to
			// quit.
			PlayerPrefs.SetInt(SHOW_BUILDING_FLOW, Convert.ToInt32(state));
			PlayerPrefs.Save();
		}
	}
}
