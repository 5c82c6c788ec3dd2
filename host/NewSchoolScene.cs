using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The new school's panel that the title screen's New Game and Sandbox open: the school's
    /// name and motto, the pet selection, Randomize and Start.
    /// </summary>
    public static class NewSchoolScene
    {
        public static void Load()
        {
            var panel = Scene.Create("NewSchoolPanel");
            var root = Scene.Create("Root", panel.transform);
            root.SetActive(true);
            var handler = Scene.Add<SchoolCustomizationHandler>(panel,
                "root", root,
                "nameField", Scene.Child<InputField>(root, "SchoolName"),
                "mottoField", Scene.Child<InputField>(root, "SchoolMotto"));
            // The pet selection is the panel's part.
            GameObject.Find("PetSelection").transform.SetParent(root.transform, false);
            Scene.Child<Button>(root, "Randomize").onClick.AddPersistentListener(handler, "Randomize");
            Scene.Child<Button>(root, "Start").onClick.AddPersistentListener(handler, "StartGame");
            panel.SetActive(true);
        }
    }
}
