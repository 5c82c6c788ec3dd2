// Stand-in for the Steam workshop asset's upload form (LapinerTools.Steam.UI). Nothing is drawn: the
// form keeps the item to upload, its name and description fields, a screenshot as its icon (a blank
// picture here) and uploads it to the workshop of the SteamWorkshopMain stand-in.
using System;
using System.IO;
using LapinerTools.Steam.Data;
using UnityEngine;
using UnityEngine.UI;

namespace LapinerTools.Steam.UI
{
    public class SteamWorkshopUIUpload : MonoBehaviour
    {
        /// <summary>A blank 1 by 1 picture: what the screenshot is without a screen.</summary>
        private static readonly byte[] BLANK_PNG = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        private static SteamWorkshopUIUpload instance;

        public InputField NAME_INPUT;
        public InputField DESCRIPTION_INPUT;

        protected WorkshopItemUpdate m_itemData = new WorkshopItemUpdate();

        public event Action<WorkshopItemUpdateEventArgs> OnFinishedUpload;

        public static SteamWorkshopUIUpload Instance => instance;

        protected virtual void OnEnable()
        {
            instance = this;
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public void SetItemData(WorkshopItemUpdate itemData)
        {
            m_itemData = itemData;
            NAME_INPUT.text = itemData.Name;
            DESCRIPTION_INPUT.text = itemData.Description;
        }

        /// <summary>
        /// Takes the screenshot that is the item's icon, named after the item, in its content
        /// folder; a new item gets its content folder (WorkshopContent/NAME under the persistent
        /// data) here.
        /// </summary>
        public void OnScreenshotButtonClick()
        {
            if (string.IsNullOrEmpty(m_itemData.ContentPath))
            {
                m_itemData.ContentPath = Path.Combine(Application.persistentDataPath, "WorkshopContent", m_itemData.Name);
            }
            Directory.CreateDirectory(m_itemData.ContentPath);
            m_itemData.IconPath = Path.Combine(m_itemData.ContentPath, m_itemData.Name + ".png");
            File.WriteAllBytes(m_itemData.IconPath, BLANK_PNG);
        }

        /// <summary>The form's Upload: the item, with the name and description typed, goes to the workshop.</summary>
        public void OnUploadButtonClick()
        {
            m_itemData.Name = NAME_INPUT.text;
            m_itemData.Description = DESCRIPTION_INPUT.text;
            SteamWorkshopMain.Instance.Upload(m_itemData, args => OnFinishedUpload?.Invoke(args));
        }
    }
}
