/*
 * Lists mods found as subfolders of a development folder the player enters, and keeps each mod's
 * settings in a ModData.json inside its folder. DoLoad scans the folder, and Process loads or
 * creates each mod's data and adds a pooled list row. Selecting a row raises a signal that sets
 * selectedModData and refreshes the details panel. Edits go into selectedModData through the
 * ModName, ModDescription and Tags setters and reach disk only on Save or Upload. Upload and
 * Subscribe are handed off as signals, and the display is refreshed when the uploaded signal
 * arrives.
 */
namespace Game {
    using System;
    using System.Collections.Generic;
    using Common;
    using Common.Signal;
    using Common.Xml;
    using LapinerTools.Steam.Data;
    using Steamworks;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using IO = System.IO;

    public class ModDevelopmentHandler : SignalHandlerAcademiaComponent {
        [SerializeField] private PrefabManager pool;
        [SerializeField] private InputField modsDevFolderField;
        [SerializeField] private RectTransform modListRoot;
        [SerializeField] private ToggleGroup toggleGroup;

        [SerializeField] private GameObject detailsRoot;
        [SerializeField] private RawImage previewImage;
        [SerializeField] private InputField nameField;
        [SerializeField] private InputField descriptionField;
        [SerializeField] private InputField tagsField;
        [SerializeField] private Button subscribeButton;
        [SerializeField] private Button uploadButton;
        [SerializeField] private Button updateButton;

        /// <summary>
        /// Maps each loaded mod's data to its row, so Clear can recycle every row and IsUsed can
        /// compare temporary ids across all loaded mods.
        /// </summary>
        private readonly Dictionary<ModDevelopmentData, ModDevelopmentEntryView> dataMap = new Dictionary<Game.ModDevelopmentData, Game.ModDevelopmentEntryView>();

        /// <summary>
        /// The mod shown in the details panel; it stays null until a row is selected, and the
        /// public actions either return early or assert when it is null.
        /// </summary>
        private ModDevelopmentData selectedModData;

        private const string MODS_DEV_FOLDER_KEY = "VelbeNix.Academia.ModsDevelopmentFolder";
        private const string DATA_JSON_FILE = "ModData.json";
        private const string PREVIEW_IMAGE_FILE = "PreviewImage.png";
        private const string WORKSHOP_ITEM_INFO_FILE = "WorkshopItemInfo.xml";

        private readonly LocalizedFormattedText modSettingsSaved = new LocalizedFormattedText("ModSettingsSaved", 1);
        private readonly LocalizedFormattedText subscriptionLocalModSuccessful = new LocalizedFormattedText("SubscriptionToLocalModSuccessful", 1);

        protected override void Awake() {
            base.Awake();

            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(modsDevFolderField);
            Assertion.AssertNotNull(modListRoot);
            Assertion.AssertNotNull(toggleGroup);

            Assertion.AssertNotNull(detailsRoot);
            Assertion.AssertNotNull(previewImage);
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(descriptionField);
            Assertion.AssertNotNull(tagsField);
            Assertion.AssertNotNull(subscribeButton);
            Assertion.AssertNotNull(uploadButton);
            Assertion.AssertNotNull(updateButton);

            // The details stay hidden until a mod is selected, because UpdateDetailsDisplay is
            // what activates them.
            detailsRoot.Deactivate();

            // Restores the last folder that DoLoad accepted.
            if (PlayerPrefs.HasKey(MODS_DEV_FOLDER_KEY)) {
                modsDevFolderField.text = PlayerPrefs.GetString(MODS_DEV_FOLDER_KEY);
            }

            AddSignalListener(GameSignals.SELECT_MOD_DEV_ENTRY, SelectModDevEntry);
            AddSignalListener(GameSignals.WORKSHOP_ITEM_UPLOADED, OnWorkshopItemUploaded);
        }

        public void DoLoad() {
            var path = modsDevFolderField.text;
            // An empty field does nothing; a path that does not exist only shows a modal message
            // and leaves the current list untouched.
            if (string.IsNullOrEmpty(path)) return;
            if (!IO.Directory.Exists(path)) {
                var signal = GameSignals.SHOW_MODAL_MESSAGE;
                signal.ClearParameters();
                signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("ModDevelopment"));
                signal.AddParameter("BodyText", LocalizationCenter.GetTranslation("SpecifiedPathDoesNotExist"));
                signal.Dispatch();
                return;
            }
            // The path is remembered only once it is known to exist. Existing rows are then
            // recycled, so loading again replaces the list instead of adding to it.
            PlayerPrefs.SetString(MODS_DEV_FOLDER_KEY, path);
            Clear();
            // Only immediate subfolders count as mods; files at the top level are ignored.
            var folders = IO.Directory.GetDirectories(path);
            for (var i = 0; i < folders.Length; i++) {
                Process(folders[i]);
            }
        }

        private void Clear() {
            foreach (var entry in dataMap) {
                entry.Value.Recycle();
            }
            dataMap.Clear();
        }

        /// <summary>
        /// Loads or creates the ModData.json for one folder, fixes the values that depend on where
        /// the folder lies, and then adds a row for it.
        /// </summary>
        private void Process(string modFullFolderPath) {
            var dataJsonFilePath = IO.Path.Combine(modFullFolderPath, DATA_JSON_FILE);
            ModDevelopmentData data = null;
            var resolvedFolderName = ResolveFolderName(modFullFolderPath);
            if (IO.File.Exists(dataJsonFilePath)) {
                data = JsonUtility.FromJson<ModDevelopmentData>(IO.File.ReadAllText(dataJsonFilePath));
                var hasChanged = false;
                // With an existing file, the folder name, full path and preview path are rewritten
                // when the folder has been moved or renamed. The file is written back only if at
                // least one value changed.
                if (data.FolderName != resolvedFolderName) {
                    data.FolderName = resolvedFolderName;
                    hasChanged = true;
                }
                if (data.FullFolderPath != modFullFolderPath) {
                    data.FullFolderPath = modFullFolderPath;
                    hasChanged = true;
                }

                var previewImageFilePath = IO.Path.Combine(modFullFolderPath, PREVIEW_IMAGE_FILE);
                if (data.PreviewImagePath != previewImageFilePath) {
                    data.PreviewImagePath = previewImageFilePath;
                    hasChanged = true;
                }
                // A zero id, or one already held by a mod loaded earlier in this scan (for example
                // two folders whose JSON holds the same id), is replaced by a freshly drawn one.
                if (data.TemporarySteamId == 0 || IsUsed(data.TemporarySteamId)) {
                    data.TemporarySteamId = GenerateNewTemporarySteamId();
                    hasChanged = true;
                }
                if (hasChanged) {
                    IO.File.WriteAllText(dataJsonFilePath, JsonUtility.ToJson(data, prettyPrint: true));
                }
            } else {
                // A folder with no JSON gets a new record whose name defaults to the folder name.
                // The file is written at once so the drawn id survives the next load.
                data = new ModDevelopmentData();
                data.FolderName = resolvedFolderName;
                data.Name = resolvedFolderName;
                data.FullFolderPath = modFullFolderPath;
                data.PreviewImagePath = IO.Path.Combine(modFullFolderPath, PREVIEW_IMAGE_FILE);
                data.TemporarySteamId = GenerateNewTemporarySteamId();
                IO.File.WriteAllText(dataJsonFilePath, JsonUtility.ToJson(data, prettyPrint: true));
            }

            // Add puts the data into dataMap, and IsUsed reads dataMap, so folders processed later
            // are checked against this mod's id.
            LoadPreviewImage(data);
            Add(data);
        }

        /// <summary>
        /// Draws a random id and draws again while the id, when not used by a loaded mod, matches a
        /// mod the player is subscribed to.
        /// </summary>
        private ulong GenerateNewTemporarySteamId() {
            var steamId = 0ul;
            var hasMod = false;
            do {
                // Random.Range with int bounds excludes the maximum, so the values run from 1 to
                // 2147483646 and are never 0, which the assertion checks.
                steamId = (ulong)UnityEngine.Random.Range(1, int.MaxValue);
                if (!IsUsed(steamId)) {
                    hasMod = HasSubscribedMod(steamId);
                }
            } while (hasMod);
            Assertion.Assert(steamId != 0);
            return steamId;
        }

        /// <summary>
        /// Asks the game's query whether a subscribed mod already uses this id.
        /// </summary>
        private static bool HasSubscribedMod(ulong steamId) {
            return GameQueries.HAS_SUBSCRIBED_MOD.Execute(new HasSubscribedMod(steamId));
        }

        private bool IsUsed(ulong steamId) {
            foreach (var entry in dataMap) {
                if (entry.Key.TemporarySteamId == steamId) return true;
            }
            return false;
        }

        /// <summary>
        /// Loads PreviewImage.png from the mod folder into a non-mipmapped ARGB32 texture. If the
        /// file is missing, the texture the mod already has is kept.
        /// </summary>
        private static void LoadPreviewImage(ModDevelopmentData modData) {
            var previewImageFilePath = IO.Path.Combine(modData.FullFolderPath, PREVIEW_IMAGE_FILE);
            if (IO.File.Exists(previewImageFilePath)) {
                var bytes = IO.File.ReadAllBytes(previewImageFilePath);
                Texture2D previewTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                previewTexture.LoadImage(bytes);
                // Clamp stops edge pixels from wrapping around when the image is sampled at its
                // borders.
                previewTexture.wrapMode = TextureWrapMode.Clamp;
                previewTexture.mipMapBias = 0;
                previewTexture.anisoLevel = 0;
                previewTexture.filterMode = FilterMode.Bilinear;
                modData.PreviewImageTexture = previewTexture;
            }
        }

        /// <summary>
        /// Rows are requested from the pool by prefab name and placed under the list root.
        /// </summary>
        private void Add(ModDevelopmentData data) {
            var viewObject = pool.Request("ModDevelopmentEntryView");
            viewObject.transform.SetParent(modListRoot);
            // SetParent keeps the world transform by default, which can change the local scale
            // under a scaled parent, so the scale is reset to one.
            viewObject.transform.localScale = Common.VectorUtils.ONE;

            var view = viewObject.GetComponent<ModDevelopmentEntryView>();
            view.Init(data, toggleGroup);

            dataMap[data] = view;
        }

        /// <summary>
        /// Trailing slashes are removed before the last separator is found, so "/mods/MyMod/" gives
        /// "MyMod". A path with no separator is returned whole.
        /// </summary>
        private static string ResolveFolderName(string fullPath) {
            fullPath = fullPath.TrimEnd('/', '\\');
            var index = fullPath.LastIndexOfAny(new[] { '/', '\\' });
            if (index < 0) return fullPath;
            return fullPath.Substring(index + 1);
        }

        private void SelectModDevEntry(ISignalParameters parameters) {
            var modData = parameters.GetParameter("ModDevData") as ModDevelopmentData;
            selectedModData = modData;
            UpdateDetailsDisplay();
        }

        /// <summary>
        /// Fills the details panel from selectedModData and enables the buttons that fit the mod's
        /// published state; with nothing selected it does nothing.
        /// </summary>
        private void UpdateDetailsDisplay() {
            if (selectedModData == null) return;
            previewImage.texture = selectedModData.PreviewImageTexture;
            nameField.text = selectedModData.Name;
            descriptionField.text = selectedModData.Description;
            tagsField.text = selectedModData.UnrolledTags;

            // The published id must be resolved before the buttons are chosen. A non-zero id means
            // the mod exists on the Workshop, so only Update is offered; otherwise only Upload is.
            ResolvePublishedFileId(selectedModData);
            if (selectedModData.PublishedFileId.m_PublishedFileId > 0) {
                uploadButton.interactable = false;
                updateButton.interactable = true;
            } else {
                uploadButton.interactable = true;
                updateButton.interactable = false;
            }

            // Subscribe is enabled only while no subscribed mod has this temporary id, so a mod
            // already subscribed locally cannot be subscribed twice.
            subscribeButton.interactable = !HasSubscribedMod(selectedModData.TemporarySteamId);

            detailsRoot.Activate();
        }

        /// <summary>
        /// Reads WorkshopItemInfo.xml from the mod folder only while the id is still zero. A
        /// missing file or element leaves the id at zero, and ulong.Parse throws if the element's
        /// text is not a number.
        /// </summary>
        private static void ResolvePublishedFileId(ModDevelopmentData modData) {
            if (modData.PublishedFileId.m_PublishedFileId > 0) return;
            var itemInfoFilePath = IO.Path.Combine(modData.FullFolderPath, WORKSHOP_ITEM_INFO_FILE);
            if (!IO.File.Exists(itemInfoFilePath)) return;
            var root = SimpleXmlReader.Read(IO.File.ReadAllText(itemInfoFilePath))
                .FindFirstNodeInChildren("PublishedFileId");
            if (root == null) return;
            var fileIdValue = ulong.Parse(root.InnerText);
            modData.PublishedFileId = new PublishedFileId_t(fileIdValue);
        }

        /// <summary>
        /// Refreshing re-evaluates the buttons and, while the id is still zero, reads
        /// WorkshopItemInfo.xml again.
        /// </summary>
        private void OnWorkshopItemUploaded(ISignalParameters parameters) {
            UpdateDetailsDisplay();
        }

        public string ModName {
            set {
                Assertion.AssertNotNull(selectedModData);
                selectedModData.Name = value;
            }
        }

        public string ModDescription {
            set {
                Assertion.AssertNotNull(selectedModData);
                selectedModData.Description = value;
            }
        }

        /// <summary>
        /// Empty input clears the tags to null. Otherwise the text is split on commas and each part
        /// is trimmed: "Map, Language " becomes ["Map", "Language"], and "a,,b" gives ["a", "",
        /// "b"].
        /// </summary>
        public string Tags {
            set {
                if (string.IsNullOrEmpty(value)) {
                    selectedModData.Tags = null;
                    return;
                }

                List<string> tags = RollTags(value);
                selectedModData.Tags = tags.Count > 0 ? tags : null;
            }
        }

        private static List<string> RollTags(string tags) {
            var splitTags = tags.Split(ModDevelopmentData.TAG_SEPARATOR);
            for (int i = 0; i < splitTags.Length; i++) {
                splitTags[i] = splitTags[i].Trim();
            }

            return new List<string>(splitTags);
        }

        /// <summary>
        /// Writes the selected mod's JSON and then shows a confirmation that names the mod.
        /// </summary>
        public void Save() {
            if (selectedModData == null) return;

            SaveJsonData();

            var signal = GameSignals.SHOW_MODAL_MESSAGE;
            signal.ClearParameters();
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("ModDevelopment"));
            modSettingsSaved.SetParameter(0, selectedModData.Name);
            signal.AddParameter("BodyText", modSettingsSaved.ToString());
            signal.Dispatch();
        }

        /// <summary>
        /// Overwrites the whole file with the current selectedModData, including edits made through
        /// the setters since the last save.
        /// </summary>
        private void SaveJsonData() {
            var dataJsonFilePath = IO.Path.Combine(selectedModData.FullFolderPath, DATA_JSON_FILE);
            IO.File.WriteAllText(dataJsonFilePath, JsonUtility.ToJson(selectedModData, true));
        }

        /// <summary>
        /// Rereads the preview image from disk and shows it, so an image file replaced after
        /// loading is picked up without a full DoLoad.
        /// </summary>
        public void Reload() {
            if (selectedModData == null) return;
            LoadPreviewImage(selectedModData);
            previewImage.texture = selectedModData.PreviewImageTexture;
        }

        /// <summary>
        /// Saves first so the JSON on disk matches what is uploaded. A known published id updates
        /// that Workshop item; otherwise a new item is created. The request goes out as the
        /// UPLOAD_WORKSHOP_ITEM signal, and this handler refreshes when WORKSHOP_ITEM_UPLOADED
        /// arrives.
        /// </summary>
        public void Upload() {
            Assertion.AssertNotNull(selectedModData);

            SaveJsonData();

            WorkshopItemUpdate update = null;
            if (selectedModData.PublishedFileId.m_PublishedFileId > 0) {
                update = new WorkshopItemUpdate(selectedModData.PublishedFileId);
            } else {
                update = new WorkshopItemUpdate();
            }
            update.Name = selectedModData.Name;
            update.Description = selectedModData.Description;
            update.ContentPath = selectedModData.FullFolderPath;
            // Null when no tags were entered.
            update.Tags = selectedModData.Tags;
            update.IconPath = IO.Path.Combine(selectedModData.FullFolderPath, PREVIEW_IMAGE_FILE);
            update.ChangeNote = "";

            var signal = GameSignals.UPLOAD_WORKSHOP_ITEM;
            signal.ClearParameters();
            signal.AddParameter("WorkshopItemUpdate", update);
            signal.Dispatch();
        }

        /// <summary>
        /// Dispatches the subscription request for the selected mod and shows the success message
        /// right after dispatch. It then refreshes the details so the Subscribe button reflects the
        /// new state.
        /// </summary>
        public void Subscribe() {
            Assertion.AssertNotNull(selectedModData);

            var signal = GameSignals.SUBSCRIBE_MOD_IN_DEVELOPMENT;
            signal.ClearParameters();
            signal.AddParameter("ModDevData", selectedModData);
            signal.Dispatch();

            var modalSignal = GameSignals.SHOW_MODAL_MESSAGE;
            modalSignal.ClearParameters();
            modalSignal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("ModDevelopment"));
            subscriptionLocalModSuccessful.SetParameter(0, selectedModData.Name);
            modalSignal.AddParameter("BodyText", subscriptionLocalModSuccessful.ToString());
            modalSignal.Dispatch();

            UpdateDetailsDisplay();
        }
    }
}
