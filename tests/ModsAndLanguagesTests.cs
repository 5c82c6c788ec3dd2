/*
 * Drives the game's mod, language and achievement features through the world set up by its base
 * class and checks what they show, save and signal. Workshop items are written as folders under
 * LocalSteam.folder, and mods in development as folders under persistentDataPath/ModsDev. Panels
 * are then driven by signals, by host lines or by setting their widgets directly. Results are read
 * from the panels' private fields by name through Get and Find, from the console Output, and from
 * files and PlayerPrefs. Signals that a step should raise are recorded with Record before the step
 * runs, so each count covers only that step.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Common.Signal;
using RTC.Core;
using Steamworks;
using LapinerTools.Steam;
using LapinerTools.Steam.Data;
using LapinerTools.Steam.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Mods from the workshop and in development, language selection and language mods,
    /// and the Steam achievements.
    /// </summary>
    public class ModsAndLanguagesTests : World
    {
        /// <summary>
        /// Ids of the three workshop items. They reappear in expected strings, such as the listed
        /// "Workshop item 3000000002" and the saved SteamId, so a change here must be matched
        /// there.
        /// </summary>
        private const ulong FURNITURE_ID = 3000000001;
        private const ulong KLINGON_ID = 3000000002;
        private const ulong CAMPUS_ID = 3000000003;

        /// <summary>An item of this machine's workshop: a folder with its WorkshopItemInfo.xml and files.</summary>
        private static void AddWorkshopItem(ulong id, string name, string tag, params (string path, byte[] bytes)[] files)
        {
            // The folder is named by the decimal id, the same path that
            // UpdatedWorkshopModIsDownloadedAgainAndSelected rewrites a file in to make an update.
            string folder = Path.Combine(LocalSteam.folder, "Workshop", id.ToString());
            Directory.CreateDirectory(folder);
            // The info is built by interpolation without escaping, so name and tag must hold no
            // XML markup. The description is always "All about " plus the name, as the panel check
            // expects. The icon is always Preview.png, whether or not that file is written.
            File.WriteAllText(Path.Combine(folder, "WorkshopItemInfo.xml"),
                $"<WorkshopItemInfo><PublishedFileId>{id}</PublishedFileId><Name>{name}</Name><Description>All about {name}</Description>" +
                $"<IconFileName>Preview.png</IconFileName><Tags><string>{tag}</string></Tags></WorkshopItemInfo>");
            foreach (var (path, bytes) in files)
            {
                // Paths such as "Language/….xml" or "Data/Objects.xml" need their subfolder first;
                // creating an existing folder does nothing.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, path)));
                File.WriteAllBytes(Path.Combine(folder, path), bytes);
            }
        }

        /// <summary>
        /// UTF-8 bytes of the text, for files passed to AddWorkshopItem.
        /// </summary>
        private static byte[] Bytes(string text) => System.Text.Encoding.UTF8.GetBytes(text);

        /// <summary>The header of a PNG image of that size, which is all that is read of it.</summary>
        private static byte[] Png(int width, int height)
        {
            // The 33 bytes hold the fixed table in bytes 0 to 15, width at 16 and height at 20,
            // and zeros after that.
            var bytes = new byte[33];
            new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(bytes, 0);
            // Both sizes are written big-endian: Png(1600, 900) puts 00 00 06 40 at offset 16 and
            // 00 00 03 84 at offset 20, which is where the 1600 in the panel's texture width comes
            // from.
            BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(16), width);
            BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(20), height);
            return bytes;
        }

        /// <summary>A mod folder in development, subscribed to locally as its panel does.</summary>
        private static string SubscribeLocalMod(string name, ulong temporaryId, params (string path, string text)[] files)
        {
            // The same ModsDev root that the mod development checks type into the handler's folder
            // field.
            string folder = Path.Combine(Application.persistentDataPath, "ModsDev", name);
            Directory.CreateDirectory(folder);
            foreach (var (path, text) in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, path)));
                File.WriteAllText(Path.Combine(folder, path), text);
            }
            // The parameters are cleared before this mod's data is added, so the dispatch carries
            // only this call's ModDevData.
            Signal signal = GameSignals.SUBSCRIBE_MOD_IN_DEVELOPMENT;
            signal.ClearParameters();
            // Callers give each local mod its own temporary id (11, 12) so that two subscriptions
            // can be told apart.
            signal.AddParameter("ModDevData", new ModDevelopmentData { Name = name, FullFolderPath = folder, TemporarySteamId = temporaryId });
            signal.Dispatch();
            return folder;
        }

        /// <summary>
        /// The subscribed-mods panel's rows, read afresh at each call so they reflect reordering,
        /// unsubscribing and refreshes.
        /// </summary>
        private static List<ModEntry> ModEntries() => Get<List<ModEntry>>(Find<SubscribedModsPanelHandler>(), "entries");

        /// <summary>
        /// Language mods sit in their own list under the panel's languageItemsHandler, so a
        /// subscribed language item shows here while ModEntries stays empty.
        /// </summary>
        private static SimpleList<ModEntry> LanguageEntries() => Get<SimpleList<ModEntry>>(Get<object>(Find<SubscribedModsPanelHandler>(), "languageItemsHandler"), "entries");

        /// <summary>
        /// The items listed by the browser panel of type T, taken from its SteamWorkshopUIBrowse.
        /// </summary>
        private static List<WorkshopItem> Listed<T>() where T : Component => Get<List<WorkshopItem>>(Find<T>().GetComponent<SteamWorkshopUIBrowse>(), "items");

        private static List<(string header, string body)> RecordModals()
        {
            var modals = new List<(string, string)>();
            // Each modal message adds its header and body in the order shown; the listener stays
            // on the signal for the rest of the world's life.
            GameSignals.SHOW_MODAL_MESSAGE.AddListener(p => modals.Add(((string)p.GetParameter("HeaderText"), (string)p.GetParameter("BodyText"))));
            return modals;
        }

        [Fact]
        public void AppliedLanguageLoadsItsTermsOverEnglishAndIsRemembered()
        {
            // One frame lets the scene's start-up run before the language panel is used.
            Engine.Frame();
            var closed = Record(GameSignals.CLOSE_LANGUAGE_SELECTION);
            var languages = Find<LanguageSelectionHandler>();
            // Before a language is applied, a term translates to its own id.
            Assert.Equal("Day", LocalizationCenter.GetTranslation("Day"));

            // The dropdown index is the language's position in Language.ALL, so the options are
            // expected in that order.
            Get<Dropdown>(languages, "dropdown").value = Array.IndexOf(Language.ALL, Language.GERMAN);
            languages.Apply();

            Assert.Equal("Tag", LocalizationCenter.GetTranslation("Day"));
            // A term the applied language lacks keeps its English text.
            Assert.Equal("Principal's Office", LocalizationCenter.GetTranslation("PrincipalOfficeTooltip"));
            // The applied dropdown index is remembered in PlayerPrefs; 2 is the index the German
            // choice gives here.
            Assert.Equal(2, PlayerPrefs.GetInt("Academia.LanguageSelection.SelectedValue"));
            Assert.Single(closed);
            Assert.True(GameQueries.IS_TRANSLATION_LOADING_SUCCESSFUL.Execute());
        }

        [Fact]
        public void LanguageWhoseFileCannotLoadIsReportedInAModal()
        {
            var modals = RecordModals();
            var closed = Record(GameSignals.CLOSE_LANGUAGE_SELECTION);
            var languages = Find<LanguageSelectionHandler>();

            Get<Dropdown>(languages, "dropdown").value = Array.IndexOf(Language.ALL, Language.FRENCH);
            languages.Apply();

            // A language whose file fails to load raises exactly one modal with the language's own
            // name in the body.
            Assert.Equal(new[] { ("Language", "Français could not be loaded.") }, modals);
            Assert.Equal("Français could not be loaded.", Get<Text>(Find<MessageModalHandler>(), "bodyText").text);
            // A failed load does not close the selection panel, and English stays in place.
            Assert.Empty(closed);
            Assert.False(GameQueries.IS_TRANSLATION_LOADING_SUCCESSFUL.Execute());
            Assert.Equal("Day", LocalizationCenter.GetTranslation("Day"));
        }

        [Fact]
        public void SteamAchievementIsUnlockedAndTheConsoleLocksItAgain()
        {
            // A count of 1 for this achievement is enough to unlock it on Steam.
            GameSignals.STEAM_ACHIEVEMENT_SIGNAL.Dispatch(new AchievementConsoleParameter("Graduate", 1));
            Assert.True(GameQueries.IS_ACHIEVEMENT_UNLOCKED_ON_STEAM.Execute("Graduate"));

            // The console takes the achievement name in quotes.
            RTConsole.Instance.Execute("LockAchievement \"Graduate\"");

            Assert.False(GameQueries.IS_ACHIEVEMENT_UNLOCKED_ON_STEAM.Execute("Graduate"));
        }

        [Fact]
        public void SteamAchievementsHandlerRemovesItselfWhenSteamIsNotRunning()
        {
            // A null Steam folder stands for Steam not running.
            LocalSteam.folder = null;
            var go = Host.Scene.Create("OfflineAchievements");
            // The new handler's achievementsHandler field is set to the scene's
            // AchievementsHandler before the object is activated and started by the next frame.
            Host.Scene.Add<SteamAchievementsHandler>(go, "achievementsHandler", Find<AchievementsHandler>());
            go.SetActive(true);
            Engine.Frame();

            // Unity's equality makes a destroyed object compare equal to null, so this shows the
            // handler's object removed itself.
            Assert.True(go == null);
            Assert.False(GameQueries.IS_ACHIEVEMENT_UNLOCKED_ON_STEAM.Execute("Graduate"));
            Assert.Contains("\"Graduate\" NOT FOUND! Connection to Steam may have failed.", Output);
        }

        [Fact]
        public void LanguageModIsBrowsedSubscribedDownloadedAndInstalled()
        {
            // The furniture item is tagged Objects, so the language browser must leave it out and
            // list only the Language-tagged item.
            AddWorkshopItem(FURNITURE_ID, "Furniture", "Objects");
            AddWorkshopItem(KLINGON_ID, "Klingon", "Language", ("Preview.png", Png(1600, 900)),
                ("Language/Klingon.xml", Bytes("<Language><Term id=\"Day\">jaj</Term></Language>")));
            Engine.Frame();

            GameSignals.OPEN_LANGUAGE_MODS_BROWSER.Dispatch();
            WorkshopItem klingon = Assert.Single(Listed<LanguageModsBrowserPanel>());
            Assert.Contains("Workshop item 3000000002: Klingon [Language]", Output);
            // Subscribing starts the download; no callback is needed here.
            SteamWorkshopMain.Instance.Subscribe(klingon, null);

            // The language item goes only to the language list, and its load toggle stays hidden
            // until the download ends.
            Assert.Empty(ModEntries());
            Assert.False(Get<Toggle>(LanguageEntries()[0], "loadToggle").gameObject.activeSelf);
            // A fifth of a second is enough for the local download to finish and the load toggle
            // to show.
            Engine.RunFor(0.2f);
            ModEntry entry = LanguageEntries()[0];
            Assert.True(Get<Toggle>(entry, "loadToggle").gameObject.activeSelf);
            // The refresh rebuilds the rows, so the entry is fetched again before use.
            Find<SubscribedModsManager>().RefreshWithPopup();
            entry = LanguageEntries()[0];
            // The download copied the item's files, subfolders included, into the mod's local
            // folder.
            Assert.True(File.Exists(Path.Combine(entry.ModData.LocalFolder, "Language", "Klingon.xml")));

            // Selecting the row fills the details panel on the next frame: description, preview
            // image and a hidden downloading label.
            Get<Toggle>(entry, "selectorToggle").isOn = true;
            Engine.Frame();
            var panel = Find<SubscribedModsPanelHandler>();
            Assert.Equal("All about Klingon", Get<Text>(panel, "modDescription").text);
            Assert.Equal(1600, Get<RawImage>(panel, "modImage").texture.width);
            Assert.False(Get<Text>(panel, "downloadingLabel").gameObject.activeSelf);

            // The item must be marked for loading before install, or its terms would not be read.
            Get<Toggle>(entry, "loadToggle").isOn = true;
            GameSignals.INSTALL_MODS.Dispatch();
            GameSignals.FIX_FONT_STYLES.Dispatch();
            // Five seconds give the installer time to load the language file.
            Engine.RunFor(5f);

            Assert.Equal("jaj", LocalizationCenter.GetTranslation("Day"));
            // The subscribed-mods file keeps the item's id and its load mark for the next start.
            string saved = File.ReadAllText(GameQueries.GET_SUBSCRIBED_MODS_PATH.Execute());
            Assert.Contains("SteamId=\"3000000002\"", saved);
            Assert.Contains("Load=\"True\"", saved);
        }

        [Fact]
        public void UpdatedWorkshopModIsDownloadedAgainAndSelected()
        {
            AddWorkshopItem(FURNITURE_ID, "Furniture", "Objects", ("Data/Objects.xml", Bytes("<Objects />")));
            Engine.Frame();
            GameSignals.OPEN_MODS_BROWSER.Dispatch();
            SteamWorkshopMain.Instance.Subscribe(Assert.Single(Listed<ModsBrowserPanel>()), null);
            Engine.RunFor(0.2f);
            Find<SubscribedModsManager>().RefreshWithPopup();
            ModData furniture = Assert.Single(ModEntries()).ModData;
            // Changing the workshop copy after install makes the local copy out of date, which the
            // update should fix.
            File.WriteAllText(Path.Combine(LocalSteam.folder, "Workshop", FURNITURE_ID.ToString(), "Data", "Objects.xml"), "<Objects><Desk /></Objects>");
            // Recorded only now, so the count below covers the selection and what the update
            // triggers.
            var selected = Record(GameSignals.SELECT_SUBSCRIBED_MOD);
            var panel = Find<SubscribedModsPanelHandler>();
            Get<Toggle>(ModEntries()[0], "selectorToggle").isOn = true;
            // Workshop mods offer an update button; local mods hide it (see
            // SubscribedModsMoveUpAndAreUnsubscribed).
            Assert.True(Get<Button>(panel, "updateButton").gameObject.activeSelf);

            // Invoking onClick directly presses the button without the interactable check a
            // pointer click makes.
            Get<Button>(panel, "updateButton").onClick.Invoke();
            Assert.Contains("Downloading: Furniture", Output);
            Engine.RunFor(0.5f);

            // Two selections: one from the toggle and one more after the update's download ends.
            Assert.Equal(2, selected.Count);
            Assert.False(furniture.WorkshopItem.IsDownloading);
            // The local copy now holds the changed workshop file.
            Assert.Equal("<Objects><Desk /></Objects>", File.ReadAllText(Path.Combine(furniture.LocalFolder, "Data", "Objects.xml")));
        }

        [Fact]
        public void SchoolsBrowserListsOnlySchoolsUnderItsHeader()
        {
            AddWorkshopItem(FURNITURE_ID, "Furniture", "Objects");
            // Tagged "school" in lower case, yet the schools browser lists it.
            AddWorkshopItem(CAMPUS_ID, "Campus", "school");

            GameSignals.OPEN_SCHOOLS_BROWSER.Dispatch();

            // The schools browser lists only the school item and shows its own header text.
            Assert.Equal(new[] { "Campus" }, Listed<CustomTagModsBrowserPanel>().Select(item => item.Name));
            Assert.Equal("Workshop Schools", Get<Text>(Find<CustomTagModsBrowserPanel>(), "headerText").text);
            GameSignals.OPEN_MODS_BROWSER.Dispatch();
            // The general mods browser lists every item, the school included.
            Assert.Equal(new[] { "Furniture", "Campus" }, Listed<ModsBrowserPanel>().Select(item => item.Name));
        }

        [Fact]
        public void LocalizationPromptShowsUntilThePlayerTurnsItOff()
        {
            var panel = Find<LanguageModsBrowserPanel>();
            var prompt = Get<GameObject>(panel, "localizationPromptPanel");

            GameSignals.OPEN_LANGUAGE_MODS_BROWSER.Dispatch();
            Assert.True(prompt.activeSelf);
            // Closing the prompt hides it only until the browser is opened again.
            GameSignals.CLOSE_LOCALIZATION_PROMPT.Dispatch();
            Assert.False(prompt.activeSelf);
            // Turning the key off keeps the prompt hidden at every later opening.
            panel.SetShowLocalizationKey(false);
            GameSignals.OPEN_LANGUAGE_MODS_BROWSER.Dispatch();
            Assert.False(prompt.activeSelf);
        }

        [Fact]
        public void LoadedModsInstallInDescendingOrderAndAFailingModSkipsOnlyItself()
        {
            var selectors = Record(GameSignals.ENABLE_BUILD_SELECTORS);
            var dispatched = Record(GameSignals.PARSE_TILE_SPRITE_MAPPING, GameSignals.MODS_INSTALLED);
            // The Other element between the two Item elements must not count, so the enabled ids
            // come out as Desk then Bench.
            SubscribeLocalMod("Desks", 11,
                ("Commands.xml", "<Commands><EnableModObjects><Item id=\"Desk\" /><Other /><Item id=\"Bench\" /></EnableModObjects></Commands>"),
                ("Data/TileSpriteMapping.xml", "<TileSpriteMapping />"));
            // A command the installer does not know, which makes this mod fail.
            SubscribeLocalMod("Dragons", 12, ("Commands.xml", "<Commands><SpawnDragons /></Commands>"));
            foreach (ModEntry entry in ModEntries())
            {
                Get<Toggle>(entry, "loadToggle").isOn = true;
            }

            // A second dispatch right after the first must not install again; one build-selector
            // signal is expected.
            GameSignals.INSTALL_MODS.Dispatch();
            GameSignals.INSTALL_MODS.Dispatch();

            string log = Get<Text>(Get<LogManager>(Find<ModsInstaller>(), "logManager"), "logText").text;
            // The mod subscribed last is installed first, and its failure is logged in red with
            // the exception's message.
            Assert.Matches("^Installing Dragons \\(Local\\)\\.\\.\\.\n<color=red>System.Exception: Can't identify mod command 'SpawnDragons'\\.[^\n]*\n", log);
            // After the failed mod the installer goes on to the next; only the failing mod is
            // skipped.
            Assert.EndsWith("<color=red>Dragons (Local) could not be installed.</color>\n\nInstalling Desks (Local)...\nReading the tile sprite mapping...\nDesks (Local) was installed.\n\n", log);
            var ids = Get<SimpleList<string>>(Assert.Single(selectors), "list");
            Assert.Equal(new[] { "Desk", "Bench" }, new[] { ids[0], ids[1] });
            // The tile sprite mapping is parsed from the mod's Data file before the closing
            // ModsInstalled signal.
            Assert.Equal(new[] { "ParseTileSpriteMapping", "ModsInstalled" }, dispatched);
            Assert.True(Get<GameObject>(Find<ModsInstaller>(), "uiRoot").activeSelf);
        }

        [Fact]
        public void InstallerListsTheTermsWithBrokenFormatsOfTheLoadedLanguage()
        {
            Engine.Frame();
            string language = Path.Combine(Application.persistentDataPath, "Broken.xml");
            // One well-formed term and two broken placeholders: one with a space inside the braces
            // and one left open.
            File.WriteAllText(language, "<Language><Term id=\"Fine\">{0} students</Term><Term id=\"Spaced\">{ 0} students</Term><Term id=\"Open\">Costs {0</Term></Language>");
            // The language is parsed directly through its signal, without the selection panel.
            Signal parse = CommonLocalizationSignals.PARSE_LANGUAGE_XML;
            parse.ClearParameters();
            parse.AddParameter("XmlPath", language);
            parse.Dispatch();
            // A mod marked for loading gives the installer a run, and that run checks the loaded
            // terms.
            SubscribeLocalMod("Desks", 11);
            Get<Toggle>(ModEntries()[0], "loadToggle").isOn = true;

            GameSignals.INSTALL_MODS.Dispatch();

            string log = Get<Text>(Get<LogManager>(Find<ModsInstaller>(), "logManager"), "logText").text;
            // The broken terms are named by id, comma-separated, in file order.
            Assert.Contains("<color=red>Errors were found in the localization terms. Please tell the developers about the terms below:</color>\n" +
                "<color=red>Spaced, Open\nPossible causes and suggested fixes:", log);
        }

        [Fact]
        public void SubscribedModsMoveUpAndAreUnsubscribed()
        {
            var orderChanged = Record(GameSignals.SUBSCRIBED_MODS_ORDER_CHANGED);
            SubscribeLocalMod("Desks", 11);
            SubscribeLocalMod("Posters", 12);

            // The second row moves above the first, and one order-changed signal is raised.
            ModEntries()[1].MoveUp();

            Assert.Single(orderChanged);
            Assert.Equal(new[] { "Posters (Local)", "Desks (Local)" }, ModEntries().Select(entry => entry.ModData.Name));
            // Orders are renumbered from 1 after the move.
            Assert.Equal(new[] { 1, 2 }, ModEntries().Select(entry => entry.Order));
            Transform root = ModEntries()[0].SelfTransform.parent;
            // The moved-down row is the last child under the rows' parent.
            Assert.Equal(root.childCount - 1, ModEntries()[1].SelfTransform.GetSiblingIndex());

            var panel = Find<SubscribedModsPanelHandler>();
            Get<Toggle>(ModEntries()[1], "selectorToggle").isOn = true;
            Assert.True(Get<GameObject>(panel, "modDetailsRoot").activeSelf);
            // A local mod has no update button.
            Assert.False(Get<Button>(panel, "updateButton").gameObject.activeSelf);
            // Unsubscribing drops the selected row, hides its details and rewrites the saved list
            // without it.
            panel.Unsubscribe();

            Assert.Equal(new[] { "Posters (Local)" }, ModEntries().Select(entry => entry.ModData.Name));
            Assert.False(Get<GameObject>(panel, "modDetailsRoot").activeSelf);
            string saved = File.ReadAllText(GameQueries.GET_SUBSCRIBED_MODS_PATH.Execute());
            Assert.DoesNotContain("Desks", saved);
            Assert.Contains("Name=\"Posters (Local)\"", saved);
        }

        [Fact]
        public void ModInDevelopmentIsLoadedEditedSavedAndSubscribedLocally()
        {
            var modals = RecordModals();
            string development = Path.Combine(Application.persistentDataPath, "ModsDev");
            Directory.CreateDirectory(Path.Combine(development, "Posters"));
            Directory.CreateDirectory(Path.Combine(development, "Desks"));
            // Only Desks gets a preview image, 64 by 32, from the PNG header.
            File.WriteAllBytes(Path.Combine(development, "Desks", "PreviewImage.png"), Png(64, 32));
            var handler = Find<ModDevelopmentHandler>();

            Get<InputField>(handler, "modsDevFolderField").text = development;
            // The folder is taken from the field's text when DoLoad runs.
            handler.DoLoad();

            var views = Get<Dictionary<ModDevelopmentData, ModDevelopmentEntryView>>(handler, "dataMap");
            Assert.Equal(new[] { "Desks", "Posters" }, views.Keys.Select(data => data.FolderName).OrderBy(name => name));
            // Loading writes a ModData.json into a mod folder that had none.
            Assert.True(File.Exists(Path.Combine(development, "Posters", "ModData.json")));
            Get<Toggle>(views.First(view => view.Key.FolderName == "Desks").Value, "selectionToggle").isOn = true;
            Assert.Equal(64, Get<RawImage>(handler, "previewImage").texture.width);
            // A mod never uploaded can be uploaded but not updated.
            Assert.True(Get<Button>(handler, "uploadButton").interactable);
            Assert.False(Get<Button>(handler, "updateButton").interactable);

            Get<InputField>(handler, "nameField").text = "School Desks";
            // Tags are typed as one comma-separated line; saving stores them as a trimmed list.
            Get<InputField>(handler, "tagsField").text = "Objects, Classroom";
            handler.Save();
            handler.Subscribe();

            string json = File.ReadAllText(Path.Combine(development, "Desks", "ModData.json"));
            Assert.Contains("\"name\": \"School Desks\"", json);
            Assert.Matches("\"tags\": \\[\\s*\"Objects\",\\s*\"Classroom\"\\s*\\]", json);
            // Save and subscribe each report in one modal, in that order, using the new name.
            Assert.Equal(new[] { ("Mod Development", "The settings of School Desks were saved."), ("Mod Development", "Subscribed to the local mod School Desks.") }, modals);
            ModData subscribed = Assert.Single(ModEntries()).ModData;
            // A locally subscribed mod's name gets " (Local)" after it.
            Assert.Equal("School Desks (Local)", subscribed.Name);
            Assert.True(subscribed.HasTag("Classroom"));
            // A mod already subscribed cannot be subscribed again.
            Assert.False(Get<Button>(handler, "subscribeButton").interactable);
            // A folder that loaded is remembered in PlayerPrefs.
            Assert.Equal(development, PlayerPrefs.GetString("VelbeNix.Academia.ModsDevelopmentFolder"));
        }

        [Fact]
        public void ModDevelopmentFolderThatDoesNotExistIsReported()
        {
            var modals = RecordModals();
            var handler = Find<ModDevelopmentHandler>();

            Get<InputField>(handler, "modsDevFolderField").text = Path.Combine(Application.persistentDataPath, "Nowhere");
            handler.DoLoad();

            Assert.Equal(new[] { ("Mod Development", "The specified path does not exist.") }, modals);
            // A folder that does not exist is reported and not remembered.
            Assert.False(PlayerPrefs.HasKey("VelbeNix.Academia.ModsDevelopmentFolder"));
        }

        [Fact]
        public void UploadedModBecomesAWorkshopItemAndItsPanelOffersAnUpdate()
        {
            var uploaded = Record(GameSignals.WORKSHOP_ITEM_UPLOADED);
            string development = Path.Combine(Application.persistentDataPath, "ModsDev");
            Directory.CreateDirectory(Path.Combine(development, "Desks", "Data"));
            File.WriteAllBytes(Path.Combine(development, "Desks", "PreviewImage.png"), Png(64, 32));
            File.WriteAllText(Path.Combine(development, "Desks", "Data", "Objects.xml"), "<Objects />");
            var handler = Find<ModDevelopmentHandler>();
            // One frame lets the handler start before its fields are set.
            Engine.Frame();
            Get<InputField>(handler, "modsDevFolderField").text = development;
            handler.DoLoad();
            Get<Toggle>(Get<Dictionary<ModDevelopmentData, ModDevelopmentEntryView>>(handler, "dataMap").Values.Single(), "selectionToggle").isOn = true;

            Get<Button>(handler, "uploadButton").onClick.Invoke();
            // The upload ends later, so no signal has been raised yet when the click returns.
            Assert.Empty(uploaded);
            Engine.RunFor(0.5f);

            Assert.Single(uploaded);
            Assert.Contains("Item Uploaded: Item 'Desks' was successfully uploaded!", Output);
            // After an upload the mod can be updated but not uploaded again.
            Assert.False(Get<Button>(handler, "uploadButton").interactable);
            Assert.True(Get<Button>(handler, "updateButton").interactable);
            GameSignals.OPEN_MODS_BROWSER.Dispatch();
            WorkshopItem item = Assert.Single(Listed<ModsBrowserPanel>());
            // The uploaded item lists under the id the workshop gave it, 3000000000, below the ids
            // of the items written by hand.
            Assert.Equal(("Desks", 3000000000ul), (item.Name, item.SteamId));
        }

        [Fact]
        public void UploadWithoutAPreviewImageFailsWithASteamError()
        {
            var uploaded = Record(GameSignals.WORKSHOP_ITEM_UPLOADED);
            string development = Path.Combine(Application.persistentDataPath, "ModsDev");
            Directory.CreateDirectory(Path.Combine(development, "Desks"));
            var handler = Find<ModDevelopmentHandler>();
            Engine.Frame();
            Get<InputField>(handler, "modsDevFolderField").text = development;
            handler.DoLoad();
            Get<Toggle>(Get<Dictionary<ModDevelopmentData, ModDevelopmentEntryView>>(handler, "dataMap").Values.Single(), "selectionToggle").isOn = true;

            // Upload is called directly; a missing preview image fails it at once.
            handler.Upload();

            // The uploaded signal is raised even when the upload fails; Output tells the outcome.
            Assert.Single(uploaded);
            Assert.Contains("Steam Error: Upload: the icon file '" + Path.Combine(development, "Desks", "PreviewImage.png") + "' does not exist", Output);
            Assert.DoesNotContain("Item Uploaded", Output);
            // After a failure the mod can be uploaded again.
            Assert.True(Get<Button>(handler, "uploadButton").interactable);
        }
    
        // Achievements: earned from their requirements, kept in PlayerPrefs, unlocked on Steam.

        private static string[] SteamAchievements() => File.ReadAllLines(Path.Combine(LocalSteam.folder, "Achievements.txt"));

        [Fact]
        public void LoanPaidOffAndPetRenamedAreEarnedKeptAndUnlockedOnSteam()
        {
            PassSplash();
            NewGame();
            // Borrows a loan, then opens the loan panel again to pay 11000 with the slider.
            foreach (string line in new[] { "signal OPEN_BANK_LOAN", "signal APPLY_LOAN", "signal OPEN_BANK_LOAN", "slide PaySlider 11000", "signal PAY_LOAN" })
            {
                Host.Program.Execute(line);
            }
            Pet pet = null;
            // GET_PET gives its result through Match; pet stays null when no pet is found.
            PetsManager.GET_PET.Execute().Match(found => pet = found);
            Host.Program.Execute("select " + pet.name);
            // Typing a name into the pet's panel renames it, which earns the renaming achievement.
            Host.Program.Execute("type PetContextPanel Rex");
            Host.Program.Execute("PrintAllAchievements");

            Assert.Contains("MakeALoan: 1/1 (done)", Output);
            Assert.Contains("PaidALoan: 1/1 (done)", Output);
            Assert.Contains("ChangeCharacterName: 1/1 (done)", Output);
            // The line end is included so that 10000/50000 is matched as the whole progress.
            Assert.Contains("GoodCredit: 10000/50000" + Environment.NewLine, Output);
            // The Steam file lists the unlocked achievements in the order they were earned.
            Assert.Equal(new[] { "MakeALoan", "PaidALoan", "ChangeCharacterName" }, SteamAchievements());

            // Another start reads the progress back; the console sets and resets one.
            LoadScene();
            // After LoadScene the earned progress comes back from PlayerPrefs; the console then
            // sets one achievement directly.
            Host.Program.Execute("SetAchievement \"IgnoreEvent\" 1");
            Host.Program.Execute("ResetSingleAchievement \"PaidALoan\"");
            Host.Program.Execute("PrintFinishedAchievementsCount");
            Host.Program.Execute("IsAchievementDone \"PaidALoan\"");
            Host.Program.Execute("IsAchievementDone \"Unknown\"");
            // The counts and answers the console prints after setting one achievement and
            // resetting another.
            Assert.Contains("Finished achievements: 3", Output);
            Assert.Contains("PaidALoan done: True", Output);
            Assert.Contains("Unknown done: False", Output);
            Assert.Equal(new[] { "MakeALoan", "PaidALoan", "ChangeCharacterName", "IgnoreEvent" }, SteamAchievements());
        }

        [Fact]
        public void RequirementParametersCountOnlyTheNamedValuesAndTheTutorialCountsNone()
        {
            // Sends the requirement with a group count and a group type, the two values it is
            // checked on.
            void Counseling(string type, int count)
            {
                var requirement = new AchievementRequirementParams("DelinquencyGroupRequirement");
                requirement.AddIntParameter("DelinquentsGroupCount", count);
                requirement.AddStringParameter("DelinquentsGroupType", type);
                GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(requirement);
            }

            // A type other than Counseling does not count.
            Counseling("Detention", 9);
            Counseling("Counseling", 4);
            // A smaller count after 4 leaves the progress at 4.
            Counseling("Counseling", 2);
            // While achievements are not allowed, even a count that meets the goal is ignored, so
            // progress stays 4/5.
            GameSignals.SET_ALLOW_ACHIEVEMENTS.Dispatch(false);
            Counseling("Counseling", 5);
            RTConsole.Instance.Execute("PrintAchievementProgress \"DelinquencyGroupRequirement\"");
            Assert.Contains("DelinquencyGroupRequirement: 4/5" + Environment.NewLine, Output);

            GameSignals.SET_ALLOW_ACHIEVEMENTS.Dispatch(true);
            // Once allowed again, 5 meets the goal of 5 and the achievement is earned.
            Counseling("Counseling", 5);
            Assert.Contains("Achievement earned: DelinquencyGroupRequirement", Output);

            // Deleting achievements and starting again sets the progress back to 0.
            RTConsole.Instance.Execute("DeleteAchievements");
            LoadScene();
            RTConsole.Instance.Execute("PrintAchievementProgress \"DelinquencyGroupRequirement\"");
            Assert.Contains("DelinquencyGroupRequirement: 0/5" + Environment.NewLine, Output);
        }

        [Fact]
        public void TheLoadingLabelNamesEachStepOfALoadInTheAppliedLanguage()
        {
            var languages = Find<LanguageSelectionHandler>();
            // German is applied before the splash, so loading labels come in German.
            Get<Dropdown>(languages, "dropdown").value = Array.IndexOf(Language.ALL, Language.GERMAN);
            languages.Apply();
            PassSplash();
            var labels = new List<string>();
            // Labels come from both progress updates and label-only updates, gathered in order.
            GameSignals.UPDATE_LOADING_PROGRESS.AddListener(progress => labels.Add(progress.label));
            GameSignals.UPDATE_LOADING_LABEL.AddListener(progress => labels.Add(progress.label));
            var done = Record(GameSignals.LOAD_GAME_FILE_DONE_AFTER_TRANSITION);
            // Saves under a typed name, then loads the first row of the load panel.
            foreach (string line in new[] { "signal OPEN_SAVE_PANEL", "type SavePanelHandler Sprachen", "click SavePanelHandler.DoSave",
                "signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1", "click LoadPanelHandler.DoLoad" })
            {
                Host.Program.Execute(line);
            }
            // Up to 3000 frames are run, stopping as soon as the load has finished.
            for (int i = 0; i < 3000 && done.Count == 0; i++)
            {
                Engine.Frame();
            }
            Assert.Single(done);
            Assert.Contains("Lade die Schule...", labels);
            // The last label of the load is the achievements step.
            Assert.Equal("Lade die Erfolge", labels.Last());
            // No label is left as an untranslated key path.
            Assert.DoesNotContain(labels, label => label.Contains("LoadingTexts/"));
        }

        [Fact]
        public void ALanguagePickedInTheDropDownRelabelsThePanels()
        {
            PassSplash();
            // Selects the computer by dragging over its tile, applies the language picked in the
            // dropdown, then drags again so the panel is built in the new language.
            foreach (string line in new[] { "object Computer 20 20", "mode Nothing", "drag 20 20 20 20", "choose LanguageSelectionHandler 3", "click LanguageSelectionHandler.Apply", "drag 20 20 20 20" })
            {
                Host.Program.Execute(line);
                // Each line is followed by the host's usual wait so the clicks and drags take
                // effect.
                Engine.RunFor(Host.Program.SECONDS_AFTER_LINE);
            }
            // Only the term the language has changes ("Tag"); the rest stays English.
            Assert.Equal("Electricity cost <color=#FFD800FF>$3/Tag</color>", GameObject.Find("ElectricityCost").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(2, PlayerPrefs.GetInt("Academia.LanguageSelection.SelectedValue"));
        }

        [Fact]
        public void ModInDevelopmentIsSubscribedFromTheHostAndAWorkshopSubscriptionStaysInstalledAtTheNextStart()
        {
            string development = Path.Combine(Application.persistentDataPath, "ModsDev");
            Directory.CreateDirectory(Path.Combine(development, "Desks"));
            // A workshop item tagged School with one file, to be subscribed from a host line.
            AddWorkshopItem(CAMPUS_ID, "Campus", "School", ("Campus.xml", Bytes("<AcademiaSave />")));
            Engine.Frame();
            // Loads the development folder, picks its first entry, subscribes it locally, then
            // subscribes the workshop item.
            foreach (string line in new[] { "type ModDevelopmentHandler.Folder " + development, "click ModDevelopmentHandler.DoLoad", "choose ModDevelopmentEntryView 1", "click ModDevelopmentHandler.Subscribe", "subscribe " + CAMPUS_ID })
            {
                Host.Program.Execute(line);
            }
            Engine.RunFor(0.5f);
            // Rows follow subscription order, the local mod first.
            Assert.Equal(new[] { "Desks (Local)", "Campus" }, ModEntries().Select(entry => entry.ModData.Name));
            // Install writes the list and asks to restart; the next start is a new scene.
            Host.Program.Execute("click SubscribedModsPanelHandler.DoInstall");
            // Install saves the list and asks for a restart through the confirmation modal.
            Assert.True(Get<GameObject>(Find<ConfirmationModalHandler>(), "panel").activeSelf);
            // The next start is a new scene that reads the saved list again.
            LoadScene();
            Engine.Frame();
            ModData campus = ModEntries()[1].ModData;
            // The workshop subscription is still installed, its file in the local folder.
            Assert.True(campus.WorkshopItem.IsInstalled);
            Assert.True(File.Exists(Path.Combine(campus.LocalFolder, "Campus.xml")));
        }

        [Fact]
        public void AModMarkedForLoadingDuringTheSplashIsInstalledBeforeTheTitleScreen()
        {
            SubscribeLocalMod("Desks", 11, ("Commands.xml", "<Commands><EnableModObjects><Item id=\"Desk\" /></EnableModObjects></Commands>"));
            // The mod is marked for loading before the splash, so the start-up install picks it
            // up.
            Get<Toggle>(ModEntries()[0], "loadToggle").isOn = true;
            var selectors = Record(GameSignals.ENABLE_BUILD_SELECTORS);
            var title = Record(GameSignals.OPEN_TITLE_SCREEN);
            // Passing the splash installs the marked mod once and then opens the title screen
            // once.
            PassSplash();

            Assert.Single(selectors);
            Assert.Single(title);
            string log = Get<Text>(Get<LogManager>(Find<ModsInstaller>(), "logManager"), "logText").text;
            // The whole log is one mod installed with no errors.
            Assert.Equal("Installing Desks (Local)...\nDesks (Local) was installed.\n\n", log);
        }
    }
}
