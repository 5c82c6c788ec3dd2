/*
 * Indexes the .xml files in the Saves folder under persistent data by display name, which is the
 * file name without ".xml". Repopulate rebuilds the map from disk. Lookups and Delete read only
 * that map, so they reflect the last Repopulate.
 */
using System.Collections.Generic;
using System.IO;
using Common;
using UnityEngine;

namespace Game
{
    public class SaveFilesManager
    {
        private const string PATH_SUFFIX = "/Saves";
        private const string FILE_EXTENSION = "xml";

        private readonly Dictionary<string, FileInfo> fileMap = new Dictionary<string, FileInfo>();

        public void Repopulate()
        {
            fileMap.Clear();

            var directory = new DirectoryInfo(Application.persistentDataPath + PATH_SUFFIX);
            // With no folder yet, the map stays empty.
            if (!directory.Exists)
            {
                return;
            }

            foreach (var fileInfo in directory.GetFiles())
            {
                // Extension includes the dot and is matched by containment, so ".xml" passes. If
                // two files share a display name, the later one found wins.
                if (fileInfo.Extension.Contains(FILE_EXTENSION))
                {
                    string displayName = ResolveDisplayName(fileInfo.Name);
                    fileMap[displayName] = fileInfo;
                }
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a name not in the map; Contains
        /// can check first.
        /// </summary>
        public FileInfo GetFile(string name)
        {
            return fileMap[name];
        }

        public static string ResolveDisplayName(string filename)
        {
            return filename.Replace(".xml", string.Empty);
        }

        public IEnumerable<FileInfo> Files
        {
            get { return fileMap.Values;  }
        }

        public bool Contains(string fileName)
        {
            return fileMap.ContainsKey(fileName);
        }

        /// <summary>
        /// Deletes the file on disk and drops its entry only when Find returns one; an unknown name
        /// changes nothing.
        /// </summary>
        public void Delete(string fileName)
        {
            var info = fileMap.Find(fileName);
            if (info != null)
            {
                info.Delete();
                fileMap.Remove(fileName);
            }
        }
    }
}
