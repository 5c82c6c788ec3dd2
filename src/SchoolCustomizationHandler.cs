using System.IO;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The new school's panel (OPEN_CUSTOM_LOGO_PANEL), after the title screen's New Game or
    /// Sandbox: the school's name and motto, and the pet that PetSelectionHandler pages through.
    /// Start prepares the school's data, loads the new school's empty lot through the game's own
    /// load, as a scenario's template is loaded, and tells that the new game is loaded. The load
    /// brings the basics tutorial's scene, as the tutorial menu's Play does, so that the tutorial
    /// prompt's Continue has its flow to start; it goes at the title screen or the next load.
    /// </summary>
    public class SchoolCustomizationHandler : SignalHandlerAcademiaComponent
    {
        private const string NEW_SCHOOL_LOT = "BaseGame/Scenario/SaveTemplates/NewSchool.xml";
        private const string TUTORIAL_SCENE = "BasicsTutorial";
        private bool tutorialLoaded;

        [SerializeField]
        private GameObject root;

        [SerializeField]
        private InputField nameField;

        [SerializeField]
        private InputField mottoField;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(root);
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(mottoField);

            root.Deactivate();
            AddSignalListener(GameSignals.OPEN_CUSTOM_LOGO_PANEL, OnOpen);
            AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, UnloadTutorial);
            AddSignalListener(GameSignals.LOAD_PROCESS_STARTED, UnloadTutorial);
        }

        private void LoadTutorial()
        {
            SceneManager.LoadScene(TUTORIAL_SCENE, LoadSceneMode.Additive);
            tutorialLoaded = true;
        }

        private void UnloadTutorial(ISignalParameters parameters)
        {
            if (tutorialLoaded)
            {
                SceneManager.UnloadSceneAsync(TUTORIAL_SCENE);
                tutorialLoaded = false;
            }
        }

        private void OnOpen(ISignalParameters parameters)
        {
            nameField.text = string.Empty;
            mottoField.text = string.Empty;
            root.Activate();
        }

        public void Randomize()
        {
            GameSignals.RANDOMIZE_SCHOOL_CUSTOMIZATION.Dispatch();
        }

        /// <summary>
        /// The lot has no school of its own, so the name, motto, sandbox flag and pet set here stay
        /// through the load.
        /// </summary>
        public void StartGame()
        {
            root.Deactivate();
            var schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
            Assertion.AssertNotNull(schoolData);
            schoolData.Name = nameField.text;
            schoolData.Motto = mottoField.text;

            GameSignals.NEW_GAME_STARTED.Dispatch();
            GameSignals.PREPARE_SCHOOL_DATA.Dispatch();
            string lotPath = Path.Combine(Application.streamingAssetsPath, NEW_SCHOOL_LOT);
            GameSignals.LOAD_GAME_FILE.Dispatch(new LoadingParameter(lotPath, null, LoadTutorial, GameSignals.NEW_GAME_LOADED.Dispatch));
        }
    }
}
