using Common;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The world's part of the scene: the world camera, the clouds over the lot, the footprints on
    /// worn ground and its saving, the game's theme colours and icons, and the loading screen's
    /// random art.
    /// </summary>
    public static class WorldScene
    {
        public const float WORLD_CAMERA_SIZE = 1f;

        /// <summary>The theme's colours, by the ids that the game asks for.</summary>
        public static readonly (string id, Color color)[] THEME_COLORS =
        {
            ("FundsText", new Color(0.2f, 0.6f, 0.2f)),
            ("PositiveText", new Color(0.1f, 0.45f, 0.8f)),
        };

        /// <summary>The theme's icons (blank art), by the ids that the game asks for.</summary>
        public static readonly string[] THEME_ICONS = { "Cashflow", "Delinquency", "Food", "Funds", "Graduate", "Sanitation" };

        /// <summary>The loading screen's art, under the streaming assets.</summary>
        public const string LOADING_ART_PATH = "/BaseGame/Images/LoadingScreens/";
        public static readonly string[] LOADING_ART_FILES = { "School1.png", "School2.png" };

        public static GameObject Load()
        {
            var root = Scene.Create("World");

            var camera = Scene.Create("WorldCamera", root.transform);
            camera.AddComponent<Camera>().orthographicSize = WORLD_CAMERA_SIZE;

            // The quad shows once the lot's grid is ready.
            var clouds = Scene.Create("Clouds", root.transform);
            var quad = Scene.Child<MeshRenderer>(clouds, "CloudsQuad");
            quad.gameObject.SetActive(false);
            Scene.Add<CloudsHandler>(clouds, "quad", quad, "material", new Material { name = "Clouds" });

            var footprints = Scene.Create("Footprints", root.transform);
            Scene.Add<FootprintsHandler>(footprints);
            var unpavedGround = Scene.Create("UnpavedGroundHandler", root.transform);
            Scene.Add<UnpavedGroundHandler>(unpavedGround);

            var theme = Scene.Create("GameTheme", root.transform);
            var colors = new ColorDictionary.Entry[THEME_COLORS.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = new ColorDictionary.Entry { id = THEME_COLORS[i].id, color = THEME_COLORS[i].color };
            }
            var icons = new Sprite[THEME_ICONS.Length];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                icons[i].name = THEME_ICONS[i];
            }
            Scene.Add<GameThemeHandler>(theme,
                "colorDictionary", Scene.Add<ColorDictionary>(theme, "entries", colors),
                "iconDictionary", Scene.Add<SpriteDictionary>(theme, "sprites", icons));

            // A new picture each time the loading screen opens, freed when the title screen closes.
            var loadingArt = Scene.Create("LoadingScreenArt", root.transform);
            Scene.Add<RandomImageOnSignal>(loadingArt,
                "image", loadingArt.AddComponent<RawImage>(),
                "basePath", LOADING_ART_PATH,
                "fileNames", LOADING_ART_FILES,
                "signal", GameSignals.OPEN_LOADING_ANIMATION_SCREEN.Name,
                "destroySignal", GameSignals.CLOSE_TITLE_SCREEN.Name);

            foreach (var go in new[] { camera, clouds, footprints, unpavedGround, theme, loadingArt })
            {
                go.SetActive(true);
            }
            return root;
        }
    }
}
