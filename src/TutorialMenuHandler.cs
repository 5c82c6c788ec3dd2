/*
 * Drives the tutorial menu. It fills a list of tutorial entries from the production or test data
 * pool and shows the selected tutorial's lessons and map image. It starts a tutorial by copying
 * the tutorial's save file into the saves folder and dispatching LOAD_GAME_FILE with three
 * callbacks, which close the menu, load the tutorial scene additively and then start tutorial
 * play. The loaded scene name is kept so that a title-screen or load-started signal can unload it
 * and restore game permissions, and language changes relabel every entry.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using MEC;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Exception = System.Exception;
using File = System.IO.File;
using Path = System.IO.Path;

namespace Game
{
	public class TutorialMenuHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private PrefabManager objectPool = null;

		[SerializeField]
		private TutorialItemDataPool productionDataPool = null;

		[SerializeField]
		private TutorialItemDataPool testDataPool = null;
		
		[SerializeField]
		private RectTransform entriesParent = null;

		[SerializeField]
		private RectTransform lessonsParent = null;

		[SerializeField]
		private ToggleGroup toggleGroup = null;

		[SerializeField]
		private RawImage mapImage = null;

		/// <summary>
		/// Error code that is matched as a substring of exception messages, so the localized
		/// drive-space text is shown instead of the raw message.
		/// </summary>
		private const string NOT_ENOUGH_HARD_DRIVE_SPACE_CODE = "112";

		/// <summary>
		/// When this game variable is true, Start builds the menu from testDataPool instead of
		/// productionDataPool.
		/// </summary>
		private static readonly BoolGameVariable USE_TEST_TUTORIAL_DATA_POOL =
			new BoolGameVariable("UseTestTutorialDataPool");
		
		private readonly SimpleList<TutorialLessonEntry> lessonEntries = new SimpleList<TutorialLessonEntry>();
		private readonly MapImageManager imageManager = new MapImageManager("BaseGame/Tutorial/MapImages", "jpg");
		private readonly SimpleList<TutorialMenuEntry> tutorialEntries = new SimpleList<TutorialMenuEntry>(5);
		private TutorialItemData selectedTutorial;
		/// <summary>
		/// Set by the load-begin callback and reset to NONE by UnloadTutorial, so unloading only
		/// acts while a tutorial scene is loaded.
		/// </summary>
		private Option<string> loadedTutorialScene;
		/// <summary>
		/// These callbacks are created on the first Play call and reused afterwards.
		/// </summary>
		private System.Action loadTutorialTransitionAction;
		private System.Action loadTutorialBeginAction;
		private System.Action loadTutorialFinishAction;

		protected override void Awake()
		{
			base.Awake();
			
			Assertion.AssertNotNull(objectPool);
			Assertion.AssertNotNull(productionDataPool);
			Assertion.AssertNotNull(testDataPool);
			Assertion.AssertNotNull(entriesParent);
			Assertion.AssertNotNull(lessonsParent);
			Assertion.AssertNotNull(toggleGroup);
			Assertion.AssertNotNull(mapImage);
			
			AddSignalListener(GameSignals.SELECT_TUTORIAL, OnTutorialItemSelected);
			AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, UnloadTutorial);
			AddSignalListener(GameSignals.LOAD_PROCESS_STARTED, UnloadTutorial);
			AddSignalListener(GameSignals.LANGUAGE_CHANGED, OnLanguageChanged);
		}

		private void Start()
		{
			TutorialItemDataPool dataPool = ResolveDataPool();
			for (int i = 0; i < dataPool.Count; i++)
			{
				TutorialItemData item = dataPool.GetAt(i);

				GameObject entryGo = objectPool.Request("TutorialMenuEntry");
				Transform entryTransform = entryGo.transform;
				entryTransform.SetParent(entriesParent);
				entryTransform.localScale = VectorUtils.ONE;

				TutorialMenuEntry entry = entryGo.GetRequiredComponent<TutorialMenuEntry>();
				entry.Init(item, toggleGroup);
				tutorialEntries.Add(entry);
				
				// Only the first entry's toggle is switched on; with an empty pool nothing is
				// selected.
				if (i == 0)
				{
					entry.Select();
				}
			}
		}

		private TutorialItemDataPool ResolveDataPool()
		{
			if (USE_TEST_TUTORIAL_DATA_POOL.Value)
			{
				return testDataPool;
			}

			return productionDataPool;
		}

		private void OnTutorialItemSelected(ISignalParameters parameters)
		{
			// A signal without a TutorialItemData parameter reaches OnNone and changes nothing.
			parameters.GetParameterAsOption<TutorialItemData>("TutorialItemData").Match(new SelectItem(this));
		}

		private readonly struct SelectItem : IOptionMatcher<TutorialItemData>
		{
			private readonly TutorialMenuHandler handler;

			public SelectItem(TutorialMenuHandler handler)
			{
				this.handler = handler;
			}
			
			public void OnSome(TutorialItemData item)
			{
				handler.selectedTutorial = item;
				
				GenerateLessonItems(item);
				UpdateMapImage(item);
			}

			private void GenerateLessonItems(TutorialItemData item)
			{
				// Old lesson entries are recycled and the list emptied before new ones are
				// requested, so lessons from the previous selection do not remain.
				ClearCurrentEntries();
				GenerateLessonEntries(item);
			}
			
			private void ClearCurrentEntries()
			{
				for (int i = 0; i < handler.lessonEntries.Count; i++)
				{
					handler.lessonEntries[i].Recycle();
				}
				
				handler.lessonEntries.Clear();
			}
			
			private void GenerateLessonEntries(TutorialItemData item)
			{
				IReadOnlyList<string> lessons = item.Lessons;
				for (int i = 0; i < lessons.Count; i++)
				{
					GameObject entryGo = handler.objectPool.Request("TutorialLessonEntry");
					Transform entryTransform = entryGo.transform;
					entryTransform.SetParent(handler.lessonsParent);
					entryTransform.localScale = VectorUtils.ONE;

					TutorialLessonEntry entry = entryGo.GetRequiredComponent<TutorialLessonEntry>();
					entry.Init(lessons[i]);
					handler.lessonEntries.Add(entry);
				}
			}

			private void UpdateMapImage(TutorialItemData item)
			{
				handler.mapImage.texture = handler.imageManager.Get(item.MapImageFileName);
			}

			public void OnNone()
			{
			}
		}
		
		public void Play()
		{
			loadTutorialTransitionAction ??= () =>
			{
				GameSignals.CLOSE_TUTORIAL_MENU.Dispatch();
				GameSignals.CLEAR_BLOCKING_UI.Dispatch();
			};

			loadTutorialBeginAction ??= () =>
			{
				GameSignals.SET_ALLOW_GAME_EVENTS.Dispatch(false);
				// Reads selectedTutorial when the callback runs, not when it was created, so it
				// loads the current selection.
				SceneManager.LoadScene(selectedTutorial.TutorialSceneName, LoadSceneMode.Additive);
				loadedTutorialScene = Option<string>.AsOption(selectedTutorial.TutorialSceneName);
			};

			loadTutorialFinishAction ??= () =>
			{
				GameSignals.UPDATE_SEAL.Dispatch();
				GameSignals.HIDE_ALL_VISIBILITY_ITEMS.Dispatch();
				GameSignals.TURN_OFF_ALL_HIGHLIGHT_ITEMS.Dispatch();
				GameSignals.SET_ALLOW_ACHIEVEMENTS.Dispatch(false);
				GameSignals.PLAY.Dispatch();
				GameSignals.START_TUTORIAL.Dispatch();
			};

			try
			{
				// The bundled save is copied over a fixed temp file, overwriting any earlier copy,
				// and that copy is the file that gets loaded.
				string tempSavePath = GameQueries.GET_SAVES_FOLDER.Execute() + "/TempTutorial (System Generated).xml";
				File.Copy(Path.Combine(Application.streamingAssetsPath, 
					"BaseGame/Tutorial/SaveFiles/" + selectedTutorial.SaveFileName + ".xml"), tempSavePath, true);
				
				GameSignals.LOAD_GAME_FILE.Dispatch(new LoadingParameter(tempSavePath, loadTutorialTransitionAction, 
					loadTutorialBeginAction, loadTutorialFinishAction));
			}
			catch (Exception exception)
			{
				string modalHeader = LocalizationCenter.GetTranslation("Error");
				// Any failure in the copy or the dispatch lands here. A message containing the
				// drive-space code gets the localized drive-space text, and any other failure
				// shows the exception message itself.
				if (exception.Message.Contains(NOT_ENOUGH_HARD_DRIVE_SPACE_CODE))
				{
					string modalBody = LocalizationCenter.GetTranslation("NotEnoughDriveSpace");
					MessageModalHandler.OpenModalMessage(modalHeader, modalBody);
				}
				else
				{
					MessageModalHandler.OpenModalMessage(modalHeader, exception.Message);
				}
			}
		}
		
		/// <summary>
		/// Waits half a second, then dispatches PROCESS_SAVE named with the translated tutorial
		/// title. Any exception is logged with its stack trace and reported through ShowModal.
		/// </summary>
		private IEnumerator<float> SaveLater()
		{
			yield return Timing.WaitForSeconds(0.5f);
			try
			{
				Signal signal = GameSignals.PROCESS_SAVE;
				signal.ClearParameters();
				signal.AddParameter("Name", LocalizationCenter.GetTranslation("Tutorial/" + selectedTutorial.Id));
				signal.Dispatch();
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
				Debug.LogError(e.StackTrace);
				
				if (e.Message.Contains(NOT_ENOUGH_HARD_DRIVE_SPACE_CODE))
				{
					ShowModal(LocalizationCenter.GetTranslation("NotEnoughDriveSpace"));
				}
				else
				{
					ShowModal(LocalizationCenter.GetTranslation("ErrorWhileSavingFile"));
				}
			}
		}

		/// <summary>
		/// Shows a modal with a localized "SaveGame" header and the given body.
		/// </summary>
		private static void ShowModal(string body)
		{
			Signal modalSignal = GameSignals.SHOW_MODAL_MESSAGE;
			modalSignal.ClearParameters();
			modalSignal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("SaveGame"));
			modalSignal.AddParameter("BodyText", body);
			modalSignal.Dispatch();
		}

		private void UnloadTutorial(ISignalParameters parameters)
		{
			loadedTutorialScene.Match(new UnloadTutorialScene());
			// Cleared after matching, so a second unload signal does nothing.
			loadedTutorialScene = Option<string>.NONE;
		}
		
		private readonly struct UnloadTutorialScene : IOptionMatcher<string>
		{
			public void OnSome(string tutorialScene)
			{
				// The scene unload is asynchronous. The signals below re-enable zone,
				// cafeteria-link, event, character-selection and achievement features and turn off
				// highlights.
				SceneManager.UnloadSceneAsync(tutorialScene);

				GameSignals.UNLOCK_SELECTED_ZONE.Dispatch();
				GameSignals.UNLOCK_CAFETERIA_TO_CLASSROOM_LINK_SUBJECT_SELECTOR.Dispatch();
				GameSignals.SET_CAFETERIA_TO_CLASSROOM_UNLINK_ENABLED.Dispatch(true);
				GameSignals.SET_ALLOW_GAME_EVENTS.Dispatch(true);
				GameSignals.SET_ALLOW_CHARACTER_SELECTION.Dispatch(true);
				GameSignals.TURN_OFF_ALL_HIGHLIGHT_ITEMS.Dispatch();
				GameSignals.SET_ALLOW_ACHIEVEMENTS.Dispatch(true);
				EnableKeyProcessing();
			}

			private static void EnableKeyProcessing()
			{
				// Finds the active DispatchSignalOnKeyDown components and turns their processing
				// back on.
				DispatchSignalOnKeyDown[] array = 
					Object.FindObjectsOfType<DispatchSignalOnKeyDown>();
				foreach (DispatchSignalOnKeyDown item in array)
				{
					item.ProcessEnabled = true;
				}
			}

			public void OnNone()
			{
			}
		}

		private void OnLanguageChanged(ISignalParameters parameters)
		{
			// Entries that already exist are relabeled in place, because UpdateText reads the
			// translation for the current language.
			for (int i = 0; i < tutorialEntries.Count; i++)
			{
				tutorialEntries[i].UpdateText();
			}

			for (int i = 0; i < lessonEntries.Count; i++)
			{
				lessonEntries[i].UpdateText();
			}
		}
	}
}
