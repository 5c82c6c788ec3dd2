/*
 * Keeps a capped rotation of autosave files in the Saves folder under the persistent data path.
 * ResolveAutosaveFiles must run first: it sorts the folder newest first and caches matching xml
 * autosaves up to AUTO_SAVE_COUNT. ResolveNewAutosaveFilename works from that cache, deleting the
 * oldest cached file once the cap is reached. It then builds a name from a four-parameter format
 * filled with the autosave prefix, school name, year and day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using UnityEngine;

namespace Game
{
    public class AutosaveHandler
    {
        private static readonly IntGameVariable AUTO_SAVE_COUNT = new IntGameVariable("AutoSaveCount");

        private const string AUTOSAVE = "AUTOSAVE";
        /// <summary>
        /// Created on the first scan and reused by every later scan.
        /// </summary>
        private Comparison<FileInfo> lastWriteComparison;

        private readonly Func<FileInfo, bool> identifyAutoSaveFunc;
        private readonly List<FileInfo> autosaveFiles = new List<FileInfo>();
        private readonly FormattedText filename;
        private readonly List<FileInfo> sortedFiles = new List<FileInfo>();

        /// <summary>
        /// The default filter accepts every file, so only the xml extension, the AUTOSAVE prefix
        /// and the name length decide.
        /// </summary>
        public AutosaveHandler(string filenameFormat) : this(filenameFormat, (FileInfo a) => true)
        {
        }

        public AutosaveHandler(string filenameFormat, Func<FileInfo, bool> identifyAutoSaveFunc)
        {
            filename = new FormattedText(filenameFormat, 4);
            this.identifyAutoSaveFunc = identifyAutoSaveFunc;
        }

        public void ResolveAutosaveFiles()
        {
            autosaveFiles.Clear();
            sortedFiles.Clear();

            DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/Saves");
            FileInfo[] files = dir.GetFiles();

            sortedFiles.AddRange(files);
            if (lastWriteComparison == null)
            {
                lastWriteComparison = LastWriteComparison;
            }
            sortedFiles.Sort(lastWriteComparison);
            foreach (FileInfo file in sortedFiles)
            {
                if (file.Extension.Contains("xml") && file.Name.StartsWith(AUTOSAVE) && identifyAutoSaveFunc.Invoke(file))
                {
                    // Rejects names no longer than the prefix plus one character: AUTOSAVE.xml
                    // gives AUTOSAVE (8 chars) and is skipped, while AUTOSAVE_x.xml gives 10 chars
                    // and is kept.
                    if (GetSlotDisplayName(file).Length > AUTOSAVE.Length + 1)
                    {
                        autosaveFiles.Add(file);
                    }
                }

                // Because the list is sorted newest first, stopping at the cap keeps the newest
                // autosaves.
                if (autosaveFiles.Count >= AUTO_SAVE_COUNT.Value)
                {
                    break;
                }
            }
        }

        private static int LastWriteComparison(FileInfo a, FileInfo b)
        {
            // Arguments are swapped so that later write times sort first.
            return b.LastWriteTime.CompareTo(a.LastWriteTime);
        }

        private static string GetSlotDisplayName(FileInfo file)
        {
            return file.Name.Replace(".xml", string.Empty);
        }

        public string ResolveNewAutosaveFilename()
        {
            // Below the cap nothing is deleted; the cached list is not updated here, so it
            // reflects the last scan.
            if (autosaveFiles.Count < AUTO_SAVE_COUNT.Value)
            {
                return ResolveFilename();
            }

            // Finds the cached file with the earliest write time; on a tie the earlier list entry
            // is kept.
            FileInfo targetFile = null;
            for (int i = 0; i < autosaveFiles.Count; i++)
            {
                if (targetFile == null)
                {
                    targetFile = autosaveFiles[i];
                }
                else if (autosaveFiles[i].LastWriteTime < targetFile.LastWriteTime)
                {
                    targetFile = autosaveFiles[i];
                }
            }

            if (targetFile != null)
            {
                targetFile.Delete();
            }

            return ResolveFilename();
        }

        private string ResolveFilename()
        {
            // Slots 0 to 3 match the four parameters declared in the constructor; invalid
            // file-name characters are trimmed from the school name.
            filename.SetParameter(0, AUTOSAVE);

            string schoolName = TextUtils.TrimInvalidFileNameCharacters(GameQueries.GET_SCHOOL_NAME.Execute());
            filename.SetParameter(1, schoolName);
            filename.SetParameter(2, GameQueries.GET_YEAR.Execute().ToString());
            filename.SetParameter(3, GameQueries.GET_DAY.Execute().ToString());
            return filename.ToString();
        }
    }
}
