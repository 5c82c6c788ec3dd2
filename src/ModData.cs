/*
 * Describes one subscribed mod. Its fields marked [Persist] hold the stored settings, and the
 * comma-separated tag string is split once on assignment for later tag lookups.
 * DownloadPreviewImage is a coroutine that fetches the image at PreviewImageUrl, falls back to
 * reading that same string as a local file path, and raises PreviewImageChanged when a texture
 * results. AscendingOrder compares two mods by Order so mod lists can be sorted.
 */
namespace Game {
    using System.Collections;
    using Common;
    using LapinerTools.Steam.Data;
    using UnityEngine;
    using IO = System.IO;

    public class ModData {
        public delegate void PreviewImageProcessor(Texture2D previewTexture);
        public event PreviewImageProcessor PreviewImageChanged;

        public const string LANGUAGE = "Language";
        /// <summary>
        /// A second tag value that also marks a language mod alongside LANGUAGE; IsLanguage and the
        /// browser's tag filter both use the pair.
        /// </summary>
        public const string LANGUAGE_ALT = "uage";

        private ulong steamId;
        private string name;
        private string description;
        private string localFolder;
        private bool load;
        private int order;
        private string previewImageUrl;
        private string author;
        private string rawTags;

        private Texture2D previewImageTexture;
        private WorkshopItem workshopItem;

        /// <summary>
        /// Cached result of splitting RawTags; it stays null until RawTags is given a non-null
        /// value, and HasTag returns false while it is null.
        /// </summary>
        private string[] splitTags;

        /// <summary>
        /// Non-null while a download is in flight; a second DownloadPreviewImage call during that
        /// time only logs a message and returns without starting another request.
        /// </summary>
        private WWW imageDownload;

        private readonly FormattedText downloadAlreadyStarted = new FormattedText("A download for {0} was already started.", 1);

        [Persist]
        public ulong SteamId {
            get { return steamId; }
            set { steamId = value; }
        }

        [Persist]
        public string Name {
            get { return name; }
            set { name = value; }
        }

        [Persist]
        public bool Load {
            get { return load; }
            set { load = value; }
        }

        public WorkshopItem WorkshopItem {
            get { return workshopItem; }
            set { workshopItem = value; }
        }

        [Persist]
        public string LocalFolder {
            get { return localFolder; }
            set { localFolder = value; }
        }

        [Persist]
        public int Order {
            get { return order; }
            set { order = value; }
        }

        [Persist]
        public string PreviewImageUrl {
            get { return previewImageUrl; }
            set { previewImageUrl = value; }
        }

        [Persist]
        public string Author {
            get { return author; }
            set { author = value; }
        }

        public Texture2D PreviewImageTexture {
            get { return previewImageTexture; }
        }

        [Persist]
        public string Description {
            get { return description; }
            set { description = value; }
        }

        [Persist]
        public string RawTags {
            get { return rawTags; }
            set {
                rawTags = value;
                if (rawTags != null) {
                    splitTags = rawTags.Split(',');
                }
            }
        }

        public bool HasTag(string tag) {
            // The comparison ignores case but does not trim. For RawTags "Map, Language" the
            // second entry is " Language", so HasTag("language") returns false.
            if (splitTags == null) return false;
            var lowerTag = tag.ToLower();
            for (var i = 0; i < splitTags.Length; i++) {
                if (splitTags[i].ToLower().EqualsFast(lowerTag)) return true;
            }
            return false;
        }

        public static int AscendingOrder(ModData a, ModData b) {
            // A negative result puts a first: orders 2 and 5 give -3, so a sorts before b.
            return a.Order - b.Order;
        }

        public IEnumerator DownloadPreviewImage() {
            if (imageDownload != null) {
                downloadAlreadyStarted.SetParameter(0, name);
                Debug.Log(downloadAlreadyStarted);
                yield break;
            }
            imageDownload = new WWW(previewImageUrl);
            yield return imageDownload;
            if (imageDownload != null) {
                if (imageDownload.isDone && string.IsNullOrEmpty(imageDownload.error)) {
                    previewImageTexture = imageDownload.texture;
                } else {
                    Debug.LogError("SteamWorkshopItemNode: DownloadPreview: could not load preview image at '" + previewImageUrl + "'\n" + imageDownload.error);
                    // When the download fails, the URL string is tried as a local file path, so a
                    // value that is a path on disk can still yield a texture.
                    LoadLocalPreviewImage();
                }
                if (previewImageTexture != null && PreviewImageChanged != null) {
                    PreviewImageChanged(previewImageTexture);
                }
            }
            // Cleared after every finished attempt, success or failure, so a later call can
            // download again.
            imageDownload = null;
        }

        private void LoadLocalPreviewImage() {
            if (IO.File.Exists(previewImageUrl)) {
                var bytes = IO.File.ReadAllBytes(previewImageUrl);
                // The 2x2 size is only a starting value; LoadImage resizes the texture to the
                // decoded image's dimensions.
                previewImageTexture = new Texture2D(2, 2);
                previewImageTexture.LoadImage(bytes);
            }
        }

        public System.DateTime InstalledTimestamp {
            // Reads through WorkshopItem without a null check, so WorkshopItem must be assigned
            // before this is used.
            get { return workshopItem.InstalledTimestamp; }
        }

        public bool IsLanguage {
            get { return HasTag(LANGUAGE) || HasTag(LANGUAGE_ALT); }
        }
    }
}
