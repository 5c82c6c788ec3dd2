/*
 * Manages quicksave files in the Saves folder under Application.persistentDataPath.
 * ResolveQuickSaveFiles lists that folder newest first and keeps up to QuickSaveCount quicksave
 * files. ResolveNewQuickSaveFilename then builds a name from the school, year and day. Once the
 * limit is reached, it first deletes the oldest kept quicksave so the new one takes its slot. It
 * reads the list the first method filled, so resolve before asking for a name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using UnityEngine;

namespace Game
{
    // Responsible with quicksaves, resolving them / managing quicksaves
    public class QuickSaveHandler
    {
        private static readonly IntGameVariable QUICK_SAVE_COUNT = new IntGameVariable("QuickSaveCount");

        private const string QUICK_SAVE = "QUICKSAVE";

        // NOTE: Here is where you add new parameters ( must be the same number as the one in StringParameters )
        private const string QUICK_SAVE_FORMAT = "{0} {1} Y{2} D{3}";

        // Containts only the latest fils marked as quicksave
        private readonly List<FileInfo> quickSaveFiles = new List<FileInfo>();
        // Containts all files sorted desc by time
        private readonly List<FileInfo> sortedFiles = new List<FileInfo>();
        private readonly FormattedText filenameFormat = new FormattedText(QUICK_SAVE_FORMAT, 4);

        /// <summary>
        /// Created once from LastWriteComparison and reused by every Sort.
        /// </summary>
        private Comparison<FileInfo> lastWriteComparison;

        public void ResolveQuickSaveFiles()
        {
            quickSaveFiles.Clear();
            sortedFiles.Clear();

            // DirectoryInfo.GetFiles throws DirectoryNotFoundException when the Saves folder does
            // not exist.
            DirectoryInfo di = new DirectoryInfo(Application.persistentDataPath + "/Saves");
            sortedFiles.AddRange(di.GetFiles());

            if (lastWriteComparison == null)
            {
                lastWriteComparison = LastWriteComparison;
            }

            sortedFiles.Sort(lastWriteComparison);

            // Find the quicksave files
            foreach (var file in sortedFiles)
            {
                // Extension includes the leading dot, so Contains matches ".xml"; the QUICKSAVE
                // prefix test is case-sensitive.
                if (file.Extension.Contains("xml") && file.Name.StartsWith(QUICK_SAVE))
                {
                    quickSaveFiles.Add(file);
                }

                // The limit is checked after every file, not just after matches, so scanning stops
                // as soon as enough quicksaves are found.
                if (quickSaveFiles.Count >= QUICK_SAVE_COUNT.Value)
                    break;
            }
        }

        private static int LastWriteComparison(FileInfo a, FileInfo b)
        {
            // The arguments are swapped so that newer files sort first.
            return b.LastWriteTime.CompareTo(a.LastWriteTime);
        }

        public string ResolveNewQuickSaveFilename()
        {
            string schoolName = TextUtils.TrimInvalidFileNameCharacters(GameQueries.GET_SCHOOL_NAME.Execute());

            // For example, school "Oak", year 3 and day 12 give "QUICKSAVE Oak Y3 D12"; no
            // extension is added here.
            if (quickSaveFiles.Count < QUICK_SAVE_COUNT.Value)
            {
                filenameFormat.SetParameter(0, QUICK_SAVE);
                filenameFormat.SetParameter(1, schoolName);
                filenameFormat.SetParameter(2, GameQueries.GET_YEAR.Execute().ToString());
                filenameFormat.SetParameter(3, GameQueries.GET_DAY.Execute().ToString());
                return filenameFormat.ToString();
            }

            FileInfo oldestSave = null;
            // There is more files than this so we have to find the oldest and overwrite it
            for (int i = 0; i < quickSaveFiles.Count; i++)
            {
                if (oldestSave == null)
                {
                    oldestSave = quickSaveFiles[i];
                    continue;
                }

                if (quickSaveFiles[i].LastWriteTime < oldestSave.LastWriteTime)
                {
                    oldestSave = quickSaveFiles[i];
                }
            }

            // The null check covers an empty list, which happens when QuickSaveCount is zero or
            // less.
            oldestSave?.Delete();

            filenameFormat.SetParameter(0, QUICK_SAVE);
            filenameFormat.SetParameter(1, schoolName);
            filenameFormat.SetParameter(2, GameQueries.GET_YEAR.Execute().ToString());
            filenameFormat.SetParameter(3, GameQueries.GET_DAY.Execute().ToString());
            return filenameFormat.ToString();
        }
    }
}
