/*
 * Builds the game events part of the scene and the data behind it. EventsPool creates one pool
 * holding three events declared here plus every event from EventPiecesScene, all made by Event and
 * Option, which set fields by name through Data. Load builds the icon dictionary, a row prefab
 * manager shared by the panel and its three option cards, the popup, the panel and the testers'
 * browser. It then hands the pool and both handlers to one GameEventsHandler on the root.
 */
using System;
using System.Collections.Generic;
using Common;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game events' part of the scene: the events pool asset, the popup that announces an
    /// event and the panel where the player picks an option.
    /// </summary>
    public static class EventsScene
    {
        /// <summary>The fallback events that GameEventsHandler opens by id when its pick no longer can.</summary>
        public const int STUDENT_APPROVAL = 93;
        public const int TEACHER_APPROVAL = 94;
        public const int ALUMNI_DONATION = 1;

        public static GameObject Load()
        {
            // The pool is built before any scene object. The same instance later goes to
            // GameEventsHandler as both its events pool and its test pool.
            var pool = EventsPool();
            var root = Scene.Create("GameEventsRoot");
            // Two blank icons, funds and prestige. Both row prefabs below receive this dictionary,
            // so every pooled cost and effect row picks its icon from these two.
            var icons = Scene.Add<SpriteDictionary>(Scene.Create("EventIcons", root.transform), "sprites", new[] { Icon(EventIconIds.FUNDS), Icon(EventIconIds.PRESTIGE) });
            var rows = Scene.Add<PrefabManager>(Scene.Create("EventRows", root.transform), "prefabs", new[] { Row<EventCostDisplay>(icons), Row<EventEffectDisplay>(icons) });
            rows.gameObject.SetActive(true);

            var popup = Scene.Create("EventPopup", root.transform);
            var popupHandler = Scene.Add<GameEventPopupHandler>(popup,
                "timerSlider", Scene.Child<Slider>(popup, "Timer"),
                "timeLabel", Scene.Child<Text>(popup, "Time"),
                "cachedAnimation", popup.AddComponent<Animation>(),
                "prestigeDamageLabel", Scene.Child<Text>(popup, "PrestigeDamage"));

            var panel = Scene.Create("EventPanel", root.transform);
            // Three option cards, named Option1 to Option3 by the i + 1 in the loop. Every card,
            // and the panel's handler, draws rows from the same rows manager.
            var cards = new EventOptionDisplay[3];
            for (int i = 0; i < cards.Length; i++)
            {
                cards[i] = OptionCard(panel, "Option" + (i + 1), rows);
            }
            var effects = Scene.Create("ResolvedEffects", panel.transform);
            effects.SetActive(true);
            var resolution = Scene.Create("Resolution", panel.transform);
            var uiHandler = Scene.Add<GameEventUiHandler>(panel,
                "headerLabel", Scene.Child<Text>(panel, "Header"),
                "eventIcon", Scene.Child<RawImage>(panel, "Icon"),
                "eventTextLabel", Scene.Child<Text>(panel, "Text"),
                "resolvedEffectsParent", effects.transform,
                "pool", rows,
                "resolutionRootView", resolution,
                "resolutionSlider", Scene.Child<Slider>(resolution, "Progress"),
                "closeButton", Scene.Child<Button>(panel, "Close"),
                "optionDisplays", cards);

            // Passing the same pool as eventsPool and testEventsPool makes the events offered for
            // testing the same as the game's.
            Scene.Add<GameEventsHandler>(root, "eventsPool", pool, "testEventsPool", pool, "popupHandler", popupHandler, "uiHandler", uiHandler);

            // The testers' list of every event, closed until it is opened.
            var browser = Scene.Create("EventsBrowser", root.transform);
            var list = Scene.Create("List", browser.transform);
            list.SetActive(true);
            var browserHandler = Scene.Add<GameEventsBrowserHandler>(browser,
                "pool", Scene.Add<PrefabManager>(browser, "prefabs", new[] { EventToTestRowPrefab() }),
                "scrollViewRoot", list.transform);
            // Its search field filters the rows; the HUD's testing button opens it.
            Scene.Child<InputField>(browser, "Search").onEndEdit.AddListener(text => browserHandler.SearchText = text);
            // The opening button is looked up under the root rather than under the browser, which
            // stays inactive until this listener runs.
            Scene.Child<Button>(root, "EventsBrowserButton").onClick.AddListener(() => browser.SetActive(true));
            // Popup and panel are switched on only after their handlers and the GameEventsHandler
            // have been attached and wired.
            popup.SetActive(true);
            panel.SetActive(true);
            return root;
        }

        private static GameEvent.EventsPool EventsPool()
        {
            // Created at runtime with CreateInstance, so the pool exists only in memory and not as
            // an asset file.
            var pool = ScriptableObject.CreateInstance<GameEvent.EventsPool>();
            // The two approval events recur and have empty requirement lists. AlumniDonation is
            // the only event that does not recur; it needs prestige of at least 10 and gives
            // ThankTheAlumni an 80 success chance, where every other option in the document uses
            // 100. NameAHallAfterThem additionally needs prestige of exactly 10 and at most 20.
            var events = new List<GameEvent.EventData>
            {
                Event(STUDENT_APPROVAL, "StudentApproval", true, new List<GameEvent.Requirement>(),
                    Option("HostStudentParty", 100, Costs(new FundsCost { amount = new NamedInt("amount", 2000) }), Effects(new AddPrestige { amount = new NamedInt("amount", 5) })),
                    Option("DeclineStudentParty", 100, Costs(), Effects(new DeductPrestige { amount = new NamedInt("amount", 2) }))),
                Event(TEACHER_APPROVAL, "TeacherApproval", true, new List<GameEvent.Requirement>(),
                    Option("RaiseTeacherBonus", 100, Costs(new FundsCost { amount = new NamedInt("amount", 3000) }), Effects(new AddPrestige { amount = new NamedInt("amount", 5) })),
                    Option("KeepTeacherPay", 100, Costs(), Effects(new DeductPrestige { amount = new NamedInt("amount", 3) }))),
                Event(ALUMNI_DONATION, "AlumniDonation", false, new List<GameEvent.Requirement> { new HasPrestigeGreaterThanOrEqual { valueToCompare = new NamedInt("valueToCompare", 10) } },
                    Option("ThankTheAlumni", 80, Costs(new PrestigeCost { amount = new NamedInt("amount", 2) }), Effects(new AddFunds { amount = new NamedInt("amount", 5000) })),
                    Option("DeclineTheDonation", 100, Costs(), Effects(new AddPrestige { amount = new NamedInt("amount", 1) })),
                    EventPiecesScene.WithRequirements(Option("NameAHallAfterThem", 100, Costs(), Effects()),
                        new HasPrestigeEqualTo { valueToCompare = new NamedInt("valueToCompare", 10) },
                        new HasPrestigeLesserThanOrEqual { valueToCompare = new NamedInt("valueToCompare", 20) })),
            };
            // AddRange drains both iterators here, so their events are built now and follow the
            // three above in the order they are yielded.
            events.AddRange(EventPiecesScene.Events());
            events.AddRange(EventPiecesScene.MoreEvents());
            Engine.SetField(pool, "events", events);
            return pool;
        }

        /// <summary>
        /// Each event's nameId is its id, and its descriptionId appends Description, so Event(201,
        /// "StudentFees", ...) gets nameId StudentFees and descriptionId StudentFeesDescription.
        /// The options array goes into a new list, while the requirements list is passed on as
        /// given.
        /// </summary>
        internal static GameEvent.EventData Event(int intId, string id, bool recurring, List<GameEvent.Requirement> requirements, params GameEvent.OptionData[] options)
        {
            return Data<GameEvent.EventData>("intId", intId, "id", id, "nameId", id, "descriptionId", id + "Description",
                "recurring", recurring, "requirements", requirements, "options", new List<GameEvent.OptionData>(options));
        }

        /// <summary>
        /// The outcome text ids follow the option id: Option("ClaimTheRebate", ...) gets
        /// trueOutcomeTextId ClaimTheRebateSuccess and falseOutcomeTextId ClaimTheRebateFailure.
        /// trueOutcomeProbability is passed through unchanged.
        /// </summary>
        internal static GameEvent.OptionData Option(string id, int trueOutcomeProbability, List<GameEvent.Cost> costs, List<GameEvent.Effect> effects)
        {
            return Data<GameEvent.OptionData>("descriptionId", id, "trueOutcomeProbability", trueOutcomeProbability,
                "trueOutcomeTextId", id + "Success", "falseOutcomeTextId", id + "Failure", "costs", costs, "effects", effects);
        }

        /// <summary>
        /// Called with no arguments, Costs and Effects give empty lists rather than null, and every
        /// option without costs or effects is built that way.
        /// </summary>
        internal static List<GameEvent.Cost> Costs(params GameEvent.Cost[] costs) => new List<GameEvent.Cost>(costs);

        internal static List<GameEvent.Effect> Effects(params GameEvent.Effect[] effects) => new List<GameEvent.Effect>(effects);

        /// <summary>An authored data object with its serialized fields set.</summary>
        private static T Data<T>(params object[] fields)
        {
            // Activator requires T to have a public parameterless constructor. The arguments come
            // as name and value pairs read two at a time, so an odd count reaches past the end at
            // fields[i + 1] and throws.
            object data = Activator.CreateInstance(typeof(T));
            for (int i = 0; i < fields.Length; i += 2)
            {
                Engine.SetField(data, (string)fields[i], fields[i + 1]);
            }
            return (T)data;
        }

        /// <summary>Missing art: a blank sprite with the icon's name.</summary>
        private static Sprite Icon(string name)
        {
            // A 1 by 1 blank texture with a matching rect and its pivot at the corner; only the
            // name, taken from EventIconIds, tells the two icons apart.
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>A pooled cost or effect row: its icon, its label and the icons to pick from.</summary>
        private static GameObject Row<T>(SpriteDictionary icons) where T : Component
        {
            // Named after the display type, so the two row prefabs come out as EventCostDisplay
            // and EventEffectDisplay. Both types take the same icon, label and iconsDictionary
            // fields, which lets one helper serve them.
            var prefab = Scene.Create(typeof(T).Name);
            prefab.AddComponent<SwarmItem>();
            Scene.Add<T>(prefab, "icon", Scene.Child<Image>(prefab, "Icon"), "label", Scene.Child<Text>(prefab, "Label"), "iconsDictionary", icons);
            return prefab;
        }

        private static GameObject EventToTestRowPrefab()
        {
            // Built the same way as Row: a SwarmItem plus a component wired to its Header,
            // Description and Open children.
            var prefab = Scene.Create("EventToTestRow");
            prefab.AddComponent<SwarmItem>();
            Scene.Add<EventToTestRow>(prefab,
                "headerLabel", Scene.Child<Text>(prefab, "Header"),
                "descriptionLabel", Scene.Child<Text>(prefab, "Description"),
                "openButton", Scene.Child<Button>(prefab, "Open"));
            return prefab;
        }

        private static EventOptionDisplay OptionCard(GameObject panel, string name, PrefabManager rows)
        {
            // Costs and Effects are switched on as the parents for the rows the card draws from
            // the manager. The disabled header and body colours are the same mid grey, 0.5 on each
            // channel.
            var card = Scene.Create(name, panel.transform);
            var costs = Scene.Create("Costs", card.transform);
            var effects = Scene.Create("Effects", card.transform);
            costs.SetActive(true);
            effects.SetActive(true);
            var display = Scene.Add<EventOptionDisplay>(card,
                "pool", rows,
                "tooltipDispatcher", card.AddComponent<PointerFollowingTooltipDispatcher>(),
                "costsParent", costs.transform,
                "optionLabel", Scene.Child<Text>(card, "Label"),
                "chanceLabel", Scene.Child<Text>(card, "Chance"),
                "effectsParent", effects.transform,
                "button", Scene.Child<Button>(card, "Select"),
                "headerBackground", Scene.Child<Image>(card, "Header"),
                "bodyBackground", Scene.Child<Image>(card, "Body"),
                "headerDisabledColor", new Color(0.5f, 0.5f, 0.5f),
                "bodyDisabledColor", new Color(0.5f, 0.5f, 0.5f));
            card.SetActive(true);
            return display;
        }
    }
}
