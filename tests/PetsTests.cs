using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common;
using Common.Math;
using Common.Query;
using Common.Xml;
using GoapBrain;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Pets: a pet comes from an event or a new game, hangs out in the school's zones
    /// through its agent, is stroked by characters, opens its context panel, is saved and loaded,
    /// and leaves.
    /// </summary>
    public class PetsTests : World
    {
        /// <summary>A step of a tenth of a second for the long waits, so that the walks run in fewer frames.</summary>
        private const float LONG_STEP = 0.1f;

        public PetsTests()
        {
            Engine.Frame();
        }

        private static void Run(float seconds)
        {
            Time.fixedStep = LONG_STEP;
            Engine.RunFor(seconds);
            Time.fixedStep = Host.Program.STEP;
        }

        /// <summary>A drag of the zone tool; returns the new zone.</summary>
        private static Zone CreateZone(string type, int x1, int y1, int x2, int y2)
        {
            GameSignals.CREATE_ZONE.ClearParameters();
            GameSignals.CREATE_ZONE.AddParameter("ZoneType", type);
            GameSignals.CREATE_ZONE.AddParameter("MinTilePosition", new IntVector2(x1, y1));
            GameSignals.CREATE_ZONE.AddParameter("MaxTilePosition", new IntVector2(x2, y2));
            GameSignals.CREATE_ZONE.Dispatch();
            return TileUtils.ResolveTileGrid().GetTile(x1, y1).Zone;
        }

        /// <summary>The option's value; null for NONE.</summary>
        private static T ValueOf<T>(Option<T> option) where T : class
        {
            T value = null;
            option.Match(found => value = found);
            return value;
        }

        private static Pet ThePet() => ValueOf(PetsManager.GET_PET.Execute());

        private static Zone PetZone() => ValueOf(PetsManager.GET_PET_ZONE.Execute());

        private static Tile TileOf(Component component) => component.transform.position.ResolveTile();

        private static string BodySprite(Component character) => Get<SpriteRenderer>(character.GetComponent<CharacterView>(), "body").sprite.name;

        /// <summary>The thought that the character's bubble shows; null when it shows none.</summary>
        private static string Thought(Component character)
        {
            var bubble = character.GetComponent<ThoughtBubbleHandler>();
            return Get<GameObject>(bubble, "bubble").activeSelf ? Get<SpriteRenderer>(bubble, "icon").sprite.name : null;
        }

        /// <summary>The action that the character's agent runs; null without a plan.</summary>
        private static string CurrentAction(Component character)
        {
            var agent = character.GetComponent<GoapAgent>();
            var plan = Get<List<GoapAction>>(agent, "plan");
            return plan?[Get<int>(agent, "actionIndex")].Name;
        }

        /// <summary>
        /// A character who strokes the pet when they share a zone and nobody strokes it, as a
        /// student's domain has it: it walks to the pet's tile, pets it, then walks to an office.
        /// </summary>
        private static GoapDomain PetterDomain()
        {
            var domain = new GoapDomain();
            domain.AddConditionResolver("IsSameZoneAsPet", new IsSameZoneAsPet());
            domain.AddConditionResolver("IsPetHasPetter", new IsPetHasPetter());
            domain.AddAction("PlayWithPet")
                .AddPrecondition("IsSameZoneAsPet", true)
                .AddPrecondition("IsPetHasPetter", false)
                .AddEffect("PlayedWithPet", true)
                .AddAtomAction(new GetPetTilePosition { result = new NamedIntVector2("PetTile", null) })
                .AddAtomAction(new MoveToTile { target = new NamedIntVector2("PetTile", null) })
                .AddAtomAction(new StartPlayPet())
                .AddAtomAction(new MoveToZoneTile { zoneType = new NamedString("Destination", ZoneType.OFFICE.Id) });
            return domain;
        }

        private static Character Petter(string name, int x, int y)
        {
            var prefab = Host.CharactersScene.CharacterPrefab(name, PetterDomain(), "PlayedWithPet");
            GameObject go = Object.Instantiate(prefab);
            go.transform.position = TileUtils.ResolveTileGrid().GetTile(x, y).Cell.bottomCenterWorldPosition;
            go.SetActive(true);
            var character = go.GetComponent<Character>();
            character.MoveSpeed = 1f;
            return character;
        }

        /// <summary>
        /// A pet in a row of garbage zone tiles (10, 10) to (15, 10), and two petters in the same
        /// row, one and three tiles from it.
        /// </summary>
        private static (Pet pet, Character near, Character far) PetWithTwoPetters()
        {
            CreateZone("GarbageZone", 10, 10, 15, 10);
            CreateZone("OfficeZone", 20, 10, 20, 10);
            GameSignals.CREATE_RANDOM_PET.Dispatch();
            Pet pet = ThePet();
            int x = TileOf(pet).Position.x;
            int way = x <= 12 ? 1 : -1;
            return (pet, Petter("Near", x + way, 10), Petter("Far", x + 3 * way, 10));
        }

        /// <summary>Runs frame by frame until the pet has a petter.</summary>
        private static void RunUntilPetted(Pet pet)
        {
            for (int frame = 0; frame < 300 && !pet.HasPetter; frame++)
            {
                Engine.Frame();
            }
            Assert.True(pet.HasPetter);
        }

        [Fact]
        public void RandomPetWaitsForAHangoutZoneThenHangsOutThereAgainAndAgainUntilItIsRemoved()
        {
            Zone garbage = CreateZone("GarbageZone", 10, 10, 11, 11);
            Assert.True(new HasNoPet().IsMet());

            new CreateRandomPet().Apply();
            GameSignals.CREATE_RANDOM_PET.Dispatch();
            Assert.Equal(1, Find<PetsManager>().CharacterCount);
            Pet pet = ThePet();
            Assert.False(new HasNoPet().IsMet());
            Assert.Equal("The school has a pet already.", new HasNoPet().UnmetText);
            Assert.Equal(pet.Type == PetType.CAT ? "Cat" : "Dog", pet.Name);
            Assert.Same(garbage, PetZone());

            // No cafeteria, common area or delivery zone: the pet has no plan and stays.
            Vector3 spawn = pet.WorldPosition;
            Run(3f);
            Assert.Null(CurrentAction(pet));
            Assert.Equal(spawn, pet.WorldPosition);

            Zone commonArea = CreateZone("CommonAreaZone", 12, 10, 13, 11);
            Run(15f);
            Assert.Same(commonArea, PetZone());
            Assert.Equal("HangOut", CurrentAction(pet));
            Assert.Same(ZoneType.COMMON_AREA, ValueOf(pet.HangoutZoneType));
            Assert.Matches("(Dog|Cat)1(Sit|Sleep)", BodySprite(pet));

            // The hang out lasts 30 seconds; then the pet picks a tile again and hangs out there.
            var actions = new List<string> { CurrentAction(pet) };
            Time.fixedStep = LONG_STEP;
            for (int frame = 0; frame < 450; frame++)
            {
                Engine.Frame();
                if (CurrentAction(pet) is string action && action != actions[actions.Count - 1])
                {
                    actions.Add(action);
                }
            }
            Time.fixedStep = Host.Program.STEP;
            Assert.Equal(new[] { "HangOut", "GoToHangout", "HangOut" }, actions);
            Assert.Same(commonArea, PetZone());

            new RemovePet().Apply();
            Assert.False(PetsManager.HAS_PET.Execute());
            Assert.True(new HasNoPet().IsMet());
            Assert.False(pet.gameObject.activeSelf);
        }

        [Fact]
        public void PetSelectionPagesThroughThePetsAndTheNewGameGetsTheChosenOne()
        {
            // The title screen's New Game opens the new school's panel with the pet selection.
            PassSplash();
            Host.Program.Execute("click TitleScreenHandler.StartGame");
            Engine.RunFor(1.5f);
            var handler = Find<PetSelectionHandler>();
            string Label(string field) => Get<Text>(handler, field).text;
            string Portrait(string field) => Get<Image>(Get<CharacterUiPortrait>(Get<PetUiPortrait>(handler, field), "portrait"), "body").sprite.name;

            Assert.Equal("1/2", Label("pageLabel"));
            Assert.Equal("Dog 1", Label("petLabel"));
            Assert.Equal(new[] { "Cat1SitDown", "Dog1SitDown", "Cat1SitDown" }, new[] { Portrait("previousPortrait"), Portrait("currentPortrait"), Portrait("nextPortrait") });

            handler.SelectPrevious();
            Assert.Equal("2/2", Label("pageLabel"));
            Assert.Equal("Cat 1", Label("petLabel"));
            handler.SelectNext();
            handler.SelectNext();
            Assert.Equal("Cat 1", Label("petLabel"));

            var loaded = Record(GameSignals.NEW_GAME_LOADED);
            Host.Program.Execute("click SchoolCustomizationHandler.StartGame");
            Assert.Equal("Cat1", QuerySystem.Query<SchoolData>("GetSchoolData").PetDataId);
            for (int frame = 0; frame < 3000 && loaded.Count == 0; frame++)
            {
                Engine.Frame();
            }
            Assert.Equal(PetType.CAT, ThePet().Type);
            Assert.Equal("Cat", ThePet().Name);
        }

        [Fact]
        public void ClickingThePetOpensItsPanelAtThePointerWhereItIsRenamedUntilClosed()
        {
            GameSignals.CREATE_RANDOM_PET.Dispatch();
            Pet pet = ThePet();
            var panel = Find<PetContextPanel>();
            var content = Get<GameObject>(Get<GuiPanelHandler>(panel, "panelHandler"), "root");
            var nameField = Get<InputField>(panel, "petNameField");
            var selected = Record(GameSignals.DOG_SELECTED, GameSignals.CAT_SELECTED);
            var achievements = Record(GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT);

            void Click(GameObject target)
            {
                GameSignals.OPEN_PET_CONTEXT_PANEL.ClearParameters();
                GameSignals.OPEN_PET_CONTEXT_PANEL.AddParameter("CharacterObject", target);
                GameSignals.OPEN_PET_CONTEXT_PANEL.Dispatch();
            }

            // A click on anything but a pet leaves the panel shut.
            Click(new GameObject("Student"));
            Assert.False(content.activeSelf);

            Input.mousePosition = new Vector3(1000, 600, 0);
            Click(pet.gameObject);
            Assert.True(content.activeSelf);
            Assert.Equal(Find<Camera>().ScreenToWorldPoint(new Vector3(1000, 600, 0)), panel.transform.position);
            Assert.Equal(pet.Name, nameField.text);
            Assert.Equal("Love", Thought(pet));
            Assert.Equal(new[] { pet.Type == PetType.CAT ? "CatSelected" : "DogSelected" }, selected);
            Assert.Empty(achievements);

            nameField.text = "Rex";
            Assert.Equal("Rex", pet.Name);
            Assert.Equal("ChangeCharacterName", Assert.Single(achievements).RequirementId);

            ExecuteEvents.Execute(GameObject.Find("ClosePetContext"), new PointerEventData(), ExecuteEvents.pointerClickHandler);
            Assert.False(content.activeSelf);
            nameField.text = "Max";
            Assert.Equal("Rex", pet.Name);

            // The bubble goes after three seconds.
            Run(3.5f);
            Assert.Null(Thought(pet));
        }

        [Fact]
        public void APetterStrokesThePetWhichLiesStillUntilThePetterWalksAway()
        {
            var (pet, near, far) = PetWithTwoPetters();
            far.gameObject.SetActive(false);
            Tile petTile = TileOf(pet);

            RunUntilPetted(pet);
            Assert.Same(near, ValueOf(pet.CurrentPetter));
            Assert.Same(petTile, TileOf(near));
            Assert.Equal(pet.Type == PetType.CAT ? "PetCat" : "PetDog", Thought(near));
            Assert.Equal("Love", Thought(pet));

            // The pet's agent plans again at once: it lies down and plays its clip while it is stroked.
            Engine.Frame();
            Assert.Equal("BePetted", CurrentAction(pet));
            Assert.Matches("(Dog|Cat)1SleepDown", BodySprite(pet));
            Assert.True(pet.GetComponent<Animation>().isPlaying);

            // The petter's action goes on to the office; once it has left the pet's tile, the
            // pet's manager drops it within two seconds and the pet sits up.
            Run(3f);
            Assert.NotSame(petTile, TileOf(near));
            Assert.False(pet.HasPetter);
            Assert.False(pet.GetComponent<Animation>().isPlaying);
            Assert.Matches("(Dog|Cat)1SitDown", BodySprite(pet));
            Assert.Null(CurrentAction(pet));

            // At the office the petter no longer shares the pet's zone, and has nothing to plan.
            Run(12f);
            Assert.Equal(ZoneType.OFFICE.Id, TileOf(near).Zone.Type);
            Assert.Null(CurrentAction(near));
        }

        [Fact]
        public void RemovingAStrokedPetMakesItsPetterAndAPetterOnTheWayFailThenPlanAgain()
        {
            var (pet, near, far) = PetWithTwoPetters();
            Tile petTile = TileOf(pet);
            RunUntilPetted(pet);
            Assert.True(far.IsMoving);

            // The petter is told to plan again: it stops, and without a pet it has nothing to plan.
            new RemovePet().Apply();
            Assert.False(pet.gameObject.activeSelf);
            Engine.Frame();
            Assert.Null(CurrentAction(near));
            Assert.False(near.IsMoving);
            Assert.Same(petTile, TileOf(near));

            // The other petter reaches the tile, finds no pet, fails and plans again, for nothing.
            Assert.Equal("PlayWithPet", CurrentAction(far));
            Run(3f);
            Assert.Same(petTile, TileOf(far));
            Assert.Null(CurrentAction(far));
            Assert.False(far.IsMoving);
        }

        [Fact]
        public void APetIsSavedAndLoadedAndALoadWithoutOneGetsARandomPet()
        {
            // A save that recorded no pet, continued from the title screen: five seconds after
            // loading, a random pet comes and the school keeps its id.
            File.WriteAllText(Application.persistentDataPath + "/Saves/NoPet.xml", "<AcademiaSave Build=\"91\" />");
            PassSplash();
            var loaded = Record(GameSignals.DESERIALIZATION_DONE);
            Host.Program.Execute("click ContinueGameHandler.DoContinueGame");
            for (int frame = 0; frame < 3000 && loaded.Count == 0; frame++)
            {
                Engine.Frame();
            }
            Run(4.5f);
            Assert.False(PetsManager.HAS_PET.Execute());
            Run(1f);
            Pet pet = ThePet();
            var schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
            Assert.Equal(pet.PetDataId, schoolData.PetDataId);
            Assert.Equal(1, pet.IntId);
            pet.Name = "Rex";

            SaveAndLoad(() =>
            {
                GameSignals.DESTROY_ALL_PETS.Dispatch();
                Assert.False(PetsManager.HAS_PET.Execute());
            });
            Pet loadedPet = ThePet();
            Assert.Equal(pet.PetDataId, loadedPet.PetDataId);
            Assert.Equal(1, loadedPet.IntId);
            Assert.Equal("Rex", loadedPet.Name);

            // The school's pet id is kept, so this load brings no other pet; a new pet gets the
            // next id.
            var manager = Find<PetsManager>();
            Run(6f);
            Assert.Equal(1, manager.CharacterCount);
            GameSignals.NEW_GAME_STARTED.Dispatch();
            Assert.False(PetsManager.HAS_PET.Execute());
            GameSignals.CREATE_RANDOM_PET.Dispatch();
            Assert.Equal(2, ThePet().IntId);
        }

        [Fact]
        public void AStudentInThePetsZoneAtRecessStrokesItAndThePetsStatusShowsIt()
        {
            NewGame();
            // Delinquents come in on the lot's first tile, in the common area where the pet hangs out.
            foreach (string line in new[] { "zone CommonAreaZone 0 0 4 4", "AddDelinquentStudents 1 4 1", "signal START_SCHOOL_YEAR", "period Recess 6 16 1 1" })
            {
                Host.Program.Execute(line);
            }
            Run(20f);
            Pet pet = ThePet();
            Assert.True(pet.HasPetter);
            Student[] students = Engine.FindObjectsOfType<Student>();
            // One strokes it; the others, with the pet taken, take their break.
            Assert.Single(students, student => CurrentAction(student) == "PlayWithPet");
            Assert.Contains(students, student => ValueOf(pet.CurrentPetter) == student.Character);
            Host.Program.Execute("select Pet");
            Assert.Equal("Being petted", GameObject.Find("SelectedStatus").GetComponent<Text>().text);
        }
    }
}
