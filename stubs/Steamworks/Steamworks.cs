// Stand-in for Steamworks.NET and its SteamManager script. The Steam client runs on this machine as
// a folder that the host sets (LocalSteam.folder; a temp folder in tests); without a folder Steam is
// not running and the calls throw, as Steamworks.NET does when it is not initialized. Achievements
// are kept in a file in that folder; the user's persona name in its PersonaName.txt (the machine's
// user name when the file is missing).
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>Steamworks.NET's SteamManager script: Steam is up when the local client has a folder.</summary>
public static class SteamManager
{
    public static bool Initialized => Steamworks.LocalSteam.folder != null;
}

namespace Steamworks
{
    /// <summary>Not part of Steamworks: where the local Steam client keeps its data.</summary>
    public static class LocalSteam
    {
        public static string folder { get; set; }

        /// <summary>A path in the client's folder; throws when Steam is not running.</summary>
        internal static string PathOf(string name)
        {
            if (folder == null)
            {
                throw new InvalidOperationException("Steamworks is not initialized.");
            }
            return Path.Combine(folder, name);
        }
    }

    /// <summary>The signed-in user's profile.</summary>
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            string path = LocalSteam.PathOf("PersonaName.txt");
            return File.Exists(path) ? File.ReadAllText(path).Trim() : Environment.UserName;
        }
    }

    public enum EUGCQuery
    {
        k_EUGCQuery_RankedByVote = 0,
    }

    [Serializable]
    public struct PublishedFileId_t
    {
        public ulong m_PublishedFileId;

        public PublishedFileId_t(ulong value)
        {
            m_PublishedFileId = value;
        }
    }

    public struct SteamUGCDetails_t
    {
        /// <summary>The item's tags, separated by commas.</summary>
        public string m_rgchTags;
    }

    /// <summary>
    /// The user's achievements. Every name counts as a defined achievement; changes are kept in
    /// memory and written to the client's Achievements.txt by StoreStats.
    /// </summary>
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();
        private static string loadedFrom;

        private static HashSet<string> Achieved
        {
            get
            {
                string path = LocalSteam.PathOf("Achievements.txt");
                if (loadedFrom != path)
                {
                    loadedFrom = path;
                    achieved.Clear();
                    if (File.Exists(path))
                    {
                        achieved.UnionWith(File.ReadAllLines(path));
                    }
                }
                return achieved;
            }
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = Achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            Achieved.Add(pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            Achieved.Remove(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            HashSet<string> names = Achieved;
            Directory.CreateDirectory(LocalSteam.folder);
            File.WriteAllLines(loadedFrom, names);
            return true;
        }
    }
}
