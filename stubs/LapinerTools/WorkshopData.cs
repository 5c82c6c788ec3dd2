// Stand-in for the Steam workshop asset's data (LapinerTools.Steam.Data): workshop items, item lists,
// item updates for upload and the event arguments of the workshop's calls.
using System;
using System.Collections.Generic;
using Steamworks;

namespace LapinerTools.Steam.Data
{
    public class ErrorEventArgs : EventArgs
    {
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class WorkshopItemEventArgs : ErrorEventArgs
    {
        public WorkshopItem Item { get; set; }
    }

    public class WorkshopItemListEventArgs : ErrorEventArgs
    {
        public WorkshopItemList ItemList { get; set; }
    }

    public class WorkshopItemUpdateEventArgs : ErrorEventArgs
    {
        public WorkshopItemUpdate Item { get; set; }
    }

    public class WorkshopItemList
    {
        public List<WorkshopItem> Items { get; } = new List<WorkshopItem>();
    }

    /// <summary>
    /// A workshop item. The workshop keeps one per id and updates it as the item is subscribed,
    /// downloaded and installed.
    /// </summary>
    public class WorkshopItem
    {
        public class SteamNativeData
        {
            public PublishedFileId_t m_nPublishedFileId;
            public SteamUGCDetails_t m_details;
        }

        public ulong SteamId { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public string OwnerName { get; internal set; }
        public string PreviewImageURL { get; internal set; }
        public string InstalledLocalFolder { get; internal set; }
        public DateTime InstalledTimestamp { get; internal set; }
        public bool IsSubscribed { get; internal set; }
        public bool IsInstalled { get; internal set; }
        public bool IsDownloading { get; internal set; }
        public SteamNativeData SteamNative { get; } = new SteamNativeData();
    }

    /// <summary>What an upload sends: a new item, or an update of the item with the given id.</summary>
    public class WorkshopItemUpdate
    {
        internal PublishedFileId_t publishedFileId;

        public WorkshopItemUpdate()
        {
        }

        public WorkshopItemUpdate(PublishedFileId_t publishedFileId)
        {
            this.publishedFileId = publishedFileId;
        }

        /// <summary>An update of an installed item, from its installed files.</summary>
        public WorkshopItemUpdate(WorkshopItem item) : this(item.SteamNative.m_nPublishedFileId)
        {
            Name = item.Name;
            Description = item.Description;
            ContentPath = item.InstalledLocalFolder;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string ContentPath { get; set; }
        public string IconPath { get; set; }
        public string ChangeNote { get; set; }
        public List<string> Tags { get; set; } = new List<string>();
    }

    /// <summary>
    /// Which items a list holds. The source is the game's copy of the asset's EWorkshopSource
    /// (src/LapinerTools/Steam/Data), read by name since this project cannot see the game's assembly.
    /// There are no votes on this machine, so every query lists the items by id.
    /// </summary>
    public class WorkshopSortMode
    {
        internal readonly string source;

        public WorkshopSortMode(EUGCQuery query, Enum source)
        {
            this.source = source.ToString();
        }

        public WorkshopSortMode(Enum source)
        {
            this.source = source.ToString();
        }
    }
}
