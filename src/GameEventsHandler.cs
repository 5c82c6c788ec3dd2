/*
 * Runs the school's random daily events. On each day when events are enabled, the school has
 * started and events are allowed, a random hour is drawn. At that hour a probability roll picks
 * either a pending child event or the next event from the selection manager that passes CanOpen,
 * and opens the choice popup. Accepting opens the event panel, ignoring costs prestige that
 * doubles with each ignore, and choosing an option marks the event as opened this year and may
 * queue a child event; child id, event hour, ignore damage and the opened-event set are saved with
 * the game.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
    /// <summary>
    /// Remembers which event ids were opened, so that non-recurring events are not shown twice; the
    /// handler clears it on each new year and on each load.
    /// </summary>
    public class OpenedEventsHandler : IAcademiaSerializable
    {
        private const string OPENED_EVENTS_ATTRIBUTE = "OpenedEvents";
        /// <summary>
        /// A set, so remembering the same id twice keeps a single entry.
        /// </summary>
        private readonly HashSet<int> openedEvents = new HashSet<int>();
        /// <summary>
        /// Reused between saves; Serialize clears it first so that ids from an earlier save are not
        /// written again.
        /// </summary>
        private readonly IntToBase64Converter converter = new IntToBase64Converter();
        /// <summary>
        /// Buffer that LoadValues fills from the saved attribute before its ids are copied into the
        /// set.
        /// </summary>
        private readonly List<int> loadedEventIds = new List<int>();

        public void Clear()
        {
            openedEvents.Clear();
        }

        public void Remember(int eventId)
        {
            openedEvents.Add(eventId);
        }

        public bool WasOpened(int eventId)
        {
            return openedEvents.Contains(eventId);
        }

        public void Serialize(XmlWriter writer)
        {
            converter.Clear();

            foreach (int eventId in openedEvents)
            {
                converter.Add(eventId);
            }

            // All ids go into a single attribute on the handler's own element, next to the
            // properties the component writes.
            writer.WriteAttributeString(OPENED_EVENTS_ATTRIBUTE, converter.Base64);
        }

        public void Deserialize(Common.Xml.SimpleXmlNode node)
        {
            // Cleared first so that ids from a previous game never survive a load; a save without
            // the attribute leaves the set empty.
            openedEvents.Clear();

            if (!node.HasAttribute(OPENED_EVENTS_ATTRIBUTE))
            {
                return;
            }

            IntToBase64Converter.LoadValues(node.GetAttribute(OPENED_EVENTS_ATTRIBUTE), loadedEventIds);

            for (var i = 0; i < loadedEventIds.Count; i++)
            {
                openedEvents.Add(loadedEventIds[i]);
            }
        }
    }

    public class GameEventsHandler : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// When true, every hour resolves an event, the roll always passes, and the event named by
        /// EVENT_ID_TO_TEST is used unless a child event is pending.
        /// </summary>
        private static readonly BoolGameVariable EVENT_TESTING_ENABLED = new BoolGameVariable("EventTestingEnabled");
        private static readonly StringGameVariable EVENT_ID_TO_TEST = new StringGameVariable("EventIdToTest");
        /// <summary>
        /// Providers are registered in Awake; GET_EVENTS_POOL reads USE_TEST_EVENTS_POOL anew on
        /// each query.
        /// </summary>
        public static readonly Query<object, GameEvent.EventsPool> GET_EVENTS_POOL = new Query<object, GameEvent.EventsPool>();
        public static readonly Query<object, int> GET_IGNORE_DAMAGE = new Query<object, int>();
        private static readonly BoolGameVariable USE_TEST_EVENTS_POOL = new BoolGameVariable("UseTestEventsPool");
        private static readonly BoolGameVariable EVENTS_ENABLED = new BoolGameVariable("EventsEnabled");
        /// <summary>
        /// Inclusive hour range for the daily event hour; for example, 9 and 15 give any hour from
        /// 9 to 15.
        /// </summary>
        private static readonly IntGameVariable EVENT_OCCUR_TIME_FROM = new IntGameVariable("EventOccurTimeFrom");
        private static readonly IntGameVariable EVENT_OCCUR_TIME_TO = new IntGameVariable("EventOccurTimeTo");
        /// <summary>
        /// Base chance per day, from 0 to 1, that the roll at the event hour yields an event,
        /// before eventProbabilityModifier is added.
        /// </summary>
        private static readonly FloatGameVariable EVENT_PROBABILITY_PER_DAY = new FloatGameVariable("EventProbabilityPerDay");
        /// <summary>
        /// Configured starting prestige loss for ignoring an event; after FixIgnoreDamage,
        /// currentIgnoreDamage is never below it.
        /// </summary>
        private static readonly IntGameVariable IGNORE_EVENT_PRESTIGE_DAMAGE = new IntGameVariable("IgnoreEventPrestigeDamage");
        private const int STUDENT_APPROVAL = 93;
        private const int TEACHER_APPROVAL = 94;
        /// <summary>
        /// Event ids drawn at random when accepting finds that the resolved event can no longer
        /// open.
        /// </summary>
        private static readonly int[] FALLBACK_EVENT_IDS = { 93, 94 };
		[SerializeField]GameEvent.EventsPool eventsPool;
		[SerializeField]GameEvent.EventsPool testEventsPool;
		[SerializeField]GameEventPopupHandler popupHandler;
		[SerializeField]GameEventUiHandler uiHandler;
        static readonly InstanceWriter WRITER = new InstanceWriter(typeof(GameEventsHandler));
        static readonly InstanceLoader LOADER = new InstanceLoader(typeof(GameEventsHandler));
		GameEvent.EventInstanceManager instanceManager;
		GameEvent.EventSelectionManager selectionManager;
		GameEventSelectionStrategy selectionStrategy;
		readonly OpenedEventsHandler openedEvents = new OpenedEventsHandler();
        /// <summary>
        /// Switched by SET_ALLOW_GAME_EVENTS; when false, no event hour is drawn and a due event is
        /// not opened.
        /// </summary>
        bool allowEvents = true;

        /// <summary>
        /// Hour of today at which the event fires; ResolveEventHour sets it on each qualifying day.
        /// </summary>
        [SerializeField]int eventHour;

        /// <summary>
        /// Event picked at the event hour; accepting, ignoring and option selection all act on it.
        /// </summary>
        Option<GameEvent.EventInstance> resolvedEvent;
        /// <summary>
        /// Child event queued by the chosen option; its roll always passes, and it is consumed when
        /// next resolved.
        /// </summary>
        Maybe<int> childEventId;
        /// <summary>
        /// Prestige lost on the next ignore; it doubles after each ignore and is reset when an
        /// accepted event opens.
        /// </summary>
        int currentIgnoreDamage;
        /// <summary>
        /// Set between DESERIALIZATION_STARTED and DESERIALIZATION_DONE, so that an event hour
        /// passing during loading is deferred.
        /// </summary>
        bool isDeserializationOngoing;
        /// <summary>
        /// Marks that the event hour arrived while loading; the event is then resolved after the
        /// load transition.
        /// </summary>
        bool hasEventDuringLoading;
        /// <summary>
        /// Each matcher is built on first use and then reused; it captures this handler.
        /// </summary>
        IOptionMatcher<GameEvent.EventInstance> forceOpenMatcher;
        IOptionMatcher<GameEvent.EventInstance> prepareUiMatcher;
        IOptionMatcher<GameEvent.EventInstance> prepareEventMatcher;
        /// <summary>
        /// Extra chance added to the next roll and then reset; it is set to 1 when a resolved event
        /// had no selectable option.
        /// </summary>
        float eventProbabilityModifier;
        IFuncOptionMatcher<GameEvent.EventInstance, Option<GameEvent.EventInstance>> validEventMatcher;
        IOptionMatcher<GameEvent.EventInstance> openChoicePopupMatcher;
		const string REDUCE_PRESTIGE_LOSS_RESEARCH = "ReducePrestigeLoss";
        IFuncOptionMatcher<GameEvent.EventInstance, bool> canOpenMatcher;
        IOptionMatcher<GameEvent.EventInstance> rememberEvent;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(eventsPool);
            Assertion.AssertNotNull(testEventsPool);
            Assertion.AssertNotNull(popupHandler);
            Assertion.AssertNotNull(uiHandler);

            // The pool is chosen once here for both managers, so a later change to
            // USE_TEST_EVENTS_POOL affects only GET_EVENTS_POOL and the test-id lookup.
            GameEvent.EventsPool eventsToUse = ResolveEventsPool();
            instanceManager = new GameEvent.EventInstanceManager(eventsToUse);
            selectionStrategy = new GameEventSelectionStrategy();
            selectionManager = new GameEvent.EventSelectionManager(eventsToUse, selectionStrategy, GameEvent.Rarity.COMMON);
            // Reset here and again on each new year, so that selection starts fresh for each
            // school year.
            selectionManager.Reset();

            AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
            AddSignalListener(GameSignals.YEAR_CHANGED, OnYearChanged);
            AddSignalListener(GameSignals.IGNORE_EVENT, IgnoreEvent);
            AddSignalListener(GameSignals.ACCEPT_EVENT, AcceptEvent);
            AddSignalListener(GameSignals.SELECT_EVENT_OPTION, OnEventOptionSelected);
            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, OnDeserializationStarted);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
            AddSignalListener(GameSignals.LOAD_GAME_FILE_DONE_AFTER_TRANSITION, OnLoadGameFileDoneAfterTransition);
            AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, HidePopup);
            AddSignalListener(GameSignals.LOAD_PROCESS_STARTED, HidePopup);
            // These three signals carry typed payloads (an HourChanged, an event id, a flag) and
            // are subscribed through the signal's own AddListener.
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
            GameSignals.OPEN_EVENT.AddListener(ForceOpenEvent);
            GameSignals.SET_ALLOW_GAME_EVENTS.AddListener(SetAllowGameEvents);
            GET_EVENTS_POOL.RegisterProvider(_ => ResolveEventsPool());
            GET_IGNORE_DAMAGE.RegisterProvider(_ => currentIgnoreDamage);
        }

        /// <summary>
        /// Opens the panel for any event id directly, skipping the roll, CanOpen and the popup;
        /// resolvedEvent is left unchanged.
        /// </summary>
        void ForceOpenEvent(int eventId)
        {
            if (forceOpenMatcher == null)
            {
                forceOpenMatcher = new DelegateOptionMatcher<GameEvent.EventInstance>(
                    instance =>
                    {
                        uiHandler.Prepare(instance);
                        GameSignals.OPEN_EVENT_PANEL.Dispatch();
                    }
                );
            }

            instanceManager.Get(eventId).Match(forceOpenMatcher);
        }

        void SetAllowGameEvents(bool allow)
        {
            allowEvents = allow;
        }

        GameEvent.EventsPool ResolveEventsPool()
        {
            var useTestEventsPool = USE_TEST_EVENTS_POOL.Value;

            return useTestEventsPool ? testEventsPool : eventsPool;
        }

        void PrepareUi()
        {
            if (prepareUiMatcher == null)
            {
                prepareUiMatcher = new DelegateOptionMatcher<GameEvent.EventInstance>(
                    instance => uiHandler.Prepare(instance)
                );
            }

            // Only a held resolved event is handed to the UI.
            resolvedEvent.Match(prepareUiMatcher);
        }

        void OnDeserializationStarted(ISignalParameters parameters)
        {
            isDeserializationOngoing = true;
        }

        void OnDeserializationDone(ISignalParameters parameters)
        {
            // In testing mode, a load resolves an event and opens the popup at once;
            // isDeserializationOngoing is cleared only after that.
            if (EVENT_TESTING_ENABLED.Value)
            {
                ResolveEvent();
                OpenChoicePopup();
            }

            isDeserializationOngoing = false;
        }

        void OnLoadGameFileDoneAfterTransition(ISignalParameters parameters)
        {
            // Runs the event whose hour passed while loading, once the load transition has ended.
            if (hasEventDuringLoading)
            {
                ResolveAndOpenEvent();
                hasEventDuringLoading = false;
            }
        }

        void OnDayChanged(ISignalParameters parameters)
        {
            if (!EVENTS_ENABLED.Value)
            {
                return;
            }

            var schoolStarted = GameQueries.IS_SCHOOL_STARTED.Execute();

            if (!schoolStarted)
            {
                return;
            }

            if (!allowEvents)
            {
                return;
            }

            // Drawn only when events are enabled, the school has started and events are allowed;
            // otherwise the previous hour is kept.
            ResolveEventHour();
        }

        void OnYearChanged(ISignalParameters parameters)
        {
            // A new school year restarts selection and lets non-recurring events appear again.
            selectionManager.Reset();
            openedEvents.Clear();
        }

        void ResolveEventHour()
        {
            var from = EVENT_OCCUR_TIME_FROM.Value;
            var to = EVENT_OCCUR_TIME_TO.Value;
            // Unity's int Random.Range excludes its maximum, hence the +1.
            eventHour = Random.Range(from, to + 1);	// ends are inclusive
        }

        Option<GameEvent.EventInstance> ResolveEvent()
        {
            var testing = EVENT_TESTING_ENABLED.Value;
            var schoolStarted = GameQueries.IS_SCHOOL_STARTED.Execute();

            // Outside testing there is no event before school starts; returning here also leaves
            // eventProbabilityModifier untouched for a later roll.
            if (!testing && !schoolStarted)
            {
                return Option<GameEvent.EventInstance>.NONE;
            }

            float eventProbability = ResolveEventProbability();
            // Float Random.Range includes both ends, so a probability of 1 or more always passes;
            // a probability of 0.3 passes only for rolls up to 0.3.
            float random = Random.Range(0f, 1f);

            if (random > eventProbability)
            {
                return Option<GameEvent.EventInstance>.NONE;
            }

            return ResolveNextEvent();
        }

        float ResolveEventProbability()
        {
            // A pending child event always appears.
            if (childEventId.HasValue)
            {
                return 1f;
            }

            // For example, a per-day chance of 0.25 plus a modifier of 1 gives 1.25, a certain
            // event; without the modifier, about one roll in four passes.
            var probability = (EVENT_TESTING_ENABLED.Value ? 1f : EVENT_PROBABILITY_PER_DAY.Value) + eventProbabilityModifier;

            // The modifier applies to one roll only.
            eventProbabilityModifier = 0f;

            return probability;
        }

        Option<GameEvent.EventInstance> ResolveNextEvent()
        {
            // Testing picks the configured event directly, without CanOpen, unless a child event
            // is pending; the assertion reports the id that was not found.
            if (EVENT_TESTING_ENABLED.Value && !childEventId.HasValue)
            {
                Maybe<GameEvent.EventData> eventData = ResolveEventsPool().Find(EVENT_ID_TO_TEST.Value);

                Assertion.Assert(eventData.HasValue, EVENT_ID_TO_TEST.Value);

                return instanceManager.Get(eventData.Value.IntId);
            }

            // Built before either resolver below uses it; it yields the instance only when CanOpen
            // passes, and none for an absent instance.
            if (validEventMatcher == null)
            {
                validEventMatcher = new DelegateFuncOptionMatcher<GameEvent.EventInstance, Option<GameEvent.EventInstance>>(
                    eventInstance => CanOpen(eventInstance)
                        ? Option<GameEvent.EventInstance>.Some(eventInstance)
                        : Option<GameEvent.EventInstance>.NONE,
                    () => Option<GameEvent.EventInstance>.NONE
                );
            }

            return childEventId.HasValue ? ResolveChildEvent() : ResolveFromSelectionManager();
        }

        bool CanOpen(GameEvent.EventInstance instance)
        {
            // An event needs all its requirements met and at least one selectable option.
            bool requirementsMet = instance.AreAllRequirementsMet && instance.HasSelectableOption;
            GameEvent.EventData data = instance.Data;

            // Recurring events may repeat within a year; others open only if not opened since the
            // last year change or load.
            if (data.Recurring)
            {
                return requirementsMet;
            }

            return requirementsMet && !openedEvents.WasOpened(data.IntId);
        }

        Option<GameEvent.EventInstance> ResolveChildEvent()
        {
            Assertion.Assert(childEventId.HasValue);

            if (!childEventId.HasValue)
            {
                return Option<GameEvent.EventInstance>.NONE;
            }

            Option<GameEvent.EventInstance> instance = instanceManager.Get(childEventId.Value);
            // Cleared before the check so the child is tried only once; if it cannot open, regular
            // selection takes over.
            childEventId = Maybe<int>.Nothing;

            Option<GameEvent.EventInstance> option = instance.Match(validEventMatcher);

            return option.IsSome ? option : ResolveFromSelectionManager();
        }

        Option<GameEvent.EventInstance> ResolveFromSelectionManager()
        {
            // Keeps drawing ids until one passes CanOpen; a Nothing id or an exhausted manager
            // ends with no event.
            while (selectionManager.HasMoreEvents)
            {
                Maybe<int> eventId = selectionManager.ResolveNextEvent();

                if (!eventId.HasValue)
                {
                    return Option<GameEvent.EventInstance>.NONE;
                }

                Option<GameEvent.EventInstance> instance = instanceManager.Get(eventId.Value);
                Option<GameEvent.EventInstance> option = instance.Match(validEventMatcher);

                if (option.IsSome)
                {
                    return option;
                }
            }

            return Option<GameEvent.EventInstance>.NONE;
        }

        void OnHourChanged(HourChanged parameter)
        {
            if (openChoicePopupMatcher == null)
            {
                // An event with a selectable option opens the popup; one without makes the next
                // roll certain through eventProbabilityModifier.
                openChoicePopupMatcher = new DelegateOptionMatcher<GameEvent.EventInstance>(
                    instance =>
                    {
                        if (instance.HasSelectableOption)
                        {
                            OpenChoicePopup();
                        }
                        else
                        {
                            eventProbabilityModifier = 1f;
                        }
                    }
                );
            }

            // Testing mode resolves every hour, ignoring the event hour and allowEvents.
            if (EVENT_TESTING_ENABLED.Value)
            {
                resolvedEvent = ResolveEvent();
                resolvedEvent.Match(openChoicePopupMatcher);
                return;
            }

            if (parameter.hour == eventHour)
            {
                // During a load, the event is deferred to OnLoadGameFileDoneAfterTransition.
                if (isDeserializationOngoing)
                {
                    hasEventDuringLoading = true;
                    return;
                }

                ResolveAndOpenEvent();
            }
        }

        void ResolveAndOpenEvent()
        {
            // The school and allowEvents are checked again when the event fires, since they can
            // change after the hour was drawn.
            var schoolStarted = GameQueries.IS_SCHOOL_STARTED.Execute();

            if (!schoolStarted)
            {
                return;
            }

            if (!allowEvents)
            {
                return;
            }

            resolvedEvent = ResolveEvent();
            // openChoicePopupMatcher is built by then: both callers reach this point only after
            // OnHourChanged has run.
            resolvedEvent.Match(openChoicePopupMatcher);
        }

        void OpenChoicePopup()
        {
            // Raises the ignore damage to the configured minimum before the player can ignore.
            FixIgnoreDamage();
            popupHandler.Open();
            GameSignals.OPEN_EVENT_POPUP.Dispatch();
        }

        void HidePopup(ISignalParameters parameters)
        {
            popupHandler.Hide();
        }

        void IgnoreEvent(ISignalParameters parameters)
        {
            // While the research is locked, the full current damage applies, otherwise just 1; for
            // example, starting at 10, successive ignores cost 10, 20, 40 until an accepted event
            // resets it.
            int damage = ResearchUtils.IsLocked(REDUCE_PRESTIGE_LOSS_RESEARCH) ? currentIgnoreDamage : 1;

            GameSignals.SUBTRACT_PRESTIGE.Dispatch(new DeltaPrestige(damage));

            // Doubling happens whether or not the research reduced this loss.
            currentIgnoreDamage *= 2;
        }

        void AcceptEvent(ISignalParameters parameters)
        {
            if (canOpenMatcher == null)
            {
                canOpenMatcher = new DelegateFuncOptionMatcher<GameEvent.EventInstance, bool>(CanOpen, () => false);
            }

            // Requirements may have changed since the popup opened, so an event that can no longer
            // open is replaced by a random fallback, which is asserted to be openable.
            if (!resolvedEvent.Match(canOpenMatcher))
            {
                resolvedEvent = ResolveFallbackEvent();
                Assertion.Assert(resolvedEvent.Match(canOpenMatcher));
            }

            // The panel opens only for an openable event; opening it resets the ignore damage to
            // the configured value.
            if (resolvedEvent.Match(canOpenMatcher))
            {
                PrepareUi();
                GameSignals.OPEN_EVENT_PANEL.Dispatch();
                currentIgnoreDamage = IGNORE_EVENT_PRESTIGE_DAMAGE.Value;
            }
        }

        Option<GameEvent.EventInstance> ResolveFallbackEvent()
        {
            // Int Random.Range excludes the maximum, so each index is equally likely.
            int randomIndex = UnityEngine.Random.Range(0, FALLBACK_EVENT_IDS.Length);
            int eventId = FALLBACK_EVENT_IDS[randomIndex];
            var option = instanceManager.Get(eventId);

            return option;
        }

        void OnEventOptionSelected(ISignalParameters parameters)
        {
            // Signals without an OptionInstance under "SelectedOption" are ignored.
            if (!(parameters.GetParameter("SelectedOption") is GameEvent.OptionInstance option))
            {
                return;
            }

            // Any choice marks the resolved event as opened for this year, so CanOpen rejects it
            // later unless it is recurring.
            RememberEvent();

            if (option.Data.HasChildEvent)
            {
                // Only one child can be pending; it makes the next roll certain and is tried
                // before normal selection.
                Assertion.Assert(!childEventId.HasValue);
                childEventId = new Maybe<int>(option.Data.ChildEventId);
            }
        }

        void RememberEvent()
        {
            if (rememberEvent == null)
            {
                rememberEvent = new DelegateOptionMatcher<GameEvent.EventInstance>(
                    instance => openedEvents.Remember(instance.IntId)
                );
            }

            resolvedEvent.Match(rememberEvent);
        }

        #region Attributes

        /// <summary>
        /// Saved as -1 when there is no child event, and any negative value loads as none; a saved
        /// 12 restores child event 12.
        /// </summary>
        [Persist(-1)]
        public int ChildEventId
        {
            get => childEventId.HasValue ? childEventId.Value : -1;
            set => childEventId = value < 0 ? Maybe<int>.Nothing : new Maybe<int>(value);
        }

        [Persist(0)]
        public int EventHour
        {
            get => eventHour;
            set => eventHour = value;
        }

        [Persist(10)]
        public int CurrentIgnoreDamage
        {
            get => currentIgnoreDamage;
            set => currentIgnoreDamage = value;
        }
        #endregion

        /// <summary>
        /// A load begins with a new school's ignore damage, the configured one, and no event opened
        /// this year; a save's replace them.
        /// </summary>
        public override void Load()
        {
            currentIgnoreDamage = IGNORE_EVENT_PRESTIGE_DAMAGE.Value;
            openedEvents.Clear();
        }

        public override void Serialize(XmlWriter writer)
        {
            // Persisted properties are written first, then the opened-event attribute on the same
            // element.
            WRITER.WriteProperties(writer, this);
            openedEvents.Serialize(writer);
        }

        public override void Deserialize(Common.Xml.SimpleXmlNode node)
        {
            LOADER.Load(node, this);
            openedEvents.Deserialize(node);
            // Raises a saved ignore damage to the current configured value; for example, a saved
            // 10 with 20 configured becomes 20, while higher saved values stay.
            FixIgnoreDamage();
        }

        /// <summary>
        /// Only raises the damage and never lowers it; it runs after each load and before each
        /// popup.
        /// </summary>
        void FixIgnoreDamage()
        {
            var currentDifficulty = IGNORE_EVENT_PRESTIGE_DAMAGE.Value;

            if (currentIgnoreDamage < currentDifficulty)
            {
                currentIgnoreDamage = currentDifficulty;
            }
        }
    }
}
