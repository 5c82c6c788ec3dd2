/*
 * Drives the subscribed-mods screen: whenever the manager announces a change it rebuilds one
 * pooled entry per mod, passing language mods to a separate handler, and on an order change it
 * re-sorts the existing entries. A selection signal fills a details area with the mod's name,
 * author, description and preview image. Buttons call DoInstall, Unsubscribe and UpdateMod, which
 * save the list or dispatch signals the manager handles. DoInstall asks for confirmation and then
 * relaunches the game executable found beside the data folder before ending the current process.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.UI;
using Common.Signal;

namespace Game
{
    public class SubscribedModsPanelHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private SubscribedModsManager modsManager;
        [SerializeField]
        private SubscribedLanguagesPanelHandler languageItemsHandler;
        [SerializeField]
        private PrefabManager pool;
        [SerializeField]
        private ToggleGroup toggleGroup;
        [SerializeField]
        private RectTransform entriesRoot;
        [SerializeField]
        private GameObject modDetailsRoot;
        [SerializeField]
        private RawImage modImage;
        [SerializeField]
        private Text modName;
        [SerializeField]
        private Text modAuthor;
        [SerializeField]
        private Text modDescription;
        [SerializeField]
        private Text downloadingLabel;
        [SerializeField]
        private Button updateButton;
        [SerializeField]
        private int maxImageWidth;
        [SerializeField]
        private int maxImageHeight;

        /// <summary>
        /// Holds only non-language entries; language mods are kept by languageItemsHandler.
        /// </summary>
        private readonly List<ModEntry> entries = new List<ModEntry>();
        /// <summary>
        /// The shown mod's PreviewImageChanged stays hooked to SetModImage until another mod is
        /// selected.
        /// </summary>
        private ModData selectedMod;
        private RectTransform modImageRect;

        /// <summary>
        /// Endings compared against lower-cased file and folder paths when looking for an
        /// application to relaunch.
        /// </summary>
        private static readonly string[] APP_ENDINGS = { ".exe", ".x86", ".x86_64", ".app" };

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(modsManager, null);
            Assertion.AssertNotNull(languageItemsHandler, null);
            Assertion.AssertNotNull(pool, null);
            Assertion.AssertNotNull(toggleGroup, null);
            Assertion.AssertNotNull(entriesRoot, null);
            Assertion.AssertNotNull(modDetailsRoot, null);
            Assertion.AssertNotNull(modImage, null);
            Assertion.AssertNotNull(modName, null);
            Assertion.AssertNotNull(modAuthor, null);
            Assertion.AssertNotNull(modDescription, null);
            Assertion.AssertNotNull(downloadingLabel, null);
            Assertion.AssertNotNull(updateButton, null);
            // Details stay hidden until a mod is selected.
            modDetailsRoot.Deactivate();
            modImageRect = modImage.GetComponent<RectTransform>();
            AddSignalListener(GameSignals.SUBSCRIBED_MODS_CHANGED, OnSubscribedModsChanged);
            AddSignalListener(GameSignals.SUBSCRIBED_MODS_ORDER_CHANGED, OnSubscribedModsOrderChanged);
            AddSignalListener(GameSignals.SELECT_SUBSCRIBED_MOD, SelectSubscribedMod);
        }

        /// <summary>
        /// Rebuilds from scratch in manager order: every entry is recycled, then each mod goes to
        /// the language handler or gets a new entry.
        /// </summary>
        private void OnSubscribedModsChanged(ISignalParameters parameters)
        {
            Clear();
            languageItemsHandler.Clear();

            for (int i = 0; i < modsManager.Mods.Count; i++)
            {
                ModData modData = modsManager.Mods[i];
                if (modData.IsLanguage)
                {
                    languageItemsHandler.AddItem(modData);
                    continue;
                }

                AddItem(modData);
            }
        }

        private void AddItem(ModData data)
        {
            GameObject itemGo = pool.Request("ModEntry");
            // Scale is set to one after reparenting, so each entry shows at unit scale under the
            // list root whatever its previous parent was.
            itemGo.transform.SetParent(entriesRoot);
            itemGo.transform.localScale = VectorUtils.ONE;

            ModEntry modEntry = itemGo.GetComponent<ModEntry>();
            Assertion.AssertNotNull(modEntry, null);
            modEntry.Init(data, toggleGroup, null);
            entries.Add(modEntry);
        }

        private void Clear()
        {
            // Entries go back to the pool before the list is emptied.
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i].Recycle();
            }
            entries.Clear();
        }

        /// <summary>
        /// Sorts by each entry's Order and moves each transform to the end in turn, so sibling
        /// order matches without rebuilding.
        /// </summary>
        private void OnSubscribedModsOrderChanged(ISignalParameters parameters)
        {
            entries.Sort(AscendingOrder);
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i].SelfTransform.SetAsLastSibling();
            }
        }

        private static int AscendingOrder(ModEntry a, ModEntry b)
        {
            // Orders run from 1 to the mod count, so their difference gives the sign the sort
            // needs without overflow.
            return a.Order - b.Order;
        }

        private void SelectSubscribedMod(ISignalParameters parameters)
        {
            modDetailsRoot.Activate();
            // Unhooks the previous mod so its image updates no longer change this view.
            if (selectedMod != null)
            {
                selectedMod.PreviewImageChanged -= SetModImage;
            }

            selectedMod = parameters.GetParameter("ModData") as ModData;
            modName.text = selectedMod.Name;
            modAuthor.text = selectedMod.Author;
            // Workshop mods show the workshop item's description; local ones show their stored
            // description.
            if (selectedMod.WorkshopItem == null)
            {
                modDescription.text = selectedMod.Description;
            }
            else
            {
                modDescription.text = selectedMod.WorkshopItem.Description;
            }
            if (selectedMod.PreviewImageTexture != null)
            {
                SetModImage(selectedMod.PreviewImageTexture);
            }
            else
            {
                // Without a cached texture the image is hidden, the downloading label shown and a
                // download started; SetModImage swaps them back when PreviewImageChanged fires.
                modImage.gameObject.Deactivate();
                downloadingLabel.gameObject.Activate();
                StartCoroutine(selectedMod.DownloadPreviewImage());
            }
            // Hooked in both branches, so a texture arriving later still updates the view.
            selectedMod.PreviewImageChanged += SetModImage;
            bool isSteamMod = selectedMod.WorkshopItem != null;
            // The update button only shows for workshop mods, matching the manager's UpdateMod,
            // which ignores other mods.
            updateButton.gameObject.SetActive(isSteamMod);
        }

        /// <summary>
        /// Fits the texture to maxImageHeight, scaling width by aspect ratio and clamping it to
        /// maxImageWidth: 1600x900 with height 200 gives width 355, or 300 if maxImageWidth is 300.
        /// A null texture brings the downloading label back.
        /// </summary>
        private void SetModImage(Texture2D previewImage)
        {
            if (previewImage == null)
            {
                downloadingLabel.gameObject.Activate();
                modImage.gameObject.Deactivate();
                return;
            }
            float aspectRatio = (float)previewImage.width / previewImage.height;
            int adjustedWidth = (int)(maxImageHeight * aspectRatio);
            adjustedWidth = Mathf.Clamp(adjustedWidth, 0, maxImageWidth);

            // Set image size
            modImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, adjustedWidth);
            modImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, maxImageHeight);

            // Forces a layout pass so the new size is in place before the texture is shown.
            Canvas.ForceUpdateCanvases();
            modImage.texture = previewImage;
            modImage.gameObject.Activate();
            downloadingLabel.gameObject.Deactivate();
        }

        /// <summary>
        /// Saves the list right away; confirming the modal runs Restart.
        /// </summary>
        public void DoInstall()
        {
            modsManager.Write();
            Signal signal = GameSignals.OPEN_CONFIRMATION_MODAL;
            signal.ClearParameters();
            signal.AddParameter("Action", new System.Action(Restart));
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("ModInstallation"));
            signal.AddParameter("BodyText", LocalizationCenter.GetTranslation("ModRequiresRestart"));
            signal.Dispatch();
        }

        private void Restart()
        {
            // The finally block kills the process even when no application is found or the search
            // throws, except in the editor.
            try
            {
                // Find exe
                SimpleList<string> appList = new SimpleList<string>();
                // Searches the folder above the data folder, both files and directories, since a
                // .app bundle is a directory.
                string directoryPath = UnityEngine.Application.dataPath + "/..";
                string[] files = System.IO.Directory.GetFiles(directoryPath);
                foreach (string file in files)
                {
                    for (int i = 0; i < APP_ENDINGS.Length; i++)
                    {
                        string appEnd = APP_ENDINGS[i];
                        if (file.ToLower().EndsWith(appEnd))
                        {
                            appList.Add(file);
                        }
                    }
                }

                string[] directories = System.IO.Directory.GetDirectories(directoryPath);
                foreach (string subDirectory in directories)
                {
                    for (int i = 0; i < APP_ENDINGS.Length; i++)
                    {
                        string appEnd = APP_ENDINGS[i];
                        if (subDirectory.ToLower().EndsWith(appEnd))
                        {
                            appList.Add(subDirectory);
                        }
                    }
                }

                // Prefer 64-bit application
                for (int i = 0; i < appList.Count; i++)
                {
                    string appPath = appList[i];
                    if (appPath.ToLower().Contains("academia64."))
                    {
                        System.Diagnostics.Process.Start(System.IO.Path.Combine(directoryPath, appPath));
                        return;
                    }
                }

                // The second pattern is tried only after no path in the whole list matched the
                // first, so list order does not decide between them.
                for (int i = 0; i < appList.Count; i++)
                {
                    string appPath = appList[i];
                    if (appPath.ToLower().Contains("academia."))
                    {
                        System.Diagnostics.Process.Start(System.IO.Path.Combine(directoryPath, appPath));
                        return;
                    }
                }
            }
            finally
            {
                if (!UnityEngine.Application.isEditor)
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
        }

        public void Unsubscribe()
        {
            // Needs a selection; the manager removes the mod on this signal and the details are
            // hidden.
            Assertion.AssertNotNull(selectedMod, null);
            Signal signal = GameSignals.UNSUBSCRIBE_MOD;
            signal.ClearParameters();
            signal.AddParameter("ModData", selectedMod);
            signal.Dispatch();
            modDetailsRoot.Deactivate();
        }

        public void UpdateMod()
        {
            // Needs a selection; the manager re-subscribes the workshop item and reselects the mod
            // once that completes.
            Assertion.AssertNotNull(selectedMod, null);
            Signal signal = GameSignals.UPDATE_MOD;
            signal.ClearParameters();
            signal.AddParameter("ModData", selectedMod);
            signal.Dispatch();
        }
    }
}
