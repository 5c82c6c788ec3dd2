// Stand-in for the Steam workshop asset's main object (LapinerTools.Steam.SteamWorkshopMain), over the
// local Steam client of the Steamworks stand-in: the workshop is a folder on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Steamworks;
using LapinerTools.Steam.Data;
using ErrorEventArgs = LapinerTools.Steam.Data.ErrorEventArgs;
using UnityEngine;

namespace LapinerTools.Steam
{
    /// <summary>
    /// The workshop. Its items are the folders under Workshop in the Steam client's folder, named by
    /// their ids and described by the WorkshopItemInfo.xml that an upload writes into the content.
    /// Subscriptions are kept in the client's Subscriptions.txt, and a subscribed item whose Content
    /// folder is there is installed, from one start to the next. Subscribing copies the item into the client's Content
    /// folder and uploading copies a content folder into Workshop, one file a frame, so both take
    /// time and report progress. Every call fails while Steam is not running.
    /// </summary>
    public class SteamWorkshopMain : SteamMainBase<SteamWorkshopMain>
    {
        private const string INFO_FILE = "WorkshopItemInfo.xml";
        private const int ITEMS_PER_PAGE = 50;

        /// <summary>New items are numbered from here, as Steam's ids are today.</summary>
        private const ulong FIRST_ID = 3000000000;

        private readonly Dictionary<ulong, WorkshopItem> items = new Dictionary<ulong, WorkshopItem>();
        private readonly HashSet<ulong> subscribed = new HashSet<ulong>();
        private string subscriptionsFile;
        private readonly List<Transfer> transfers = new List<Transfer>();

        /// <summary>Whether failures are also written to the log.</summary>
        public bool IsDebugLogEnabled { get; set; } = true;

        public WorkshopSortMode Sorting { get; set; }

        public event Action<WorkshopItemListEventArgs> OnItemListLoaded;
        public event Action<WorkshopItemEventArgs> OnSubscribed;
        public event Action<WorkshopItemEventArgs> OnUnsubscribed;
        public event Action<WorkshopItemEventArgs> OnInstalled;
        public event Action<WorkshopItemUpdateEventArgs> OnUploaded;
        public event Action<ErrorEventArgs> OnError;

        /// <summary>A page of the items that Sorting asks for.</summary>
        public void GetItemList(uint page, Action<WorkshopItemListEventArgs> callback)
        {
            WorkshopItemListEventArgs args = List(Sorting?.source == "SUBSCRIBED", null, page);
            callback?.Invoke(args);
            OnItemListLoaded?.Invoke(args);
        }

        /// <summary>A page of the items, by id: the subscribed ones only if asked, and with tags, those that carry any of them.</summary>
        internal WorkshopItemListEventArgs List(bool subscribedOnly, IList<string> tags, uint page)
        {
            var args = new WorkshopItemListEventArgs { ItemList = new WorkshopItemList() };
            string workshop;
            try
            {
                workshop = LocalSteam.PathOf("Workshop");
            }
            catch (InvalidOperationException e)
            {
                Fail(args, e.Message);
                return args;
            }
            var found = new List<WorkshopItem>();
            foreach (string folder in Directory.Exists(workshop) ? Directory.GetDirectories(workshop) : Array.Empty<string>())
            {
                if (!ulong.TryParse(Path.GetFileName(folder), out ulong id) || !File.Exists(Path.Combine(folder, INFO_FILE)))
                {
                    continue;
                }
                WorkshopItem item = Read(id, folder);
                if ((!subscribedOnly || item.IsSubscribed) && (tags == null || tags.Count == 0 || HasAnyTag(item, tags)))
                {
                    found.Add(item);
                }
            }
            found.Sort((a, b) => a.SteamId.CompareTo(b.SteamId));
            int first = (int)(Math.Max(page, 1) - 1) * ITEMS_PER_PAGE;
            for (int i = first; i < found.Count && i < first + ITEMS_PER_PAGE; i++)
            {
                args.ItemList.Items.Add(found[i]);
            }
            return args;
        }

        private static bool HasAnyTag(WorkshopItem item, IList<string> tags)
        {
            foreach (string tag in (item.SteamNative.m_details.m_rgchTags ?? string.Empty).Split(','))
            {
                foreach (string wanted in tags)
                {
                    if (string.Equals(tag, wanted, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>The item of a workshop folder, with what its WorkshopItemInfo.xml says now.</summary>
        private WorkshopItem Read(ulong id, string folder)
        {
            if (!items.TryGetValue(id, out WorkshopItem item))
            {
                item = new WorkshopItem { SteamId = id };
                item.SteamNative.m_nPublishedFileId = new PublishedFileId_t(id);
                items[id] = item;
            }
            var document = new XmlDocument();
            document.Load(Path.Combine(folder, INFO_FILE));
            XmlElement info = document.DocumentElement;
            item.Name = info["Name"]?.InnerText;
            item.Description = info["Description"]?.InnerText;
            var tags = new List<string>();
            foreach (XmlNode tag in info.SelectNodes("Tags/string"))
            {
                tags.Add(tag.InnerText);
            }
            item.SteamNative.m_details.m_rgchTags = string.Join(",", tags);
            string icon = Path.Combine(folder, info["IconFileName"]?.InnerText ?? string.Empty);
            item.PreviewImageURL = File.Exists(icon) ? new Uri(icon).AbsoluteUri : null;
            // Everything on this machine's workshop was published by its user.
            item.OwnerName = Environment.UserName;
            item.IsSubscribed = Subscribed.Contains(id);
            string content = Path.Combine(LocalSteam.PathOf("Content"), id.ToString());
            if (item.IsSubscribed && !item.IsInstalled && !item.IsDownloading && Directory.Exists(content))
            {
                item.IsInstalled = true;
                item.InstalledLocalFolder = content;
                item.InstalledTimestamp = Directory.GetLastWriteTime(content);
            }
            return item;
        }

        /// <summary>The ids subscribed to, as the client's Subscriptions.txt keeps them.</summary>
        private HashSet<ulong> Subscribed
        {
            get
            {
                string path = LocalSteam.PathOf("Subscriptions.txt");
                if (subscriptionsFile != path)
                {
                    subscriptionsFile = path;
                    subscribed.Clear();
                    foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : Array.Empty<string>())
                    {
                        subscribed.Add(ulong.Parse(line));
                    }
                }
                return subscribed;
            }
        }

        private void WriteSubscriptions()
        {
            Directory.CreateDirectory(LocalSteam.folder);
            File.WriteAllLines(subscriptionsFile, System.Linq.Enumerable.Select(subscribed, id => id.ToString()));
        }

        /// <summary>
        /// Not part of the asset: the player subscribes to the item of that id in the Steam
        /// client, which tells the game as the asset's own subscribe does.
        /// </summary>
        public void Subscribe(ulong id)
        {
            string folder = Path.Combine(LocalSteam.PathOf("Workshop"), id.ToString());
            if (!File.Exists(Path.Combine(folder, INFO_FILE)))
            {
                Fail(new WorkshopItemEventArgs(), "Subscribe: no workshop item " + id);
                return;
            }
            Subscribe(Read(id, folder), null);
        }

        /// <summary>Subscribes and downloads the item again, which also brings an installed one up to date.</summary>
        public void Subscribe(WorkshopItem item, Action<WorkshopItemEventArgs> callback)
        {
            var args = new WorkshopItemEventArgs { Item = item };
            try
            {
                string from = Path.Combine(LocalSteam.PathOf("Workshop"), item.SteamId.ToString());
                string to = Path.Combine(LocalSteam.PathOf("Content"), item.SteamId.ToString());
                transfers.Add(new Transfer(item, from, to, () => Installed(item, to)));
                Subscribed.Add(item.SteamId);
                WriteSubscriptions();
                item.IsSubscribed = true;
                item.IsDownloading = true;
            }
            catch (Exception e) when (e is InvalidOperationException || e is IOException)
            {
                Fail(args, e.Message);
            }
            callback?.Invoke(args);
            OnSubscribed?.Invoke(args);
        }

        private void Installed(WorkshopItem item, string folder)
        {
            item.IsDownloading = false;
            item.IsInstalled = true;
            item.InstalledLocalFolder = folder;
            item.InstalledTimestamp = DateTime.Now;
            OnInstalled?.Invoke(new WorkshopItemEventArgs { Item = item });
        }

        /// <summary>Ends the subscription; the installed files stay.</summary>
        public void Unsubscribe(WorkshopItem item, Action<WorkshopItemEventArgs> callback)
        {
            var args = new WorkshopItemEventArgs { Item = item };
            try
            {
                LocalSteam.PathOf("Workshop");
                Subscribed.Remove(item.SteamId);
                WriteSubscriptions();
                item.IsSubscribed = false;
            }
            catch (InvalidOperationException e)
            {
                Fail(args, e.Message);
            }
            callback?.Invoke(args);
            OnUnsubscribed?.Invoke(args);
        }

        /// <summary>
        /// Writes the item's WorkshopItemInfo.xml into its content folder, as the asset does, then
        /// copies the content and the icon into the item's workshop folder. An update without an id
        /// publishes a new item and keeps the id it gets.
        /// </summary>
        public void Upload(WorkshopItemUpdate update, Action<WorkshopItemUpdateEventArgs> callback)
        {
            var args = new WorkshopItemUpdateEventArgs { Item = update };
            try
            {
                string workshop = LocalSteam.PathOf("Workshop");
                if (!Directory.Exists(update.ContentPath))
                {
                    throw new DirectoryNotFoundException("Upload: the content folder '" + update.ContentPath + "' does not exist");
                }
                if (!File.Exists(update.IconPath))
                {
                    throw new FileNotFoundException("Upload: the icon file '" + update.IconPath + "' does not exist");
                }
                if (update.publishedFileId.m_PublishedFileId == 0)
                {
                    update.publishedFileId = new PublishedFileId_t(NewId(workshop));
                }
                WriteInfo(update);
                string to = Path.Combine(workshop, update.publishedFileId.m_PublishedFileId.ToString());
                transfers.Add(new Transfer(update, update.ContentPath, to, () =>
                {
                    File.Copy(update.IconPath, Path.Combine(to, Path.GetFileName(update.IconPath)), true);
                    callback?.Invoke(args);
                    OnUploaded?.Invoke(args);
                }));
            }
            catch (Exception e) when (e is InvalidOperationException || e is IOException)
            {
                Fail(args, e.Message);
                callback?.Invoke(args);
                OnUploaded?.Invoke(args);
            }
        }

        private static ulong NewId(string workshop)
        {
            ulong last = FIRST_ID - 1;
            foreach (string folder in Directory.Exists(workshop) ? Directory.GetDirectories(workshop) : Array.Empty<string>())
            {
                if (ulong.TryParse(Path.GetFileName(folder), out ulong id) && id > last)
                {
                    last = id;
                }
            }
            return last + 1;
        }

        private static void WriteInfo(WorkshopItemUpdate update)
        {
            using (XmlWriter writer = XmlWriter.Create(Path.Combine(update.ContentPath, INFO_FILE), new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("WorkshopItemInfo");
                writer.WriteElementString("PublishedFileId", update.publishedFileId.m_PublishedFileId.ToString());
                writer.WriteElementString("Name", update.Name);
                writer.WriteElementString("Description", update.Description);
                writer.WriteElementString("IconFileName", Path.GetFileName(update.IconPath));
                writer.WriteStartElement("Tags");
                foreach (string tag in update.Tags ?? new List<string>())
                {
                    writer.WriteElementString("string", tag);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>How much of the item's download is done, from 0 to 1.</summary>
        public float GetDownloadProgress(WorkshopItem item)
        {
            Transfer transfer = transfers.Find(t => t.subject == item);
            return transfer != null ? transfer.Progress : item.IsInstalled ? 1f : 0f;
        }

        /// <summary>How much of the upload is done, from 0 to 1; 0 when none is under way.</summary>
        public float GetUploadProgress(WorkshopItemUpdate update)
        {
            Transfer transfer = transfers.Find(t => t.subject == update);
            return transfer != null ? transfer.Progress : 0f;
        }

        private void Fail(ErrorEventArgs args, string message)
        {
            args.IsError = true;
            args.ErrorMessage = message;
            if (IsDebugLogEnabled)
            {
                Debug.LogError("SteamWorkshopMain: " + message);
            }
            OnError?.Invoke(args);
        }

        private void Update()
        {
            foreach (Transfer transfer in transfers.ToArray())
            {
                if (transfer.Step())
                {
                    transfers.Remove(transfer);
                    transfer.finished();
                }
            }
        }

        /// <summary>A folder copied into another, which it replaces, one file a step.</summary>
        private sealed class Transfer
        {
            public readonly object subject;
            public readonly Action finished;
            private readonly string from;
            private readonly string to;
            private readonly string[] files;
            private readonly long total;
            private long done;
            private int next;

            public Transfer(object subject, string from, string to, Action finished)
            {
                this.subject = subject;
                this.from = from;
                this.to = to;
                this.finished = finished;
                files = Directory.GetFiles(from, "*", SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    total += new FileInfo(file).Length;
                }
                if (Directory.Exists(to))
                {
                    Directory.Delete(to, true);
                }
                Directory.CreateDirectory(to);
            }

            public float Progress => total == 0 ? 1f : (float)done / total;

            /// <summary>Copies the next file; true once every file is copied.</summary>
            public bool Step()
            {
                if (next < files.Length)
                {
                    string target = Path.Combine(to, Path.GetRelativePath(from, files[next]));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(files[next], target, true);
                    done += new FileInfo(target).Length;
                    next++;
                }
                return next >= files.Length;
            }
        }
    }
}
