/*
 * Manages the school pet. It creates the pet from pooled prefabs and pet body data, tracks it in
 * the inherited character list, answers pet queries using the first character, and loads saved
 * pets from XML. CREATE_PET and CREATE_RANDOM_PET do nothing once a pet exists. After
 * deserialization, a coroutine waits five seconds and creates a random pet if the school data
 * names none. Every two seconds each pet's current petter is cleared if it no longer stands on the
 * pet's tile. DESTROY_ALL_PETS and NEW_GAME_STARTED remove pets; the former also makes any current
 * petter replan.
 */
namespace Game
{
    using System.Collections.Generic;
    using Common;
    using Common.Query;
    using Common.Signal;
    using Common.Xml;
    using MEC;
    using UnityEngine;

    public class PetsManager : CharacterTypeManager<Pet>
    {
        public static readonly Query<object, Option<Zone>> GET_PET_ZONE = new Query<object, Option<Zone>>();

        public static readonly Query<object, bool> HAS_PET = new Query<object, bool>();

        public static readonly Query<object, bool> IS_PET_HAS_PETTER = new Query<object, bool>();

        public static readonly Query<object, Vector3> GET_PET_WORLD_POSITION = new Query<object, Vector3>();

        public static readonly Query<object, Option<Pet>> GET_PET = new Query<object, Option<Pet>>();

        private const string PET_PREFAB = "Pet";

        private const string DOG = "Dog";

        private const string CAT = "Cat";

        /// <summary>
        /// Shared and built lazily on first spawn; it is static because its delegates capture
        /// nothing from an instance.
        /// </summary>
        private static IFuncOptionMatcher<SimpleList<Zone>, Vector3> RESOLVE_SPAWN_POSITION_MATCHER;

        [SerializeField]
        private PrefabManager objectPool;

        [SerializeField]
        private PetBodyDataPool dataPool;

        /// <summary>
        /// Create draws new pet IntIds from this generator, and Load reports each loaded IntId to
        /// it through SaveGenerated.
        /// </summary>
        private readonly IdGenerator idGenerator = new IdGenerator();

        private IFuncOptionMatcher<Tile, Option<Zone>> funcMatcher;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(this.objectPool);
            Assertion.AssertNotNull(this.dataPool);

            // First runs after 2 seconds, then every 2 seconds. nameof keeps the string passed to
            // InvokeRepeating in step with the method name.
            this.InvokeRepeating(nameof(CheckPetsCurrentPetter), 2f, 2f);

            this.AddSignalListener(GameSignals.CREATE_PET, this.CreatePet);
            this.AddSignalListener(GameSignals.CREATE_RANDOM_PET, this.CreateRandomPet);
            this.AddSignalListener(GameSignals.DESTROY_ALL_PETS, this.DestroyAll);
            this.AddSignalListener(GameSignals.DESERIALIZATION_DONE, this.OnDeserializationDone);
            this.AddSignalListener(GameSignals.NEW_GAME_STARTED, this.OnNewGameStarted);

            GET_PET_ZONE.RegisterProvider(_ => this.GetPetZone());
            HAS_PET.RegisterProvider(_ => this.CharacterCount > 0);
            // Unlike GET_PET and GET_PET_ZONE, these two providers read character 0 without a
            // count check, so they expect a pet to exist.
            IS_PET_HAS_PETTER.RegisterProvider(_ => this.GetCharacterByIndex(0).HasPetter);
            GET_PET_WORLD_POSITION.RegisterProvider(_ => this.GetCharacterByIndex(0).WorldPosition);
            GET_PET.RegisterProvider(_ => this.CharacterCount == 0 ? Option<Pet>.NONE : Option<Pet>.Some(this.GetCharacterByIndex(0)));
        }

        private void OnNewGameStarted(ISignalParameters parameters)
        {
            if (this.CharacterCount <= 0)
            {
                return;
            }

            for (var i = 0; i < this.CharacterCount; i++)
            {
                var pet = this.GetCharacterByIndex(i);
                pet.Recycle();
                this.Remove(pet);
            }
        }

        private void CreatePet(ISignalParameters parameters)
        {
            // Only the first request through this signal creates a pet; later ones are ignored.
            if (this.CharacterCount >= 1)
            {
                return;
            }

            var petDataId = parameters.GetParameter("PetDataId") as string;
            this.Create(petDataId);
        }

        private void CreateRandomPet(ISignalParameters parameters)
        {
            if (this.CharacterCount >= 1)
            {
                return;
            }

            // Random.Range with int arguments excludes the maximum, so index covers 0..Length-1.
            var index = Random.Range(0, this.dataPool.Entries.Length);
            this.Create(this.dataPool.Entries[index].Id);
        }

        private void Create(string petId)
        {
            var data = this.dataPool.Get(petId);
            var go = this.objectPool.Request(PET_PREFAB);
            go.transform.position = ResolveSpawnPosition();
            this.ResetCommonComponents(go);

            var character = go.GetRequiredComponent<Character>();
            // The float overload of Random.Range includes both ends, so speed falls between 0.35
            // and 0.45.
            character.MoveSpeed = Random.Range(0.35f, 0.45f);
            character.Gender = Gender.MALE;
            // The displayed name comes from the pet's type: "Cat" for CAT and "Dog" for every
            // other type.
            character.CharacterName = data.Type == PetType.CAT ?
                                      LocalizationCenter.GetTranslation(CAT) :
                                      LocalizationCenter.GetTranslation(DOG);
            go.GetRequiredComponent<CharacterView>().SetAsUnique(null, data.MoveSetId);

            var pet = go.GetRequiredComponent<Pet>();
            pet.IntId = this.idGenerator.Generate();
            pet.Init(data);
            this.Add(pet);
        }

        private void DestroyAll(ISignalParameters parameters)
        {
            // Takes the last pet each time, and Remove shrinks the list, so the loop ends when it
            // is empty. Before recycling, the character petting this pet, if any, clears its goals
            // and replans.
            while (this.Characters.Count > 0)
            {
                var pet = this.Characters[this.Characters.Count - 1];
                var currentPetter = pet.CurrentPetter;
                // ReplanCurrentPetter holds no state, so default is a ready-to-use matcher.
                currentPetter.Match<ReplanCurrentPetter>(default);
                pet.Recycle();
                this.Remove(pet);
            }
        }

        private static Vector3 ResolveSpawnPosition()
        {
            var futureZonesOption = ZoneUtils.GetZonesOfTypeAsOption(ZoneType.GARBAGE.Id);
            // Spawns at the bottom-centre world position of a random tile in the first GARBAGE
            // zone. With no such zones, or an empty list, the pet spawns at VectorUtils.ZERO.
            RESOLVE_SPAWN_POSITION_MATCHER ??= new DelegateFuncOptionMatcher<SimpleList<Zone>, Vector3>(
                zones => zones.Count != 0 ? zones[0].GetRandomPosition().ResolveTile().Cell.bottomCenterWorldPosition : VectorUtils.ZERO,
                () => VectorUtils.ZERO);

            return futureZonesOption.Match(RESOLVE_SPAWN_POSITION_MATCHER);
        }

        private Option<Zone> GetPetZone()
        {
            if (this.CharacterCount <= 0)
            {
                return Option<Zone>.NONE;
            }

            // Uses the first pet's tile; a position off the grid gives NONE, and otherwise the
            // tile's own ZoneAsOption is returned.
            var tileOption = this.GetCharacterByIndex(0).WorldPosition.ResolveTileAsOption();
            this.funcMatcher ??= new DelegateFuncOptionMatcher<Tile, Option<Zone>>(
                tile => tile.ZoneAsOption,
                () => Option<Zone>.NONE);

            return tileOption.Match(this.funcMatcher);
        }

        private void CheckPetsCurrentPetter()
        {
            for (var i = 0; i < this.CharacterCount; i++)
            {
                CheckPetCurrentPetter(this.GetCharacterByIndex(i));
            }
        }

        private static void CheckPetCurrentPetter(Pet pet)
        {
            // Builds a new matcher per pet so it carries that pet for the tile comparison.
            pet.CurrentPetter.Match(new CheckCurrentPetterMatcher(pet));
        }

        /// <summary>
        /// Makes the character that was petting the pet clear its goals and replan; does nothing
        /// when there is no petter.
        /// </summary>
        private readonly struct ReplanCurrentPetter : IOptionMatcher<Character>
        {
            public void OnSome(Character character)
            {
                character.GetRequiredComponent<GoalSelector>().ClearAndReplan();
            }

            public void OnNone()
            {
            }
        }

        /// <summary>
        /// Keeps the petter only while its tile position equals the pet's tile; otherwise it calls
        /// ForceClearPetter. A petter whose position resolves to no tile is also cleared, because
        /// IsSameTileMatcher.OnNone returns false.
        /// </summary>
        private readonly struct CheckCurrentPetterMatcher : IOptionMatcher<Character>
        {
            private readonly Pet pet;

            public CheckCurrentPetterMatcher(Pet pet)
            {
                this.pet = pet;
            }

            public void OnSome(Character character)
            {
                if (character.WorldPosition.ResolveTileAsOption().MatchExplicit<IsSameTileMatcher, bool>(new IsSameTileMatcher(this.pet)))
                {
                    return;
                }

                this.pet.ForceClearPetter();
            }

            public void OnNone()
            {
            }
        }

        private struct IsSameTileMatcher : IFuncOptionMatcher<Tile, bool>
        {
            private readonly Pet pet;

            public IsSameTileMatcher(Pet pet)
            {
                this.pet = pet;
            }

            /// <summary>
            /// Compares tiles by Position, and returns false when the pet itself resolves to no
            /// tile.
            /// </summary>
            public bool OnSome(Tile characterTile)
            {
                var tile = this.pet.WorldPosition.ResolveTile();
                return tile != null && tile.Position.Equals(characterTile.Position);
            }

            public bool OnNone()
            {
                return false;
            }
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            Timing.RunCoroutine(this.CreatePetIfThereWasNone());
        }

        /// <summary>
        /// After the delay, a stored PetDataId means a pet was already chosen, so nothing happens.
        /// Otherwise a random entry is picked, written into the school data and created. This path
        /// checks only the stored id, not CharacterCount.
        /// </summary>
        private IEnumerator<float> CreatePetIfThereWasNone()
        {
            yield return Timing.WaitForSeconds(5f);

            var schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
            if (!string.IsNullOrEmpty(schoolData.PetDataId))
            {
                yield break;
            }

            var index = Random.Range(0, this.dataPool.Entries.Length);
            schoolData.PetDataId = this.dataPool.Entries[index].Id;

            Assertion.AssertNotEmpty(schoolData.PetDataId);

            this.Create(schoolData.PetDataId);
        }

        /// <summary>
        /// Only children tagged with PET_PREFAB ("Pet") are loaded; other children are skipped.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            for (var i = 0; i < node.Children.Count; i++)
            {
                var child = node.Children[i];

                if (child.TagName.EqualsFast(PET_PREFAB))
                {
                    this.Load(child);
                }
            }
        }

        /// <summary>
        /// Deserializes first so IntId and PetDataId are available, then records the id with the
        /// generator, initialises the pet with the matching body data, and registers it.
        /// </summary>
        private void Load(SimpleXmlNode node)
        {
            var pet = this.objectPool.Request(PET_PREFAB).GetComponent<Pet>();

            pet.Deserialize(node);
            this.idGenerator.SaveGenerated(pet.IntId);

            var data = this.dataPool.Get(pet.PetDataId);
            pet.Init(data);
            this.Add(pet);
        }
    }
}
