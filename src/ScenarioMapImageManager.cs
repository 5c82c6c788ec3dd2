/*
 * Loads each scenario map image once and caches it by file name. A cache miss reads
 * StreamingAssets/BaseGame/Scenario/MapImages/<name>.png into a texture and stores it before
 * returning.
 */
using System.Collections.Generic;
using System.IO;
using Common;
using UnityEngine;

namespace Game
{
    public class ScenarioMapImageManager
    {
        private readonly Dictionary<string, Texture2D> map = new Dictionary<string, Texture2D>();

        public Texture2D Get(string mapFileName)
        {
            // A cached texture is returned as is; otherwise the matcher's OnNone loads and stores
            // it.
            return map.FindAsOption(mapFileName).MatchExplicit<ReturnOrLoadImage, Texture2D>(new ReturnOrLoadImage(map, mapFileName));
        }

        private readonly struct ReturnOrLoadImage : IFuncOptionMatcher<Texture2D, Texture2D>
        {
            private readonly string mapFileName;
            private readonly Dictionary<string, Texture2D> map;
            public ReturnOrLoadImage(Dictionary<string, Texture2D> map, string mapFileName)
            {
                this.map = map;
                this.mapFileName = mapFileName;
            }

            public Texture2D OnSome(Texture2D texture)
            {
                return texture;
            }

            /// <summary>
            /// Asserts that the file exists and that a texture was created, then stores it so later
            /// calls skip the disk read.
            /// </summary>
            public Texture2D OnNone()
            {
                string filePath = Path.Combine(Application.streamingAssetsPath, "BaseGame/Scenario/MapImages/" + mapFileName + ".png");
                Assertion.Assert(File.Exists(filePath));
                Texture2D texture = StreamingTexturePool.CreateTextureFromFile(filePath);
                Assertion.AssertNotNull(texture);
                map[mapFileName] = texture;
                return texture;
            }
        }
    }
}
