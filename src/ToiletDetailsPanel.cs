/*
 * Drives the toilet details panel. On GameSignals.OPEN_TOILET_DETAILS it stores the zone and loads
 * its ToiletPaper quality into the quality selection. It also shows the required objects, name,
 * report row and gender, and disables the quality buttons while the "QualityToiletPaper" research
 * is locked. Gender and paper quality are stepped through SelectionSequence objects: gender steps
 * write the index back to the zone, and quality steps write the quality into the ToiletPaper
 * component and report it for achievements. DESERIALIZATION_STARTED closes the panel.
 */
using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ToiletDetailsPanel : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Cycle order for the gender buttons: ANY, FEMALE, MALE.
        /// </summary>
        readonly SelectionSequence<Gender> genderSelection = new SelectionSequence<Gender>(new Gender[] { Gender.ANY, Gender.FEMALE, Gender.MALE });
        /// <summary>
        /// Its observer, registered in Awake, is OnToiletPaperQualitySelectionChanged.
        /// </summary>
        readonly SelectionSequence<ToiletPaperQuality> toiletPaperQualitySelection =
            new SelectionSequence<ToiletPaperQuality>(ToiletPaperQuality.ALL);
        
        [SerializeField]
        RequiredObjectsDisplayHandler requiredObjectsHandler;

        [SerializeField]
        InputField nameField;

        [SerializeField]
        Text genderLabel;

        [SerializeField]
        Text toiletPaperQualitySelectionLabel;

        [SerializeField]
        Text costPerDayLabel;

        [SerializeField]
        Text poopStainsChanceValueLabel;

        [SerializeField]
        PointerFollowingTooltipDispatcher tooltipDispatcher;

        Option<Zone> selectedZone = Option<Zone>.NONE;

        [SerializeField] ToiletReportGridRow toiletReportGridRow;

        /// <summary>
        /// The same zone as selectedZone, read without the option wrapper; the gender and quality
        /// step methods use it for the zone and its id.
        /// </summary>
        Zone currentZone;

        /// <summary>
        /// Assigned lazily on the first open.
        /// </summary>
        Action<Zone> onOpenMatcher;
        Option<ToiletPaper> selectedZoneToiletPaper;
        /// <summary>
        /// Set once in Awake to UpdateToiletPaperDisplay, so matching a ToiletPaper needs no new
        /// delegate on each open.
        /// </summary>
        Action<ToiletPaper> updateToiletPaperInfoMatcher;

        [SerializeField]
        Button previousButton;

        [SerializeField]
        Button nextButton;

        /// <summary>
        /// Shown while the quality research is locked; Awake requires at least one.
        /// </summary>
        [SerializeField]
        Image[] disabledBackgrounds;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(requiredObjectsHandler);
            Assertion.AssertNotNull(genderLabel);
            Assertion.AssertNotNull(toiletReportGridRow);
            Assertion.AssertNotNull(toiletPaperQualitySelectionLabel);
            Assertion.AssertNotNull(costPerDayLabel);
            Assertion.AssertNotNull(poopStainsChanceValueLabel);
            Assertion.AssertNotNull(tooltipDispatcher);
            Assertion.AssertNotNull(previousButton);
            Assertion.AssertNotNull(nextButton);
            Assertion.Assert(disabledBackgrounds.Length != 0);

            toiletPaperQualitySelection.AddObserver(OnToiletPaperQualitySelectionChanged);

            updateToiletPaperInfoMatcher = UpdateToiletPaperDisplay;

            AddSignalListener(GameSignals.OPEN_TOILET_DETAILS, OnOpen);
            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, ClosePanel);
        }

        void ClosePanel(ISignalParameters parameters)
        {
            GameSignals.CLOSE_TOILET_DETAILS.Dispatch();
        }

        public string ZoneName
        {
            set
            {
                selectedZone.Match(new SetZoneNameMatcher(value));
            }
        }

        void OnOpen(ISignalParameters parameters)
        {
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            if (onOpenMatcher == null)
            {
                // The method group resolves to the OnOpen(Zone) overload because the field is an
                // Action<Zone>.
                onOpenMatcher = OnOpen;
            }

            // Runs OnOpen(Zone) when a zone is present, which loads its paper quality, required
            // objects and name.
            selectedZone.Match(onOpenMatcher);

            // The same parameter is read again without the option, and the assertion requires it
            // to be a Zone.
            currentZone = parameters.GetParameter("Zone") as Zone;
            Assertion.AssertNotNull(currentZone);

            // The report row's Cubicle value feeds the cost label in
            // OnToiletPaperQualitySelectionChanged.
            toiletReportGridRow.Init(currentZone, 0);
            toiletReportGridRow.UpdateDisplay(GameQueries.GET_TOTAL_DAYS.Execute());

            // Aligns the gender sequence with the zone's stored gender before the label is drawn.
            genderSelection.Select(currentZone.Gender);
            UpdateView();
            // The cost label reads toiletReportGridRow.Cubicle, so the quality is reselected only
            // after the row has been initialised for this zone.
            toiletPaperQualitySelection.Select(toiletPaperQualitySelection.Current);

            // Both branches set the buttons and backgrounds explicitly, because an earlier open
            // may have left them in the other state.
            if (ResearchUtils.IsLocked("QualityToiletPaper"))
            {
                ShowDisabledBackgrounds();
                previousButton.interactable = false;
                nextButton.interactable = false;
            }
            else
            {
                HideDisabledBackgrounds();
                previousButton.interactable = true;
                nextButton.interactable = true;
            }
        }

        void OnOpen(Zone zone)
        {
            selectedZoneToiletPaper = zone.GetComponentAsOption<ToiletPaper>();
            // A toilet zone is required to carry a ToiletPaper component; later quality steps
            // write through this option.
            Assertion.Assert(selectedZoneToiletPaper.IsSome);
            selectedZoneToiletPaper.Match(updateToiletPaperInfoMatcher);

            requiredObjectsHandler.Open(zone);
            nameField.text = zone.Name;
        }

        void UpdateView()
        {
            genderLabel.text = LocalizationCenter.GetTranslation(genderSelection.Current.Id);
        }

        public void SelectNextGender()
        {
            genderSelection.MoveToNext();
            // Writes the new index straight into the zone, so the change applies without any
            // confirm step.
            currentZone.GenderIndex = genderSelection.Current.Index;
            UpdateView();
        }

        public void SelectPreviousGender()
        {
            genderSelection.MoveToPrevious();
            currentZone.GenderIndex = genderSelection.Current.Index;
            UpdateView();
        }

        void OnToiletPaperQualitySelectionChanged(int index)
        {
            // The index argument is not used; the values come from the sequence's current item.
            ToiletPaperQuality selection = toiletPaperQualitySelection.Current;

            string toiletPaperName = LocalizationCenter.GetTranslation(selection.termId);
            toiletPaperQualitySelectionLabel.text = toiletPaperName;

            string day = LocalizationCenter.GetTranslation("Day").ToLower();
            // Cost is the per-cubicle price times the number of cubicles: a price of 2 with 3
            // cubicles gives "$", 6, "/" and the day text.
            costPerDayLabel.text = "$" + (selection.Cost * toiletReportGridRow.Cubicle).AsCommaSeparated() + "/" + day;
            poopStainsChanceValueLabel.text = selection.poopStainsChance.ToPercentText();

            // While the research is locked, the tooltip explains how to unlock the feature instead
            // of describing the quality.
            if (ResearchUtils.IsLocked("QualityToiletPaper"))
            {
                string researchName =
                    LocalizationCenter.GetTranslation("Research/QualityToiletPaper");
                string toiletPaperTooltipMessage = LocalizationCenter.GetTranslation("UnlockByQualityToiletPaper");
                tooltipDispatcher.InitWithTranslation(researchName, toiletPaperTooltipMessage);
            }
            else
            {
                string toiletPaperQualityDescription = LocalizationCenter.GetTranslation(selection.tooltipTermId);
                tooltipDispatcher.InitWithTranslation(toiletPaperName, toiletPaperQualityDescription);                
            }

            GameSignals.TOILET_OPTION_CHANGED.Dispatch();
        }

        public void NextToiletPaperQuality()
        {
            // Advances the sequence, then writes its new current quality into the selected zone's
            // ToiletPaper.
            toiletPaperQualitySelection.MoveToNext();
            selectedZoneToiletPaper.Match(new SetToiletPaperQuality(currentZone.Id,
                toiletPaperQualitySelection.Current));
        }

        public void PreviousToiletPaperQuality()
        {
            toiletPaperQualitySelection.MoveToPrevious();
            selectedZoneToiletPaper.Match(new SetToiletPaperQuality(currentZone.Id, 
                toiletPaperQualitySelection.Current));
        }

        void UpdateToiletPaperDisplay(ToiletPaper toiletPaper)
        {
            // Converts the stored id back to a ToiletPaperQuality so the selection matches the
            // zone being opened.
            ToiletPaperQuality toiletPaperQuality = 
                ToiletPaperQuality.Convert(toiletPaper.ToiletPaperQualityId);
            toiletPaperQualitySelection.Select(toiletPaperQuality);
        }
        
        /// <summary>
        /// Matcher that stores a quality's numeric id on a ToiletPaper, then dispatches
        /// UPDATE_ACHIEVEMENT_REQUIREMENT for "ToiletPaperQualityRequirement" with the zone id and
        /// the quality's string id.
        /// </summary>
        readonly struct SetToiletPaperQuality : IOptionMatcher<ToiletPaper>
        {
            readonly ToiletPaperQuality toiletPaperQualityId;
            readonly int zoneId;

            public SetToiletPaperQuality(int zoneId, ToiletPaperQuality toiletPaperQualityId)
            {
                this.toiletPaperQualityId = toiletPaperQualityId;
                this.zoneId = zoneId;
            }

            public void OnSome(ToiletPaper toiletPaper)
            {
                toiletPaper.ToiletPaperQualityId = toiletPaperQualityId.id;
                AchievementRequirementParams param = new AchievementRequirementParams("ToiletPaperQualityRequirement");
                param.AddIntParameter("ZoneIntId", zoneId);
                param.AddStringParameter("ToiletQualityStringId", toiletPaperQualityId.stringId);
                GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(param);
            }

            public void OnNone() { }
        }

        /// <summary>
        /// Activates every disabled background; HideDisabledBackgrounds deactivates the same set.
        /// </summary>
        void ShowDisabledBackgrounds()
        {
            for (int i = 0; i < disabledBackgrounds.Length; i++)
            {
                disabledBackgrounds[i].gameObject.Activate();
            }
        }

        void HideDisabledBackgrounds()
        {
            for (int i = 0; i < disabledBackgrounds.Length; i++)
            {
                disabledBackgrounds[i].gameObject.Deactivate();
            }
        }
    }
}
