namespace Game
{
    /// <summary>
    /// The full path of a save file, as SET_LOADING_SAVE_FILE_NAME gives the one being loaded.
    /// </summary>
    public readonly struct FilePathParameter
    {
        public readonly string Path;

        public FilePathParameter(string path)
        {
            Path = path;
        }
    }
}
