/*
 * Connects the Workshop browse UI to the game's signal and query systems. Awake exposes the
 * serialized browser through the GetSteamWorkshopUIBrowse query and listens for OPEN_MODS_BROWSER,
 * and OnDestroy removes the resolver again. Each open clears the tag filters and reloads the item
 * list.
 */
using System.IO;
using Common;
using Common.Signal;
using Common.Query;
using LapinerTools.Steam;
using LapinerTools.Steam.UI;
using UnityEngine;

namespace Game
{
    public class ModsBrowserPanel : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private SteamWorkshopUIBrowse steamWorkshopBrowse;

        protected override void Awake()
        {
            base.Awake();
            steamWorkshopBrowse.AssertNotNull(null);

            QuerySystem.RegisterResolver("GetSteamWorkshopUIBrowse", QueryResultResolver);

            // Turns off debug logging on the shared Workshop singleton.
            SteamWorkshopMain.Instance.IsDebugLogEnabled = false;
            
            AddSignalListener(GameSignals.OPEN_MODS_BROWSER, OnOpen);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            QuerySystem.RemoveResolver("GetSteamWorkshopUIBrowse");
        }

		/// <summary>
		/// Ignores the request and always answers with the serialized browser.
		/// </summary>
		private System.Object QueryResultResolver(IQueryRequest request) {
			return steamWorkshopBrowse;
		}

        private void OnOpen(ISignalParameters parameters)
        {
            steamWorkshopBrowse.ClearTags();
            steamWorkshopBrowse.ReloadItems();
        }

        /// <summary>
        /// Walks the folder tree depth first, logging each subdirectory before descending into it,
        /// then logging the files of the current folder.
        /// </summary>
        private void PrintContents(string folder)
        {
            foreach (string directory in Directory.GetDirectories(folder))
            {
                Debug.Log("{0} - {1}".FormatWith(folder, directory));
                PrintContents(directory);
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                Debug.LogFormat("{0} - {1}", folder, file);
            }
        }
    }
}
