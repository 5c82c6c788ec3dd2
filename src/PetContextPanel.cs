/*
 * Shows a context panel for a pet the player selects, driven by the open and close pet signals.
 * Open takes the clicked GameObject from the signal, keeps its Pet, moves the panel to the
 * pointer, fills the name field and opens the panel. Close forgets the pet. Edits from the name
 * field come back through PetName, which renames the held pet and may report an achievement
 * requirement.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PetContextPanel : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private Common.CameraPointerInput pointerInput;

        [SerializeField]
        private GuiPanelHandler panelHandler;

        [SerializeField]
        private InputField petNameField;

        private readonly NameChangeMatcher nameChangeMatcher = new NameChangeMatcher();

        private Option<Pet> pet;
        private string currentName;
        private Transform selfTransform;

        private IOptionMatcher<Pet> onOpenMatcher;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pointerInput);
            Assertion.AssertNotNull(panelHandler);
            Assertion.AssertNotNull(petNameField);

            selfTransform = transform;

            AddSignalListener(GameSignals.OPEN_PET_CONTEXT_PANEL, Open);
            AddSignalListener(GameSignals.CLOSE_PET_CONTEXT_PANEL, Close);
        }

        /// <summary>
        /// Returns early when the "CharacterObject" parameter is missing or not a GameObject, or
        /// when that object has no Pet. In the second case the held pet is set to none, and the
        /// panel stays as it was.
        /// </summary>
        private void Open(ISignalParameters parameters)
        {
            GameObject petGO = parameters.GetParameter("CharacterObject") as GameObject;
            if (petGO == null)
            {
                return;
            }

            Pet pet = petGO.GetComponent<Pet>();
            this.pet = pet == null ? Option<Pet>.NONE : Option<Pet>.Some(pet);

            if (this.pet.IsNone)
            {
                return;
            }

            selfTransform.position = pointerInput.PointerWorldPosition;

            if (onOpenMatcher == null)
            {
                // Built once and reused. The lambda sets currentName, which later name changes are
                // compared against. Any type other than CAT dispatches DOG_SELECTED.
                onOpenMatcher = new DelegateOptionMatcher<Pet>((pet) =>
                {
                    currentName = pet.Name;
                    petNameField.text = currentName;

                    pet.ShowThought("Love");

                    Signal petTypeSignal = pet.Type == PetType.CAT ? GameSignals.CAT_SELECTED : GameSignals.DOG_SELECTED;
                    petTypeSignal.Dispatch();
                });
            }

            this.pet.Match(onOpenMatcher);

            panelHandler.Open();
        }

        private void Close(ISignalParameters parameters)
        {
            pet = Option<Pet>.NONE;
            panelHandler.Close();
        }

        /// <summary>
        /// Does nothing while no pet is held. currentName is only set on open, so for a pet opened
        /// as "Rex", setting "Max" and then "Rex" reports the first change but not the second.
        /// </summary>
        public string PetName
        {
            set
            {
                nameChangeMatcher.Init(value, currentName);
                pet.Match(nameChangeMatcher);
            }
        }

        private class NameChangeMatcher : IOptionMatcher<Pet>
        {
            private string newName;
            private string currentName;

            public void Init(string newName, string currentName)
            {
                this.newName = newName;
                this.currentName = currentName;
            }

            public void OnSome(Pet pet)
            {
                pet.Name = newName;

                // A pet that had no name when the panel opened is renamed without any report.
                if (string.IsNullOrEmpty(currentName))
                {
                    return;
                }

                if (newName.EqualsFast(currentName))
                {
                    return;
                }

                GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("ChangeCharacterName"));
            }

            public void OnNone()
            {
            }
        }
    }
}
