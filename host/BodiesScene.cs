using System;
using System.IO;
using Com.LuisPedroFonseca.ProCamera2D;
using Common;
using Game;
using GoapBrain;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The bodies' and objects' part of the scene: the objects' views (the pool's, the court's,
    /// the chalkboard's and the oval track's, the tile pictures' renderer and its sprite manager),
    /// the character slots, the use counts, the chalkboards, the oval track's lanes, the bodies'
    /// atlas, the character selection with its hover indicator and the camera's following of the
    /// selected character; and the characters' bodies, their pool and oval track periods, the
    /// track's instructor and the office staff's work at their desk.
    /// </summary>
    public static class BodiesScene
    {
        /// <summary>The clip that an office staff member's body plays at its desk.</summary>
        public const string WORK_CLIP = "Typing";

        /// <summary>The slot at the desk that an office staff member remembers.</summary>
        public const string DESK_SLOT = "OfficeDesk";

        /// <summary>How long a student jogs its lane, in game minutes, before it plans again.</summary>
        public const float JOG_MINUTES = 30f;

        public static GameObject Load(GameObject world, GameObject students)
        {
            var root = Scene.Create("Bodies");

            var sprites = Scene.Create("SpriteManager", root.transform);
            var spriteManager = Scene.Add<Unify.SpriteManager>(sprites);
            var views = Scene.Create("TileItemViews", root.transform);
            var singleSprite = ScriptableObject.CreateInstance(Scene.ResolveType("Game.SingleSpriteRenderer"));
            singleSprite.name = "SingleSpriteRenderer";
            var renderers = Array.CreateInstance(Scene.ResolveType("Game.TileRenderer"), 1);
            renderers.SetValue(singleSprite, 0);
            Scene.Add<TileItemViewManager>(views,
                "prefabs", new[] { PoolView(), CourtView(), ChalkboardView(), ObjectView("OvalTrack"), EmptySprite(spriteManager) },
                "renderers", renderers);

            var slots = Scene.Create("CharacterSlotManager", root.transform);
            Scene.Add<CharacterSlotManager>(slots);
            var useCounts = Scene.Create("UseCountTrackerManager", root.transform);
            Scene.Add<UseCountTrackerManager>(useCounts, "objectIds", new[] { "AdminTable" });
            var chalkboards = Scene.Create("ChalkboardManager", root.transform);
            Scene.Add<ChalkboardManager>(chalkboards, "objectIds", new[] { "Chalkboard" });

            var track = Scene.Create("OvalTrackWaypointDataSystem", root.transform);
            string lanes = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "BaseGame/Data/OvalTrackWaypoints.json"));
            Scene.Add<OvalTrackWaypointDataSystem>(track, "waypointsJson", new TextAsset(lanes));

            // The bodies' atlas: the court stand's two halves side by side.
            var atlas = new TiledTexture();
            Engine.SetField(atlas, "name", "Bodies");
            Engine.SetField(atlas, "columns", 2);
            Engine.SetField(atlas, "rows", 1);
            Engine.SetField(atlas, "tiles", new[] { "BasketballStandMin", "BasketballStandMax" });
            var textures = Scene.Create("TiledTexturePool", root.transform);
            Scene.Add<TiledTexturePool>(textures, "textures", new[] { atlas });

            var selection = Scene.Create("CharacterSelectionHandler", root.transform);
            var indicator = Scene.Create("HoverIndicator", selection.transform);
            indicator.AddComponent<SpriteRenderer>();
            Scene.Add<CharacterSelectionHandler>(selection,
                "referenceCameraName", BuildingScene.WORLD_CAMERA,
                "selectionIndicator", indicator,
                "selectedCharacterDisplay", students.GetComponentInChildren<SelectedCharacterDisplay>(),
                "inputProcessor", Scene.Add<InputProcessor>(selection));

            // The camera's pan target, the first of its targets, which a followed character replaces.
            Transform camera = null;
            foreach (Transform child in world.transform)
            {
                camera = child.name == BuildingScene.WORLD_CAMERA ? child : camera;
            }
            var panTarget = Scene.Create("CameraPanTarget", root.transform);
            camera.GetComponent<ProCamera2D>().CameraTargets.Add(new CameraTarget { TargetTransform = panTarget.transform });
            var follow = Scene.Create("CharacterCameraFollowListener", root.transform);
            Scene.Add<CharacterCameraFollowListener>(follow);

            foreach (var go in new[] { sprites, views, slots, useCounts, chalkboards, track, textures, selection, panTarget, follow })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// A character's body: its clips (a looped one, blank), its shadow and the collider that
        /// the pointer hits.
        /// </summary>
        public static void AddBody(GameObject prefab)
        {
            GameObject body = null;
            foreach (Transform child in prefab.transform)
            {
                body = child.name == "Body" ? child.gameObject : body;
            }
            var animation = body.AddComponent<Animation>();
            animation.clip = new AnimationClip { name = WORK_CLIP, length = 1f, wrapMode = WrapMode.Loop };
            Scene.Add<BodyAnimation>(prefab, "cachedAnimation", animation, "bodyTransform", body.transform);
            Engine.SetField(prefab.GetComponent<CharacterView>(), "shadow", Scene.Child<SpriteRenderer>(prefab, "Shadow"));
            var collider = prefab.AddComponent<BoxCollider2D>();
            collider.offset = new Vector2(0f, 0.5f);
            collider.size = new Vector2(0.5f, 1f);
        }

        /// <summary>A student's oval track traversal (its lane and waypoint).</summary>
        public static void AddStudent(GameObject prefab)
        {
            Scene.Add<OvalTrackTraversal>(prefab);
        }

        /// <summary>
        /// The students' PE periods at an oval track (begin a traversal, walk to the lane's
        /// waypoint and jog the lane) and at a pool (walk into the pool zone, get in and swim for
        /// the period, get out).
        /// </summary>
        public static GoapDomain AddStudentActions(GoapDomain domain, string inClassGoal)
        {
            domain.AddConditionResolver("IsOvalTrackPeriod", new IsScheduledAtZoneType { zoneType = new NamedString("zoneType", ZoneType.OVAL_TRACK.Id) });
            domain.AddConditionResolver("IsPoolPeriod", new IsScheduledAtZoneType { zoneType = new NamedString("zoneType", ZoneType.POOL.Id) });
            var waypointTile = new Common.NamedIntVector2("OvalWaypointTile", new Common.Math.IntVector2(0, 0));
            var waypoint = new NamedVector3("OvalWaypoint", Vector3.zero);
            domain.AddAction("JogAtOvalTrack")
                .AddPrecondition("IsOvalTrackPeriod", true)
                .AddEffect(inClassGoal, true)
                .AddAtomAction(new BeginOvalTrackTraversal())
                .AddAtomAction(new GetCoordinateAtCurrentOvalWaypoint { result = waypointTile })
                .AddAtomAction(new MoveToTile { target = waypointTile })
                .AddAtomAction(new GetCurrentOvalWaypointPosition { result = waypoint })
                .AddAtomAction(new MoveToPosition { target = waypoint })
                .AddAtomAction(new JogAtOval { jogWorldDuration = new NamedFloat("jogWorldDuration", JOG_MINUTES) });
            domain.AddAction("SwimInPool")
                .AddPrecondition("IsPoolPeriod", true)
                .AddEffect(inClassGoal, true)
                .AddAtomAction(new MoveToZoneTile { zoneType = new NamedString("zoneType", ZoneType.POOL.Id) })
                .AddAtomAction(new GetIntoPool())
                .AddAtomAction(new StayForCurrentEntry())
                .AddAtomAction(new GetOutFromPool());
            return domain;
        }

        /// <summary>A teacher in a period at an oval track stands at the track's centre for it.</summary>
        public static GoapDomain AddTeacherActions(GoapDomain domain, string goal)
        {
            domain.AddConditionResolver("IsOvalTrackPeriod", new IsScheduledAtZoneType { zoneType = new NamedString("zoneType", ZoneType.OVAL_TRACK.Id) });
            var centre = new NamedVector3("OvalTrackCentre", Vector3.zero);
            domain.AddAction("InstructAtOvalTrack")
                .AddPrecondition("IsOvalTrackPeriod", true)
                .AddEffect(goal, true)
                .AddAtomAction(new GetOvalTrackInstructorPosition { result = centre })
                .AddAtomAction(new MoveToPosition { target = centre })
                .AddAtomAction(new StayForCurrentEntry());
            return domain;
        }

        /// <summary>
        /// The office staff's work: at the desk of their office (its slot, which they remember),
        /// their body plays its clip while they work, and the desk counts a use.
        /// </summary>
        public static GoapAction AddDeskWork(GoapDomain domain, GoapAction work)
        {
            domain.AddConditionResolver("HasOfficeDesk", new HasObjectInOffice
            {
                ObjectToCheck = new NamedString("ObjectToCheck", "AdminTable"),
                UseObjectSlotInsteadOfPosition = new NamedBool("UseObjectSlotInsteadOfPosition", true),
                SlotId = new NamedString("SlotId", DESK_SLOT),
                ObjectPosition = new Common.NamedIntVector2("ObjectPosition", new Common.Math.IntVector2(0, 0))
            });
            return work.AddPrecondition("HasOfficeDesk", true)
                .AddAtomAction(new MoveToRememberedSlot { slotId = new NamedString("slotId", DESK_SLOT) })
                .AddAtomAction(Create("Game.PlayLoopedBodyAnimation", "clipName", new NamedString("clipName", WORK_CLIP)))
                .AddAtomAction(new IncrementUseCount { objectNames = new NamedString("objectNames", "AdminTable") });
        }

        /// <summary>The end of the desk work: the body stops its clip.</summary>
        public static GoapAction EndDeskWork(GoapAction work)
        {
            return work.AddAtomAction(Create("Game.StopBodyAnimation"));
        }

        /// <summary>An atom action of the game's own (internal) kinds, with its properties.</summary>
        private static GoapAtomAction Create(string typeName, params object[] properties)
        {
            Type type = Scene.ResolveType(typeName);
            var action = (GoapAtomAction)Activator.CreateInstance(type, true);
            for (int i = 0; i < properties.Length; i += 2)
            {
                type.GetProperty((string)properties[i]).SetValue(action, properties[i + 1]);
            }
            return action;
        }

        private static GameObject ObjectView(string itemId)
        {
            var prefab = Scene.Create(itemId);
            prefab.AddComponent<ObjectSpriteView>();
            return prefab;
        }

        /// <summary>The pool's view: its lane dividers, each with its animation.</summary>
        private static GameObject PoolView()
        {
            var prefab = ObjectView("Pool");
            var dividers = new PackedSpriteWrapper[3];
            var animations = new ObjectSpriteAnimation[3];
            for (int i = 0; i < dividers.Length; i++)
            {
                var divider = Scene.Create("Divider" + (i + 1), prefab.transform);
                divider.transform.localPosition = new Vector3(0f, 0.25f * (i - 1), -0.01f * (i + 1));
                dividers[i] = divider.AddComponent<PackedSpriteWrapper>();
                animations[i] = Scene.Add<ObjectSpriteAnimation>(divider, "loopedAnimation", "Ripple");
                divider.SetActive(true);
            }
            Scene.Add<SwimmingPoolView>(prefab, "objectSpriteView", prefab.GetComponent<ObjectSpriteView>(), "dividers", dividers, "animations", animations);
            return prefab;
        }

        /// <summary>The court's view: its two stands, at each end.</summary>
        private static GameObject CourtView()
        {
            var prefab = ObjectView("BasketballCourt");
            var stands = new PackedSpriteWrapper[2];
            for (int i = 0; i < stands.Length; i++)
            {
                var stand = Scene.Create("Stand" + (i + 1), prefab.transform);
                stand.transform.localPosition = new Vector3(i == 0 ? -2f : 2f, 0f, 0f);
                stands[i] = stand.AddComponent<PackedSpriteWrapper>();
                Scene.Add<BasketballStandView>(stand, "handle", stand.AddComponent<SpriteHandleWrapper>());
                stand.SetActive(true);
            }
            Scene.Add<BasketballCourtView>(prefab, "parentView", prefab.GetComponent<ObjectSpriteView>(), "stands", stands);
            return prefab;
        }

        private static GameObject ChalkboardView()
        {
            var prefab = ObjectView("Chalkboard");
            Scene.Add<ObjectSpriteAnimation>(prefab, "loopedAnimation", "Written");
            return prefab;
        }

        /// <summary>The object that a tile picture is drawn on, whose sprite the sprite manager keeps.</summary>
        private static GameObject EmptySprite(Unify.SpriteManager spriteManager)
        {
            var prefab = Scene.Create("EmptySprite");
            prefab.AddComponent<SpriteRenderer>();
            Scene.Add<SpriteRegistry>(prefab, "spriteManager", spriteManager);
            return prefab;
        }
    }
}
