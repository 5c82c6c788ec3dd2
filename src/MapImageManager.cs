using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The map preview images of one StreamingAssets folder, made once per file and kept. The game
    /// ships no art here, so each is a blank placeholder named after its file.
    /// </summary>
    public class MapImageManager
    {
        private readonly string folder;
        private readonly string extension;
        private readonly Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();

        public MapImageManager(string folder, string extension)
        {
            this.folder = folder;
            this.extension = extension;
        }

        public Texture2D Get(string fileName)
        {
            if (!images.TryGetValue(fileName, out Texture2D image))
            {
                image = new Texture2D(2, 2) { name = folder + "/" + fileName + "." + extension };
                images[fileName] = image;
            }
            return image;
        }
    }
}
