// Stand-in for the Steam workshop asset's browser (LapinerTools.Steam.UI). Nothing is drawn: the
// browser lists the workshop's items and prints a line for each.
using System.Collections.Generic;
using LapinerTools.Steam.Data;
using UnityEngine;

namespace LapinerTools.Steam.UI
{
    /// <summary>Lists the first page of the workshop's items, only those with any of its tags when it has tags.</summary>
    public class SteamWorkshopUIBrowse : MonoBehaviour
    {
        private readonly List<string> tags = new List<string>();
        private List<WorkshopItem> items = new List<WorkshopItem>();

        public void ClearTags()
        {
            tags.Clear();
        }

        public void SetTags(List<string> tagList)
        {
            tags.Clear();
            tags.AddRange(tagList);
        }

        public void ReloadItems()
        {
            WorkshopItemListEventArgs args = SteamWorkshopMain.Instance.List(false, tags, 1);
            items = args.ItemList.Items;
            foreach (WorkshopItem item in items)
            {
                Debug.Log("Workshop item " + item.SteamId + ": " + item.Name + " [" + item.SteamNative.m_details.m_rgchTags + "]");
            }
        }
    }
}
