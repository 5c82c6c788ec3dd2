using System.Collections.Generic;
using Common;
using Game;
using GoapBrain;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The characters' part of the scene: the characters' sprite sets (the students' too), the
    /// pets' manager with its pet prefab and the pets' domain, the pet's context panel and the new
    /// game's pet selection.
    /// </summary>
    public static class CharactersScene
    {
        /// <summary>The pets' body data: id, kind and number among the pets of its kind.</summary>
        public static readonly (string id, PetType type, byte number)[] PETS =
        {
            ("Dog1", PetType.DOG, 1),
            ("Cat1", PetType.CAT, 1),
        };

        /// <summary>The poses of a pet's body, one sprite set each, named after the pet (Dog1Move).</summary>
        public static readonly string[] POSES = { "Move", "Sleep", "Sit" };

        /// <summary>The thoughts that the bubbles show: a pet's, a subject learned, an unhappy student's need (health by its harm's cause).</summary>
        public static readonly string[] THOUGHTS = { "Love", "Sleep", "PetDog", "PetCat",
            "Language", "Math", "Science", "Art", "History", "PE",
            "Hunger", "Bladder", "Energy", "Fun", "Social", "Hygiene", "Health",
            "HealthFood", "HealthHygiene", "HealthBullying" };

        /// <summary>The pet's clip while it is stroked.</summary>
        public const string PETTED_CLIP = "Petted";

        /// <summary>The pet's goal, and the agent's variable that holds the zone type it hangs out in.</summary>
        public const string PET_GOAL = "HungOut";
        public const string HANGOUT_ZONE_TYPE = "HangoutZoneType";

        public static GameObject Load(Camera worldCamera)
        {
            var root = Scene.Create("Characters");

            var sprites = Scene.Create("CharacterSprites", root.transform);
            Scene.Add<CharacterSpritesManager>(sprites, "spriteSets", SpriteSets(), "sprites", Scene.Add<SpriteDictionary>(sprites, "sprites", SpriteSetSprites()));

            var dataPool = PetBodyDataPool();
            var pets = Scene.Create("PetsRoot", root.transform);
            Scene.Add<PetsManager>(pets,
                "objectPool", Scene.Add<PrefabManager>(pets, "prefabs", new[] { PetPrefab() }),
                "dataPool", dataPool);

            var selection = Scene.Create("PetSelection", root.transform);
            var handler = Scene.Add<PetSelectionHandler>(selection,
                "dataPool", dataPool,
                "previousPortrait", Portrait(selection, "PreviousPet"),
                "currentPortrait", Portrait(selection, "CurrentPet"),
                "nextPortrait", Portrait(selection, "NextPet"),
                "pageLabel", Scene.Child<Text>(selection, "Page"),
                "petLabel", Scene.Child<Text>(selection, "PetLabel"));
            Scene.Child<Button>(selection, "SelectPreviousPet").onClick.AddPersistentListener(handler, "SelectPrevious");
            Scene.Child<Button>(selection, "SelectNextPet").onClick.AddPersistentListener(handler, "SelectNext");

            foreach (var go in new[] { sprites, pets, selection, LoadContextPanel(root, worldCamera) })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// The pets' domain: a pet picks a zone to hang out in, walks there, sits or sleeps there
        /// for a while, and starts again; while a character strokes it, it lies still and plays
        /// its clip until the petter is done, then sits up.
        /// </summary>
        public static GoapDomain PetDomain()
        {
            var domain = new GoapDomain();
            domain.AddConditionResolver("HasPetter", new HasPetter());
            domain.AddConditionResolver("HasHangoutZone", new ResolvePetHangoutZoneType());
            domain.AddAction("GoToHangout")
                .AddPrecondition("HasPetter", false)
                .AddPrecondition("HasHangoutZone", true)
                .AddEffect("AtHangout", true)
                .AddAtomAction(new ChangePetViewToMove())
                .AddAtomAction(new GetPetHangoutZoneType { result = new NamedString(HANGOUT_ZONE_TYPE, null) })
                .AddAtomAction(new MoveToZoneTile { zoneType = new NamedString(HANGOUT_ZONE_TYPE, null) });
            domain.AddAction("HangOut")
                .AddPrecondition("AtHangout", true)
                .AddPrecondition("HasPetter", false)
                .AddEffect(PET_GOAL, true)
                .AddAtomAction(new PetHangout());
            domain.AddAction("BePetted")
                .AddPrecondition("HasPetter", true)
                .AddEffect(PET_GOAL, true)
                .AddAtomAction(new ChangePetViewToSleep())
                .AddAtomAction(new PlayPetAnimation { clipName = new NamedString("clipName", PETTED_CLIP) })
                .AddAtomAction(new StayUntilPetterIsDone())
                .AddAtomAction(new StopPetAnimation())
                .AddAtomAction(new ChangePetViewToSit());
            return domain;
        }

        /// <summary>
        /// The students' stroking of the pet, ahead of their break: out of class, one who is in
        /// the pet's zone while nobody strokes it walks to the pet's tile and strokes it for a
        /// while (the pet lies still until the action ends).
        /// </summary>
        public static GoapDomain AddPetterActions(GoapDomain domain)
        {
            domain.AddConditionResolver("IsSameZoneAsPet", new IsSameZoneAsPet());
            domain.AddConditionResolver("IsPetHasPetter", new IsPetHasPetter());
            domain.AddAction("PlayWithPet")
                .AddPrecondition("IsClassTime", false)
                .AddPrecondition("IsSameZoneAsPet", true)
                .AddPrecondition("IsPetHasPetter", false)
                .AddEffect(StudentsScene.STUDENT_GOAL, true)
                .AddAtomAction(new GetPetTilePosition { result = new NamedIntVector2("PetTile", null) })
                .AddAtomAction(new MoveToTile { target = new NamedIntVector2("PetTile", null) })
                .AddAtomAction(new StartPlayPet())
                .AddAtomAction(new Idle { duration = new NamedFloat("duration", StaffScene.IDLE_DURATION) });
            return domain;
        }

        /// <summary>
        /// A character object with its view, thought bubble and agent: the parts every kind of
        /// character has. The kind adds its own components.
        /// </summary>
        public static GameObject CharacterPrefab(string name, GoapDomain domain, params string[] goals)
        {
            var prefab = Scene.Create(name);
            prefab.AddComponent<SwarmItem>();
            Scene.Add<CharacterView>(prefab, "body", Scene.Child<SpriteRenderer>(prefab, "Body"));
            Scene.Add<Character>(prefab);
            BodiesScene.AddBody(prefab);
            var bubble = Scene.Create("ThoughtBubble", prefab.transform);
            Scene.Add<ThoughtBubbleHandler>(prefab,
                "bubble", bubble,
                "icon", Scene.Child<SpriteRenderer>(bubble, "Icon"),
                "thoughtIcons", Scene.Add<SpriteDictionary>(bubble, "sprites", Blanks(THOUGHTS)));
            Scene.Add<GoapAgent>(prefab, "domain", domain);
            Scene.Add<GoalSelector>(prefab, "goals", goals);
            return prefab;
        }

        private static GameObject PetPrefab()
        {
            var prefab = CharacterPrefab("Pet", PetDomain(), PET_GOAL);
            var animation = prefab.AddComponent<Animation>();
            animation.clip = new AnimationClip { name = PETTED_CLIP, length = 2f };
            Scene.Add<Pet>(prefab, "bodyAnimation", animation);
            return prefab;
        }

        private static PetBodyDataPool PetBodyDataPool()
        {
            var entries = new PetBodyData[PETS.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                var (id, type, number) = PETS[i];
                object entry = new PetBodyData();
                Engine.SetField(entry, "id", id);
                Engine.SetField(entry, "type", type);
                Engine.SetField(entry, "sequenceNumber", number);
                Engine.SetField(entry, "moveSetId", id + "Move");
                Engine.SetField(entry, "sleepSetId", id + "Sleep");
                Engine.SetField(entry, "sitSetId", id + "Sit");
                entries[i] = (PetBodyData)entry;
            }
            var pool = ScriptableObject.CreateInstance<PetBodyDataPool>();
            Engine.SetField(pool, "entries", entries);
            return pool;
        }

        /// <summary>Each pet pose's sprite set: a sprite for each way the pet faces (Dog1MoveDown, ...).</summary>
        private static CharacterSpriteSet[] SpriteSets()
        {
            var sets = new List<CharacterSpriteSet>();
            foreach (string setId in SpriteSetIds())
            {
                var set = new CharacterSpriteSet();
                Engine.SetField(set, "id", setId);
                Engine.SetField(set, "spriteIds", new[] { setId + "Down", setId + "Right", setId + "Up", setId + "Left" });
                sets.Add(set);
            }
            return sets.ToArray();
        }

        private static Sprite[] SpriteSetSprites()
        {
            var names = new List<string>();
            foreach (string setId in SpriteSetIds())
            {
                names.AddRange(new[] { setId + "Down", setId + "Right", setId + "Up", setId + "Left" });
            }
            return Blanks(names.ToArray());
        }

        /// <summary>The pets' poses, the students' parts and the staff's.</summary>
        private static IEnumerable<string> SpriteSetIds()
        {
            foreach (var pet in PETS)
            {
                foreach (string pose in POSES)
                {
                    yield return pet.id + pose;
                }
            }
            foreach (string setId in StudentsScene.SpriteSetIds())
            {
                yield return setId;
            }
            foreach (string setId in StaffScene.SpriteSetIds())
            {
                yield return setId;
            }
        }

        /// <summary>Missing art: blank sprites with the given names.</summary>
        private static Sprite[] Blanks(string[] names)
        {
            var sprites = new Sprite[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                sprites[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                sprites[i].name = names[i];
            }
            return sprites;
        }

        private static PetUiPortrait Portrait(GameObject parent, string name)
        {
            var portrait = Scene.Create(name, parent.transform);
            var display = Scene.Add<PetUiPortrait>(portrait,
                "portrait", Scene.Add<CharacterUiPortrait>(portrait, "body", Scene.Child<Image>(portrait, "Body")));
            portrait.SetActive(true);
            return display;
        }

        /// <summary>
        /// The panel that a click on a pet opens at the pointer: the pet's name, to rename it, and
        /// a close button. It is closed until then.
        /// </summary>
        private static GameObject LoadContextPanel(GameObject root, Camera worldCamera)
        {
            var panel = Scene.Create("PetContextPanel", root.transform);
            var content = Scene.Create("PetContext", panel.transform);
            var nameField = Scene.Child<InputField>(content, "PetName");
            var close = Scene.Child<Button>(content, "ClosePetContext");
            Scene.Add<DispatchSignalOnPointerClick>(close.gameObject, "signalName", GameSignals.CLOSE_PET_CONTEXT_PANEL.Name, "uiElement", close);
            var contextPanel = Scene.Add<PetContextPanel>(panel,
                "pointerInput", Scene.Add<CameraPointerInput>(panel, "referenceCamera", worldCamera),
                "panelHandler", Scene.Add<GuiPanelHandler>(panel, "root", content),
                "petNameField", nameField);
            nameField.onValueChanged.AddPersistentListener(contextPanel, "PetName");
            return panel;
        }
    }
}
