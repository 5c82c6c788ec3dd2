// Stand-in for the StandaloneFileBrowser asset (SFB): no dialog can be shown here, so the host or
// a test picks beforehand the files that the player picks in the next open-file panel. The panel
// offers only files that match one of its filters, as the dialog does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        private static string[] picked = Array.Empty<string>();

        static StandaloneFileBrowser()
        {
            Engine.Cleared += () => picked = Array.Empty<string>();
        }

        /// <summary>The files the player picks in the next panel; none is a cancelled panel.</summary>
        public static void Pick(params string[] paths)
        {
            picked = paths;
        }

        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            var files = new List<string>();
            foreach (string path in picked)
            {
                string extension = Path.GetExtension(path).TrimStart('.');
                if (Array.Exists(extensions, filter => Array.IndexOf(filter.Extensions, extension) >= 0) && (multiselect || files.Count == 0))
                {
                    files.Add(path);
                }
            }
            picked = Array.Empty<string>();
            return files.ToArray();
        }
    }
}
