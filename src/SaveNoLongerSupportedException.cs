using System;

namespace Game
{
    /// <summary>
    /// A save written by a build older than PersistenceManager.LAST_SUPPORTED_BUILD.
    /// </summary>
    public class SaveNoLongerSupportedException : Exception
    {
        public SaveNoLongerSupportedException() : base("The save file's build is no longer supported")
        {
        }
    }
}
