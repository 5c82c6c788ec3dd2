/*
 * Prepares the Steam Workshop upload panel for the current map. An open signal sets the item name
 * from the last save filename, adds the School tag and starts DelayScreenshot. That coroutine
 * waits until a name exists, triggers the inherited screenshot step, writes a temporary save to
 * the item's content path through a signal and then shows the panels. A finished upload dispatches
 * the close signal, which hides both panels, and finishing a load resets the item data and
 * description. A second path lists the user's owned Workshop items in popups and loads a chosen
 * installed item into the upload UI.
 */
using LapinerTools.Steam;
using LapinerTools.Steam.Data;
using LapinerTools.Steam.UI;
using LapinerTools.uMyGUI;
using MEC;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Game
{
    public class UploadMapHandler : SteamWorkshopUIUpload
    {
        [SerializeField]
        private GameObject rootPanel;
        [SerializeField]
        private GameObject takingScreenshotPanel;

        private void Awake()
        {
            Common.Assertion.AssertNotNull(rootPanel);
            Common.Assertion.AssertNotNull(takingScreenshotPanel);
            GameSignals.OPEN_UPLOAD_MAP_PANEL.AddListener(OnOpen);
            GameSignals.CLOSE_UPLOAD_MAP_PANEL.AddListener(OnClose);
            GameSignals.DESERIALIZATION_DONE.AddListener(OnDeserializationDone);
            // The finished-upload event goes back through CLOSE_UPLOAD_MAP_PANEL, so OnClose
            // handles closing in one place.
            OnFinishedUpload += UploadMapHandler_OnFinishedUpload;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.OPEN_UPLOAD_MAP_PANEL.RemoveListener(OnOpen);
            GameSignals.CLOSE_UPLOAD_MAP_PANEL.RemoveListener(OnClose);
            GameSignals.DESERIALIZATION_DONE.RemoveListener(OnDeserializationDone);
        }

        private void OnDeserializationDone(Common.Signal.ISignalParameters parameters)
        {
            rootPanel.SetActive(false);
            // A fresh WorkshopItemUpdate after each load keeps an earlier map's data out of the
            // next upload; the name is filled in again on open.
            m_itemData = new WorkshopItemUpdate();
            DESCRIPTION_INPUT.text = "";
        }

        private void OnOpen(Common.Signal.ISignalParameters parameters)
        {
            if (m_itemData == null)
            {
                m_itemData = new WorkshopItemUpdate();
            }
            m_itemData.Name = GameQueries.GET_LAST_SAVE_FILENAME.Execute();
            NAME_INPUT.text = m_itemData.Name;
            // The check keeps repeated opens from adding the tag twice.
            if (!m_itemData.Tags.Contains("School"))
            {
                m_itemData.Tags.Add("School");
            }
            Timing.RunCoroutine(DelayScreenshot());
        }

        private void OnClose(Common.Signal.ISignalParameters parameters)
        {
            rootPanel.SetActive(false);
            takingScreenshotPanel.SetActive(false);
        }

        private IEnumerator<float> DelayScreenshot()
        {
            // One frame passes before anything else runs. The loop then waits frame by frame while
            // Name is null, so a null save filename holds the coroutine until something sets the
            // name.
            yield return Timing.WaitForOneFrame;
            if (m_itemData == null)
                m_itemData = new WorkshopItemUpdate();
            while (m_itemData != null && m_itemData.Name == null)
            {
                yield return Timing.WaitForOneFrame;
            }
            // The screenshot is requested before either panel is activated and before the
            // temporary save is written.
            OnScreenshotButtonClick();
            if (takingScreenshotPanel != null)
                takingScreenshotPanel.SetActive(true);
            CreateSave();
            if (rootPanel != null)
                rootPanel.SetActive(true);

        }

        private void CreateSave()
        {
            try
            {
                Common.Signal.Signal PROCESS_TEMP_SAVE = GameSignals.PROCESS_TEMP_SAVE;
                PROCESS_TEMP_SAVE.ClearParameters();
                PROCESS_TEMP_SAVE.AddParameter("Name", m_itemData.Name);
                // ContentPath is passed as the save destination, which ties the uploaded content
                // folder to the save written here.
                PROCESS_TEMP_SAVE.AddParameter("Path", m_itemData.ContentPath);
                PROCESS_TEMP_SAVE.Dispatch();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                // Exceptions raised by the save handlers are caught here; a message containing
                // "112" picks the not-enough-drive-space text, and any other message picks the
                // general saving-error text.
                ShowModal(e.Message.Contains("112") ? LocalizationCenter.GetTranslation("NotEnoughDriveSpace") : LocalizationCenter.GetTranslation("ErrorWhileSavingFile"));
            }

        }

        private static void ShowModal(string body)
        {
            Common.Signal.Signal SHOW_MODAL_MESSAGE = GameSignals.SHOW_MODAL_MESSAGE;
            SHOW_MODAL_MESSAGE.ClearParameters();
            SHOW_MODAL_MESSAGE.AddParameter("HeaderText", LocalizationCenter.GetTranslation("UploadMap"));
            SHOW_MODAL_MESSAGE.AddParameter("BodyText", body);
            SHOW_MODAL_MESSAGE.Dispatch();
        }

        private void UploadMapHandler_OnFinishedUpload(WorkshopItemUpdateEventArgs obj)
        {
            GameSignals.CLOSE_UPLOAD_MAP_PANEL.Dispatch();
        }



        private void GetAllItems()
        {
            SteamMainBase<SteamWorkshopMain>.Instance.IsDebugLogEnabled = true;
            // With no upload UI instance in the scene, an error popup is shown and no list is
            // requested.
            if (SteamWorkshopUIUpload.Instance == null)
            {
                string error = "SteamWorkshopUpdateOwnedItemExampleStatic: you have no SteamWorkshopUIUpload in this scene! Please drag an drop the 'SteamWorkshopItemUpload' prefab from 'LapinerTools/Steam/Workshop' into your Canvas object!";
                Debug.LogError(error);
                uMyGUI_PopupText popup = (uMyGUI_PopupText)uMyGUI_PopupManager.Instance.ShowPopup("text");
                popup.SetText("Error", error);
                return;
            }
            uMyGUI_PopupManager.Instance.ShowPopup("loading");
            SteamMainBase<SteamWorkshopMain>.Instance.Sorting = new WorkshopSortMode(EWorkshopSource.OWNED);
            // Requests the first page of items sorted by the owned source; the result arrives in
            // OnOwnedItemListLoaded.
            SteamMainBase<SteamWorkshopMain>.Instance.GetItemList(1, OnOwnedItemListLoaded);
        }

        private void OnOwnedItemListLoaded(WorkshopItemListEventArgs p_itemListArgs)
        {
            uMyGUI_PopupManager.Instance.HidePopup("loading");
            // On an error the loading popup is already hidden and nothing else is shown.
            if (p_itemListArgs.IsError)
            {
                return;
            }
            //success
            if (p_itemListArgs.ItemList.Items.Count > 0)
            {
                string[] entries = new string[p_itemListArgs.ItemList.Items.Count];
                for (int i = 0; i < entries.Length; i++)
                {
                    entries[i] = p_itemListArgs.ItemList.Items[i].Name;
                }
                uMyGUI_PopupDropdown popup = (uMyGUI_PopupDropdown)uMyGUI_PopupManager.Instance.ShowPopup("dropdown");
                // The dropdown index matches the Items index, so the selection maps straight back
                // to its WorkshopItem.
                popup.SetEntries(entries).SetOnSelected((int pSelectedIndex) => { OnOwnedItemSelectedForUpdate(p_itemListArgs.ItemList.Items[pSelectedIndex]); }).SetText("Select Item", "Select the item, which you want to update");
            }
            else
            {
                uMyGUI_PopupText popup = (uMyGUI_PopupText)uMyGUI_PopupManager.Instance.ShowPopup("text");
                popup.SetText("No Items Found", "Cannot find any items to update, it seems that you haven't uploaded any items yet.").ShowButton("ok");
            }
        }

        private void OnOwnedItemSelectedForUpdate(WorkshopItem pItem)
        {
            uMyGUI_PopupManager.Instance.HidePopup("dropdown");
            if (!pItem.IsInstalled)
            {
                uMyGUI_PopupText popup = (uMyGUI_PopupText)uMyGUI_PopupManager.Instance.ShowPopup("text");
                popup.SetText("Not Installed", "This item is not installed. Please subscribe this item first!").ShowButton("ok");
                // Failure paths show a message and request the owned list again, which reopens the
                // selection flow.
                GetAllItems();
                return;
            }
            WorkshopItemUpdate itemUpdate = new WorkshopItemUpdate(pItem);
            string itemDataPath = Path.Combine(itemUpdate.ContentPath, "ItemData.txt");
            // ItemData.txt in the item's content folder marks a usable local copy; a timestamped
            // update line is appended before the item is handed to the upload UI.
            if (File.Exists(itemDataPath))
            {
                File.AppendAllText(itemDataPath, "\nUpdate - " + DateTime.Now.ToString());
                SteamWorkshopUIUpload.Instance.SetItemData(itemUpdate);
            }
            else
            {
                uMyGUI_PopupText popup = (uMyGUI_PopupText)uMyGUI_PopupManager.Instance.ShowPopup("text");
                popup.SetText("Not Installed", "This item is subscribed, but not installed. Please sync local files in Steam!").ShowButton("ok");
                GetAllItems();
            }
        }
    }
}
