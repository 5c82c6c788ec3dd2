/*
 * Installs the subscribed mods that are marked to load, at most once per component instance, and
 * reports progress in an on-screen log. INSTALL_MODS filters the manager's list into modList. Each
 * mod is then installed by dispatching signals for its tile sprite mapping and school XML and by
 * parsing its command file, after which MODS_INSTALLED is dispatched. INSTALL_LANGUAGE_MODS reuses
 * the modList left by that pass to dispatch a parse signal for each language XML file. Failures
 * are caught per mod, so one broken mod does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Common;
using Common.Signal;
using Common.Query;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class ModsInstaller : SignalHandlerAcademiaComponent
	{
		/// <summary>
		/// Fallback English header, used when translation loading reports failure.
		/// </summary>
		private const string DEFAULT_LOCALIZATION_ERROR_LOG_ENTRY = "Errors in the localization terms has been found! " +
				"Please contact developers with the terms indicated below: ";
		private const string LOCALIZATION_SUGGESTED_FIXES =
				"\nPossible causes and suggested fixes:\n" +
				"- Make sure your formatting starts with {0}\n" +
				"- Don't use curly braces ({}) in place of parentheses\n" +
				"- Don't add spaces inside the format placeholders like { 0} or {0 }\n" +
				"- Don't use un-escaped special characters";

		#region Inspector Variables
		[SerializeField]
		private SubscribedModsManager modsManager;

		[SerializeField]
		private GameObject uiRoot;

		[SerializeField]
		private LogManager logManager;

		[SerializeField]
		private UnityEngine.UI.Button continueButton;

		/// <summary>
		/// Set after a full install pass, after which later INSTALL_MODS signals are ignored; it
		/// stays false when no mod is marked to load.
		/// </summary>
		[SerializeField]
		private bool installed = false;
		#endregion

		/// <summary>
		/// Holds the mods selected by the last INSTALL_MODS pass; InstallLanguageMods reads it, so
		/// it is empty until that pass has run.
		/// </summary>
		private readonly List<ModData> modList = new List<ModData>();
		private readonly StringBuilder stringBuilder = new StringBuilder();

		private readonly LocalizedFormattedText notDownloaded = new LocalizedFormattedText("ModNotDownloaded", 1);
		private readonly LocalizedFormattedText installingMod = new LocalizedFormattedText("InstallingMod", 1);
		private readonly LocalizedFormattedText installedSuccessfully = new LocalizedFormattedText("ModInstalledSuccessfully", 1);
		private readonly LocalizedFormattedText installFailed = new LocalizedFormattedText("ModInstallationFailed", 1);

		/// <summary>
		/// One handler parses the Commands.xml of every installed mod.
		/// </summary>
		private readonly ModCommandsHandler commandsHandler = new ModCommandsHandler();

		protected override void Awake()
		{
			base.Awake();
			modsManager.AssertNotNull(null);
			uiRoot.AssertNotNull(null);
			logManager.AssertNotNull(null);
			continueButton.AssertNotNull(null);

			uiRoot.Deactivate();

			AddSignalListener(GameSignals.INSTALL_MODS, InstallMods);
			AddSignalListener(GameSignals.INSTALL_LANGUAGE_MODS, InstallLanguageMods);
		}

		private void InstallMods(ISignalParameters parameters)
		{
			if (installed)
			{
				return;
			}

			modList.Clear();
			for (int i = 0; i < modsManager.Mods.Count; i++)
			{
				ModData mod = modsManager.Mods[i];
				if (mod.Load)
				{
					modList.Add(mod);
				}
			}

			// With nothing to load, MODS_INSTALLED is still dispatched so that listeners proceed,
			// but the UI stays hidden and installed stays false.
			if (modList.Count == 0)
			{
				Debug.Log("Mods installed");
				GameSignals.MODS_INSTALLED.Dispatch();
				return;
			}

			InstallMods();
		}

		private void InstallMods()
		{
			uiRoot.Activate();
			// The continue button stays disabled for the whole pass, which runs synchronously
			// inside this call.
			continueButton.interactable = false;
			// The list is sorted ascending and walked from the end, so mods install in descending
			// order: a sorted list A, B, C installs C, then B, then A.
			modList.Sort(ModData.AscendingOrder);
			for (int i = modList.Count - 1; i >= 0; i--)
			{
				Install(modList[i]);
				// Blank log line separating each mod's entries.
				logManager.Log("");
			}
			continueButton.interactable = true;
			installed = true;
			Debug.Log("Mods installed");
			GameSignals.MODS_INSTALLED.Dispatch();
		}

		private void InstallLanguageMods(ISignalParameters parameters)
		{
			// Uses modList in the order the last install pass sorted it and walks it from the end,
			// like the install loop.
			for (int i = modList.Count - 1; i >= 0; i--)
			{
				InstallLanguage(modList[i]);
			}
		}

		private void Install(ModData mod)
		{
			try
			{
				if (mod.WorkshopItem != null)
				{
					// Workshop mods that are missing or still downloading are skipped, while mods
					// without a workshop item are installed from their local folder; this return
					// also skips LogLocalizationErrors.
					if (!mod.WorkshopItem.IsInstalled || mod.WorkshopItem.IsDownloading)
					{
						logManager.Log(notDownloaded.ToString(mod.Name));
						return;
					}
				}

				logManager.Log(installingMod.ToString(mod.Name));

				InstallTileSpriteMapping(mod);
				InstallSchool(mod);
				InstallCommands(mod);

				logManager.Log(installedSuccessfully.ToString(mod.Name));
			}
			catch (Exception e)
			{
				// An exception from any step abandons the rest of this mod's steps but is only
				// logged, so the loop moves on to the next mod.
				logManager.LogError(e.ToString());
				logManager.LogError(installFailed.ToString(mod.Name));
			}

			// Reached after a success or a caught failure, so any terms the translation query
			// reports as erroneous are listed under that mod's entries.
			LogLocalizationErrors();
		}

		private void LogLocalizationErrors()
		{
			IReadOnlyList<string> termsWithErrors = GameQueries.GET_TERMS_WITH_ERRORS_FROM_TRANSLATION_FILE.Execute();
			if (termsWithErrors.Count <= 0)
			{
				return;
			}

			string defaultEntry;
			// The localized header is used only when translation loading succeeded; otherwise the
			// built-in English text is logged.
			if (GameQueries.IS_TRANSLATION_LOADING_SUCCESSFUL.Execute())
			{
				defaultEntry = LocalizationCenter.GetTranslation("LocalizationTermsError");
			}
			else
			{
				defaultEntry = DEFAULT_LOCALIZATION_ERROR_LOG_ENTRY;
			}

			logManager.LogError(defaultEntry);

			// The builder is shared across calls, so it is emptied first.
			stringBuilder.Clear();

			// Joins the terms with comma separators, so terms A and B give "A, B", followed by the
			// suggested fixes text.
			for (int i = 0; i < termsWithErrors.Count; i++)
			{
				if (i > 0)
				{
					stringBuilder.Append(", ");
				}
				stringBuilder.Append(termsWithErrors[i]);
			}

			stringBuilder.Append(LOCALIZATION_SUGGESTED_FIXES);

			logManager.LogError(stringBuilder.ToString());
		}

		private void InstallTileSpriteMapping(ModData mod)
		{
			string filePath = Path.Combine(mod.LocalFolder, "Data/TileSpriteMapping.xml");
			if (!File.Exists(filePath))
			{
				return;
			}

			logManager.Log(LocalizationCenter.GetTranslation("ReadingTileSpriteMapping"));
			Signal signal = GameSignals.PARSE_TILE_SPRITE_MAPPING;
			// Signals are shared objects, so parameters left from an earlier dispatch are cleared
			// before the new ones are added.
			signal.ClearParameters();
			signal.AddParameter("XmlPath", filePath);
			signal.AddParameter("BaseFolder", mod.LocalFolder);
			signal.Dispatch();
		}

		private static void InstallSchool(ModData mod)
		{
			string filePath = Path.Combine(mod.LocalFolder, "WorkshopItemInfo.xml");
			if (!File.Exists(filePath))
			{
				return;
			}

			Signal signal = GameSignals.INSTALL_SCHOOL;
			signal.ClearParameters();
			signal.AddParameter("XmlPath", filePath);
			signal.AddParameter("BaseFolder", mod.LocalFolder);
			signal.Dispatch();
		}

		private static void InstallLanguage(ModData mod)
		{
			// Runs without a surrounding catch and returns early on an empty folder path.
			if (string.IsNullOrEmpty(mod.LocalFolder))
			{
				return;
			}

			string directoryPath = Path.Combine(mod.LocalFolder, "Language");
			if (!Directory.Exists(directoryPath))
			{
				return;
			}

			string[] files = Directory.GetFiles(directoryPath);
			for (int i = 0; i < files.Length; i++)
			{
				// Lower-casing first makes the extension check case-insensitive, so .XML files are
				// parsed too.
				if (files[i].ToLower().EndsWith(".xml"))
				{
					Signal signal = CommonLocalizationSignals.PARSE_LANGUAGE_XML;
					signal.ClearParameters();
					signal.AddParameter("XmlPath", files[i]);
					signal.Dispatch();
				}
			}
		}

		private void InstallCommands(ModData mod)
		{
			string filePath = Path.Combine(mod.LocalFolder, "Commands.xml");
			if (File.Exists(filePath))
			{
				commandsHandler.Parse(filePath);
			}
		}

		/// <summary>
		/// Only hides the log UI and leaves the install state untouched.
		/// </summary>
		public void DoContinue()
		{
			uiRoot.Deactivate();
		}
	}
}
