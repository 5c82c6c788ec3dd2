/*
 * A serializable record of one mod under local development. JsonUtility reads and writes it as
 * ModData.json through its [SerializeField] fields. The preview texture is not serialized and is
 * loaded separately. Tags are held as a list and also offered as one comma-joined string for
 * display.
 */
namespace Game {
    using System.Collections.Generic;
    using System.Text;
    using Steamworks;
    using UnityEngine;

    [System.Serializable]
    public class ModDevelopmentData {
        /// <summary>
        /// A shared static buffer reused by every UnrollTags call and cleared at the start of each
        /// one. Only the returned string is valid, and two calls must not run at the same time.
        /// </summary>
        private static StringBuilder UNROLLED_TAGS = new StringBuilder();

        [SerializeField] private string folderName;
        [SerializeField] private string name;
        [SerializeField] private string version;
        [SerializeField] private string description;
        [SerializeField] private string previewImagePath;
        [SerializeField] private string fullFolderPath;
        [SerializeField] private List<string> tags;
        /// <summary>
        /// A random id given to the mod while it is unpublished so it can be subscribed to locally.
        /// ModDevelopmentHandler assigns it and draws a new one when it is zero or already held by
        /// another loaded entry.
        /// </summary>
        [SerializeField] private ulong temporarySteamId;
        [SerializeField] private PublishedFileId_t publishedFileId;

        private Texture2D previewImageTexture;

        public const char TAG_SEPARATOR = ',';

        public string Name {
            get { return name; }
            set { name = value; }
        }

        public string Version {
            get { return version; }
            set { version = value; }
        }

        public string Description {
            get { return description; }
            set { description = value; }
        }

        public string PreviewImagePath {
            get { return previewImagePath; }
            set { previewImagePath = value; }
        }

        public string FolderName {
            get { return folderName; }
            set { folderName = value; }
        }

        public string FullFolderPath {
            get { return fullFolderPath; }
            set { fullFolderPath = value; }
        }

        public Texture2D PreviewImageTexture {
            get { return previewImageTexture; }
            set { previewImageTexture = value; }
        }

        public PublishedFileId_t PublishedFileId {
            get { return publishedFileId; }
            set { publishedFileId = value; }
        }

        public ulong TemporarySteamId {
            get { return temporarySteamId; }
            set { temporarySteamId = value; }
        }

        public List<string> Tags {
            get { return tags; }
            set { tags = value; }
        }

        private static string UnrollTags(List<string> tags) {
            // A null list gives an empty string. ["Map", "Language"] becomes "Map,Language": a
            // separator goes between items but not after the last one.
            if (tags == null) return string.Empty;
            UNROLLED_TAGS.Remove(0, UNROLLED_TAGS.Length);
            for (int i = 0; i < tags.Count; i++) {
                UNROLLED_TAGS.Append(tags[i]);
                if (i < tags.Count - 1) {
                    UNROLLED_TAGS.Append(TAG_SEPARATOR);
                }
            }
            return UNROLLED_TAGS.ToString();
        }

        public string UnrolledTags {
            get { return UnrollTags(tags); }
        }
    }
}
