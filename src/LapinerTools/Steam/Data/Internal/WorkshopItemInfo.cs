/*
 * Mutable data holder for one Steam Workshop item: its published file id, name, description, icon
 * file name and tags.
 */
using UnityEngine;
using Steamworks;

namespace LapinerTools.Steam.Data.Internal
{
    public class WorkshopItemInfo
    {
        #region Properties

        public ulong PublishedFileId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string IconFileName { get; set; }
        public string[] Tags { get; set; }

        #endregion Properties
    }
}
