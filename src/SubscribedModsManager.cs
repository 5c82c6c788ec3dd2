/*
 * Keeps the list of subscribed Steam Workshop mods, both workshop items and locally developed
 * ones, persisted as SubscribedMods.xml in the persistent data folder. Awake loads that file,
 * hooks the workshop events and signal listeners, and starts a loop that writes the file every
 * five seconds when it is marked dirty; Start announces the loaded list and requests the
 * subscribed item list. Loaded workshop items update or add entries in modMap and orderedList,
 * which hold the same mods, with orderedList sorted and numbered by Order from 1. Changes dispatch
 * SUBSCRIBED_MODS_CHANGED or SUBSCRIBED_MODS_ORDER_CHANGED so the UI can rebuild or reorder.
 */
using Common;
using Common.Signal;
using Unity.Entities;
using System.IO;
using LapinerTools.Steam;
using LapinerTools.Steam.Data;
using System;
using System.Collections.Generic;
using System.Xml;
using Common.Xml;
using LapinerTools.uMyGUI;
using System.Collections;
using MEC;

namespace Game
{
    public class SubscribedModsManager : SignalHandlerAcademiaComponent
    {
        private static readonly WorkshopSortMode SORT_MODE = new WorkshopSortMode(Steamworks.EUGCQuery.k_EUGCQuery_RankedByVote, EWorkshopSource.SUBSCRIBED);
        private static readonly BoolGameVariable STEAM_ENABLED = new BoolGameVariable("SteamEnabled");
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(ModData));
        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(ModData));
        private static readonly StringGameVariable BUILD_NUMBER = new StringGameVariable("BuildNumber");

        private const string ROOT = "SubscribedMods";
        private const string BUILD_NUMBER_STRING = "BuildNumber";

        /// <summary>
        /// Hands out the live list, so callers see later additions, removals and reordering without
        /// asking again.
        /// </summary>
        public IReadOnlyList<ModData> Mods => orderedList;

        /// <summary>
        /// Keyed by SteamId; local development mods use their temporary id as the key.
        /// </summary>
        private readonly Dictionary<ulong, ModData> modMap = new Dictionary<ulong, ModData>();
        private readonly List<ModData> orderedList = new List<ModData>();
        /// <summary>
        /// Reset and refilled on each loaded item list with the ids of the items that are
        /// subscribed.
        /// </summary>
        private readonly HashSet<ulong> processedItems = new HashSet<ulong>();
        /// <summary>
        /// Set by MarkAsDirty; the CheckDirty loop writes the file and clears it.
        /// </summary>
        private bool dirty;
        private string subscribedModsPath;

        protected override void Awake()
        {
            base.Awake();

            // Parsing runs first, so the saved list is already loaded when the HAS_SUBSCRIBED_MOD
            // provider and the signal listeners are registered.
            ParseSubscribedMods();

            SteamWorkshopMain.Instance.OnItemListLoaded += OnItemListLoaded;
            SteamWorkshopMain.Instance.OnSubscribed += OnSubscribed;
            SteamWorkshopMain.Instance.OnInstalled += OnInstalled;
            SteamWorkshopMain.Instance.OnUnsubscribed += OnUnsubscribed;

            // Answers whether an id is already in modMap, local development ids included.
            GameQueries.HAS_SUBSCRIBED_MOD.RegisterProvider(delegate (HasSubscribedMod request)
            {
                return modMap.ContainsKey(request.steamId);
            });

            AddSignalListener(GameSignals.MARK_SUBSCRIBED_MODS_AS_DIRTY, MarkAsDirty);
            AddSignalListener(GameSignals.MOVE_UP_MOD, MoveUpMod);
            AddSignalListener(GameSignals.MOVE_DOWN_MOD, MoveDownMod);
            AddSignalListener(GameSignals.SUBSCRIBE_MOD_IN_DEVELOPMENT, SubscribeModInDevelopment);
            AddSignalListener(GameSignals.UNSUBSCRIBE_MOD, UnsubscribeMod);
            AddSignalListener(GameSignals.UPDATE_MOD, UpdateMod);
            GameQueries.GET_SUBSCRIBED_MODS_PATH.RegisterProvider((object a) => subscribedModsPath);

            // Started once here; the loop keeps running for as long as the application plays.
            Timing.RunCoroutine(CheckDirty());
        }

        private void Start()
        {
            // Announces the list parsed in Awake so listeners can show it before the workshop
            // request returns.
            GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
            Refresh();
        }

        /// <summary>
        /// Only queries when SteamEnabled is set; the returned list is handled by the
        /// OnItemListLoaded event handler, while the LoadItems callback only hides the popup.
        /// </summary>
        private void Refresh()
        {
            if (STEAM_ENABLED.Value)
            {
                SteamWorkshopMain.Instance.Sorting = SORT_MODE;
                LoadItems(1);
            }
        }

        /// <summary>
        /// Same request as Refresh, but shows the loading popup first, which the LoadItems callback
        /// hides.
        /// </summary>
        public void RefreshWithPopup()
        {
            if (STEAM_ENABLED.Value)
            {
                uMyGUI_PopupManager.Instance.ShowPopup("loading");
                SteamWorkshopMain.Instance.Sorting = SORT_MODE;
                LoadItems(1);
            }
        }

        /// <summary>
        /// The callback hides the popup whether or not the request failed; errors are logged in
        /// OnItemListLoaded.
        /// </summary>
        private void LoadItems(int page)
        {
            SteamWorkshopMain.Instance.GetItemList((uint) page, delegate (WorkshopItemListEventArgs itemListArgs)
            {
                uMyGUI_PopupManager.Instance.HidePopup("loading");
            });
        }

        private void ParseSubscribedMods()
        {
            subscribedModsPath = Path.Combine(UnityEngine.Application.persistentDataPath, "SubscribedMods.xml");
            UnityEngine.Debug.Log("subscribedModsPath: " + subscribedModsPath);
            // A missing file is created empty, so on the next launch Parse returns at its
            // empty-text check.
            if (File.Exists(subscribedModsPath))
            {
                string xmlText = File.ReadAllText(subscribedModsPath);
                Parse(xmlText);
            }
            else
            {
                FileStream fileStream = File.Create(subscribedModsPath);
                fileStream.Close();
                fileStream.Dispose();
                UnityEngine.Debug.Log("File created at " + subscribedModsPath);
            }
        }

        private void Parse(string xmlText)
        {
            // An empty file, or one without a SubscribedMods root, leaves both collections as they
            // are.
            if (string.IsNullOrEmpty(xmlText))
            {
                return;
            }
            SimpleXmlNode xmlRoot = SimpleXmlReader.Read(xmlText).FindFirstNodeInChildren(ROOT);
            if (xmlRoot == null)
            {
                return;
            }
            // Both collections are cleared together so they keep holding the same mods.
            modMap.Clear();
            orderedList.Clear();

            for (int i = 0; i < xmlRoot.Children.Count; i++)
            {
                SimpleXmlNode xmlNode = xmlRoot.Children[i];
                if ("ModData" == xmlNode.TagName)
                {
                    ModData modData = new ModData();
                    LOADER.Load(xmlNode, modData);
                    // Entries must carry a non-zero SteamId; a repeated id overwrites the map
                    // entry but adds a second list entry.
                    Assertion.Assert(modData.SteamId != 0, null);
                    modMap[modData.SteamId] = modData;
                    orderedList.Add(modData);
                }
            }

            // Stored Order values may have gaps; FixOrder sorts and renumbers them 1..n, so orders
            // 3, 7, 9 become 1, 2, 3.
            FixOrder();

            // A file saved under another build number, or with none, is marked dirty so the next
            // CheckDirty pass rewrites it stamped with the current one.
            string buildVersion = xmlRoot.HasAttribute(BUILD_NUMBER_STRING) ? xmlRoot.GetAttribute(BUILD_NUMBER_STRING) : null;
            if (BUILD_NUMBER.Value != buildVersion)
            {
                MarkAsDirty();
            }
        }

        /// <summary>
        /// After sorting, each mod's Order equals its index plus one; MoveUpMod and MoveDownMod
        /// rely on that to find their neighbour by index.
        /// </summary>
        private void FixOrder()
        {
            orderedList.Sort(ModData.AscendingOrder);
            for (int i = 0; i < orderedList.Count; i++)
            {
                orderedList[i].Order = i + 1;
            }
        }

        private void OnItemListLoaded(WorkshopItemListEventArgs itemListArgs)
        {
            if (itemListArgs.IsError)
            {
                UnityEngine.Debug.LogError("No items");
                return;
            }
            ProcessItems(itemListArgs.ItemList);
        }

        private void ProcessItems(WorkshopItemList itemList)
        {
            // Only subscribed items are processed; other items in the result are skipped.
            processedItems.Clear();
            foreach (WorkshopItem item in itemList.Items)
            {
                if (item.IsSubscribed)
                {
                    ProcessItem(item);
                    processedItems.Add(item.SteamId);
                }
            }
        }

        private void ProcessItem(WorkshopItem item)
        {
            // The lookup key is the native published file id of the item.
            ulong itemSteamId = item.SteamNative.m_nPublishedFileId.m_PublishedFileId;
            ModData modData = modMap.Find(itemSteamId);
            if (modData == null)
            {
                AddNew(item);
                return;
            }

            // Each field that differs is copied from the item; any change marks the file dirty and
            // announces the update once.
            bool hasChanges = false;
            if (modData.Name != item.Name)
            {
                modData.Name = item.Name;
                hasChanges = true;
            }

            if (modData.Description != item.Description)
            {
                modData.Description = item.Description;
                hasChanges = true;
            }

            if (modData.LocalFolder != item.InstalledLocalFolder)
            {
                modData.LocalFolder = item.InstalledLocalFolder;
                hasChanges = true;
            }

            if (modData.PreviewImageUrl != item.PreviewImageURL)
            {
                modData.PreviewImageUrl = item.PreviewImageURL;
                hasChanges = true;
            }

            if (modData.Author != item.OwnerName)
            {
                modData.Author = item.OwnerName;
                hasChanges = true;
            }

            if (modData.RawTags != item.SteamNative.m_details.m_rgchTags)
            {
                modData.RawTags = item.SteamNative.m_details.m_rgchTags;
                hasChanges = true;
            }

            // The item reference is replaced every time, but on its own it does not count as a
            // change.
            modData.WorkshopItem = item;
            if (hasChanges)
            {
                MarkAsDirty();
                GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
            }
        }

        private void SubscribeModInDevelopment(ISignalParameters parameters)
        {
            ModDevelopmentData devData = parameters.GetParameter("ModDevData") as ModDevelopmentData;
            // Local development mods need a non-zero temporary id; subscribing the same id a
            // second time does nothing.
            Assertion.Assert(devData.TemporarySteamId != 0, null);

            if (modMap.ContainsKey(devData.TemporarySteamId))
            {
                return;
            }

            // The name gets a local suffix and the entry goes last, so with 4 mods it gets Order
            // 5.
            ModData modData = new ModData
            {
                SteamId = devData.TemporarySteamId,
                Name = devData.Name + " (Local)",
                Description = devData.Description,
                LocalFolder = devData.FullFolderPath,
                Order = modMap.Count + 1,
                PreviewImageUrl = devData.PreviewImagePath,
                RawTags = devData.UnrolledTags,
            };
            AddNew(modData);
        }

        /// <summary>
        /// Order is the current count plus one, so with 3 mods the new entry gets 4 and stays last.
        /// </summary>
        private ModData AddNew(WorkshopItem item)
        {
            ModData modData = new ModData
            {
                SteamId = item.SteamId,
                Name = item.Name,
                LocalFolder = item.InstalledLocalFolder,
                Order = modMap.Count + 1,
                PreviewImageUrl = item.PreviewImageURL,
                WorkshopItem = item,
                Author = item.OwnerName,
                RawTags = item.SteamNative.m_details.m_rgchTags,
            };
            AddNew(modData);
            return modData;
        }

        /// <summary>
        /// Adds to both collections, leaves the write to the next periodic check and notifies
        /// listeners.
        /// </summary>
        private void AddNew(ModData modData)
        {
            modMap[modData.SteamId] = modData;
            orderedList.Add(modData);
            MarkAsDirty();
            GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
        }

        /// <summary>
        /// A newly subscribed item takes the same update-or-add path as items from a list load.
        /// </summary>
        private void OnSubscribed(WorkshopItemEventArgs itemArgs)
        {
            if (itemArgs.IsError)
            {
                UnityEngine.Debug.LogError("Error on subscribe");
                return;
            }
            WorkshopItem itemData = itemArgs.Item;
            ProcessItem(itemData);
        }

        /// <summary>
        /// Installing only tells listeners to rebuild; stored fields change when the item is
        /// processed again.
        /// </summary>
        private void OnInstalled(WorkshopItemEventArgs itemArgs)
        {
            if (itemArgs.IsError)
            {
                UnityEngine.Debug.LogError("Error on install");
                return;
            }
            GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
        }

        private void OnUnsubscribed(WorkshopItemEventArgs itemArgs)
        {
            if (itemArgs.IsError)
            {
                UnityEngine.Debug.LogError("Error on install");
                return;
            }
            // Items not in the map are ignored.
            ModData modData = modMap.Find(itemArgs.Item.SteamId);
            if (modData == null)
            {
                return;
            }

            // Removes from the list, renumbers the rest, drops the map entry and writes at once
            // instead of waiting for the dirty check.
            orderedList.Remove(modData);
            FixOrder();
            modMap.Remove(itemArgs.Item.SteamId);
            Write();
            GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
        }

        /// <summary>
        /// Checks every five seconds while the application plays, so several changes within one
        /// interval lead to a single write.
        /// </summary>
        private IEnumerator<float> CheckDirty()
        {
            while (UnityEngine.Application.isPlaying)
            {
                yield return Timing.WaitForSeconds(5f); // Delay between checks
                if (dirty)
                {
                    Write();
                    dirty = false;
                    UnityEngine.Debug.Log("Subscribed mods written to " + subscribedModsPath);
                }
            }
        }

        /// <summary>
        /// Rewrites the whole file from modMap with the current build number on the root; entries
        /// follow the dictionary's enumeration rather than orderedList, and Parse re-sorts them
        /// with FixOrder on load.
        /// </summary>
        public void Write()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(subscribedModsPath, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(ROOT);
                writer.WriteAttributeString(BUILD_NUMBER_STRING, BUILD_NUMBER.Value);
                foreach (KeyValuePair<ulong, ModData> entry in modMap)
                {
                    WRITER.Write(writer, entry.Value);
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
            }
        }

        /// <summary>
        /// Only sets the flag; the CheckDirty loop does the write within about five seconds.
        /// </summary>
        public void MarkAsDirty()
        {
            dirty = true;
        }

        private void MarkAsDirty(ISignalParameters parameters)
        {
            MarkAsDirty();
        }

        /// <summary>
        /// Swaps the mod with the one above it: with Order 3 at index 2, the mod at index 1 gets
        /// Order 3, this one gets 2, and FixOrder re-sorts and renumbers.
        /// </summary>
        private void MoveUpMod(ISignalParameters parameters)
        {
            ModData modData = parameters.GetParameter("ModData") as ModData;
            // The first mod cannot move up.
            if (modData.Order <= 1)
            {
                return;
            }

            int newOrderValue = modData.Order;
            orderedList[modData.Order - 2].Order = newOrderValue;
            modData.Order = newOrderValue - 1;

            FixOrder();
            MarkAsDirty();
            GameSignals.SUBSCRIBED_MODS_ORDER_CHANGED.Dispatch();
        }

        private void MoveDownMod(ISignalParameters parameters)
        {
            ModData modData = parameters.GetParameter("ModData") as ModData;
            // The last mod, whose Order equals the count, cannot move down.
            if (modData.Order >= orderedList.Count)
            {
                return;
            }

            int newOrderValue = modData.Order;
            // Since Order is index plus one, index Order is the next mod; Order 2 at index 1 swaps
            // with index 2, which had Order 3.
            orderedList[modData.Order].Order = newOrderValue;
            modData.Order = newOrderValue + 1;

            FixOrder();
            MarkAsDirty();
            GameSignals.SUBSCRIBED_MODS_ORDER_CHANGED.Dispatch();
        }

        private void UnsubscribeMod(ISignalParameters parameters)
        {
            ModData modData = parameters.GetParameter("ModData") as ModData;
            Unsubscribe(modData);
        }

        /// <summary>
        /// Workshop mods are also unsubscribed on Steam; local development mods have no workshop
        /// item and are only removed from the lists and file.
        /// </summary>
        private void Unsubscribe(ModData modData)
        {
            if (modData.WorkshopItem != null)
            {
                SteamWorkshopMain.Instance.Unsubscribe(modData.WorkshopItem, null);
            }

            orderedList.Remove(modData);
            modMap.Remove(modData.SteamId);
            FixOrder();
            MarkAsDirty();
            Write();
            GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
        }

        /// <summary>
        /// Re-subscribes the workshop item and shows download progress meanwhile; when the
        /// subscribe call completes, SELECT_SUBSCRIBED_MOD is sent with this mod. Mods without a
        /// workshop item are ignored.
        /// </summary>
        private void UpdateMod(ISignalParameters parameters)
        {
            ModData modData = parameters.GetParameter("ModData") as ModData;
            if (modData.WorkshopItem != null)
            {
                SteamWorkshopMain.Instance.Subscribe(modData.WorkshopItem, delegate
                {
                    Signal signal = GameSignals.SELECT_SUBSCRIBED_MOD;
                    signal.ClearParameters();
                    signal.AddParameter("ModData", modData);
                    signal.Dispatch();
                });
                StartCoroutine(ShowDownloadProgress(modData));
            }
        }

        /// <summary>
        /// Shows a text popup updated every 0.4 s with the download progress as a percentage, so
        /// 0.37 shows 37%, and hides it once the item stops downloading.
        /// </summary>
        private IEnumerator ShowDownloadProgress(ModData data)
        {
            uMyGUI_PopupText popupText = (uMyGUI_PopupText) uMyGUI_PopupManager.Instance.ShowPopup("text");
            popupText.SetText(LocalizationCenter.GetTranslation("DownloadingItem"), data.Name);
            yield return new UnityEngine.WaitForSeconds(0.4f);

            // The first progress check runs only after the initial 0.4 s wait.
            while (data != null && data.WorkshopItem.IsDownloading)
            {
                int progress = (int)(SteamWorkshopMain.Instance.GetDownloadProgress(data.WorkshopItem) * 100);
                popupText.SetText(LocalizationCenter.GetTranslation("DownloadingItem"), "<size=32>" + progress + "%</size>");
                yield return new UnityEngine.WaitForSeconds(0.4f);
            }

            uMyGUI_PopupManager.Instance.HidePopup("text");
        }
    }
}
