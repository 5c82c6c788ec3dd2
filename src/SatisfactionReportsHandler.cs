using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using static Game.GameSignals;
using static Game.GameQueries;

namespace Game
{
    /// <summary>
    /// Tallies happy, unhappy and dropout thoughts from per-student reports, rations daily dropouts
    /// by population, and saves dropout counts and the remaining dropout allowance.
    /// </summary>
    public class SatisfactionReportsHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField] private GameObject happyStudentsContent;
        [SerializeField] private GameObject unhappyStudentsContent;
        [SerializeField] private GameObject droppedOutStudentsContent;
        [SerializeField] private PrefabManager prefabManager;


        /// <summary>
        /// Keyed by student id, so each student is counted once, using their latest report.
        /// </summary>
        private readonly Dictionary<int, SatisfactionStudentReportsEntryParameter> studentInformationMap =
            new Dictionary<int, SatisfactionStudentReportsEntryParameter>();

        //These maps are like custom arrays, the string is the ID of the thought, both happy, unhappy and dropout 
        private readonly Dictionary<string, SatisfactionRowEntry> happyThoughtsDisplayMap =
            new Dictionary<string, SatisfactionRowEntry>();

        private readonly Dictionary<string, SatisfactionRowEntry> unhappyThoughtsDisplayMap =
            new Dictionary<string, SatisfactionRowEntry>();

        private readonly Dictionary<string, SatisfactionRowEntry> dropoutsThoughtsDisplayMap =
            new Dictionary<string, SatisfactionRowEntry>();

        private const string DISPLAY_ROW_PREFAB_ID = "SatisfactionPanelEntry";
        
        //These are used to initialize the maps to have them pre filled for any all available sat types, even if they are empty
        private Transform happyTransform;
        private Transform unhappyTransform;
        private Transform droppedOutTransform;
        
        private static readonly FloatGameVariable STUDENT_POPULATION_DROPOUT_PERCENTAGE =
            new FloatGameVariable("StudentPopulationDropoutPercentage");

        //Represents how many students may still drop out
        private static int DropoutThresholdByPopulation { get; set; }
        
        protected override void Awake()
        {
            base.Awake();
            happyTransform = happyStudentsContent.transform;
            unhappyTransform = unhappyStudentsContent.transform;
            droppedOutTransform = droppedOutStudentsContent.transform;

            // Added directly rather than through AddSignalListener, so it is removed by hand in
            // OnDestroy.
            ADD_SATISFACTION_TO_REPORTS.AddListener(AddStudentToList);
            AddSignalListener(OPEN_SATISFACTION_REPORT, parameters => UpdateDataAndUi());
            AddSignalListener(DAY_CHANGED, OnDayChanged);

            //We need this to ensure that load all the saved data, even without the panel opening, in case we don't open it before we play month/days, that way we can
            //calculate counts at the end of the month, and handle the full data in the serialization method
            AddSignalListener(DESERIALIZATION_STARTED, ClearData);
            // A new school year clears the stored student reports and blocks dropouts until the
            // next day change sets the allowance.
            AddSignalListener(START_SCHOOL_YEAR, ClearData);

            //Update the localization at the start and when we change languages
            AddSignalListener(DESERIALIZATION_DONE, UpdateLocalization);
            AddSignalListener(LANGUAGE_CHANGED,UpdateLocalization);
            
            // All rows are created up front so dictionary lookups while counting never miss a
            // known need or health cause.
            PrepareDisplayMaps();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ADD_SATISFACTION_TO_REPORTS.RemoveListener(AddStudentToList);
        }

        private void OnDayChanged(ISignalParameters parameters)
        {
            // Threshold is calculated: 
            //      Students * Percentage + 1: To ensure that there is always at least 1 student which can leave every time
            DropoutThresholdByPopulation = Mathf.RoundToInt(STUDENT_POPULATION_DROPOUT_PERCENTAGE.Value * GET_STUDENT_COUNT.Execute()) + 1;
        }

        /// <summary>
        /// Uses up one unit of the shared daily allowance for each student allowed to drop out;
        /// when it reaches zero or below, no one else may leave until the next day change.
        /// </summary>
        public static bool CanStudentDropout(SatisfactionComponentDataWrapper satisfactionWrapper, 
            CharacterNeeds characterNeeds)
        {
            if (DropoutThresholdByPopulation <= 0 || !satisfactionWrapper.WillDropOut)
            {
                return false;
            }
            DropoutThresholdByPopulation--;

            //Force drops out, use the lowest need to have enough data to count it as a dropout for the reports
            int idOfNeedToAffect = satisfactionWrapper.LowestNeed.EnumId;
            CharacterNeed need = characterNeeds.GetNeedAt(idOfNeedToAffect);
            // Zeroing the lowest need makes it the reported dropout cause.
            need.Value = 0;
            return true;
        }

        private void ClearData(ISignalParameters parameters)
        {
            studentInformationMap.Clear();
            // -1 blocks all dropouts until OnDayChanged sets a fresh allowance.
            DropoutThresholdByPopulation = -1;
        }
        
        private void AddRowEntryToDictionary(string needTypeString, Transform content, 
            IDictionary<string, SatisfactionRowEntry> map)
        {
            // Keeps the first row for an id; health causes that share a satisfaction string get
            // only one row.
            if (map.ContainsKey(needTypeString))
                return;
            var newObject = prefabManager.Request(DISPLAY_ROW_PREFAB_ID);
            var entry = newObject.GetRequiredComponent<SatisfactionRowEntry>();
            entry.Init(needTypeString, newObject);
            newObject.transform.SetParent(content);
            map.Add(needTypeString, entry);
        }

        private void PrepareDisplayMaps()
        {
            foreach (SatisfactionNeedType need in SatisfactionNeedType.ALL)
            {
                AddRowEntryToDictionary(need.StringId, happyTransform, happyThoughtsDisplayMap);
            
                //We have a bunch of potential health damage thoughts which are grayed out if they don't have matching values
                if (SatisfactionNeedType.HEALTH.Id == need.Id)
                {
                    foreach (HealthDamageCause health in HealthDamageCause.ALL)
                    {
                        AddRowEntryToDictionary(health.SatisfactionString, unhappyTransform, unhappyThoughtsDisplayMap);
                    }
                }
                else
                {
                    AddRowEntryToDictionary(need.StringId, unhappyTransform, unhappyThoughtsDisplayMap);
                }

                if (SatisfactionNeedType.HEALTH.Id == need.Id)
                {
                    foreach (HealthDamageCause healthDamageCause in HealthDamageCause.ALL)
                    {
                        AddRowEntryToDictionary(healthDamageCause.SatisfactionString, droppedOutTransform, dropoutsThoughtsDisplayMap);
                    }
                }
                else
                {
                    AddRowEntryToDictionary(need.StringId, droppedOutTransform, dropoutsThoughtsDisplayMap);

                }
            }
            //Run clears to get default values into all maps
            ClearData(null);
            ClearDisplayCounts();
        }

        /// <summary>
        /// Expelled students are removed instead of stored, so they are no longer counted.
        /// </summary>
        private void AddStudentToList(SatisfactionStudentReportsEntryParameter parameter)
        {
            int id = parameter.StudentId;
            if (IS_STUDENT_EXPELLED.Execute(id))
            {
                studentInformationMap.Remove(id);
                return;
            }
            if (studentInformationMap.ContainsKey(id))
            {
                studentInformationMap[id] = parameter;
            }
            else
            {
                studentInformationMap.Add(id, parameter);
            }
        }

        private void UpdateDataAndUi()
        {
            // Counts are rebuilt from scratch each time; dropout counts keep carrying over when
            // ClearDisplayCounts skips them.
            ClearDisplayCounts();
            foreach (var data in studentInformationMap.Values)
            {
                //Only count dropped out students if we have started the school year
                if (data.IsStudentDroppedOut)
                {

                    if (IS_SCHOOL_STARTED.Execute())
                    {
                        var needType = SatisfactionNeedType.Convert(data.LowestId);
                        if (SatisfactionNeedType.HEALTH.Id == needType.Id)
                        {
                            //Use the specific cause of the health drop out
                            var influencer = HealthDamageCause.Convert(data.HighestHealthDamageContributorId);
                            //Assert that we have found an influencer
                            Assertion.AssertNotNull(influencer);
                            //Replace the influencer with a valid value, while testing the error is printed, this is used for release
                            if (influencer == null)
                            {
                                influencer = HealthDamageCause.HYGIENE;
                            }
                            // Every cause string must already have a row from PrepareDisplayMaps,
                            // or this indexer throws.
                            dropoutsThoughtsDisplayMap[influencer.SatisfactionString].Count++;
                        }
                        else
                        {
                            dropoutsThoughtsDisplayMap[needType.StringId].Count++;
                        }
                    }
                }
                else
                {
                    // Students who stayed add to happy or unhappy rows for each of their needs.
                    AddToMap(data.SatisfactionNeedsList, data.HighestHealthDamageContributorId);
                }
            }
        }

        private void ClearDisplayCounts()
        {
            foreach (var entry in happyThoughtsDisplayMap.Values)
            {
                entry.Count = 0;
            }
            foreach (var entry in unhappyThoughtsDisplayMap.Values)
            {
                entry.Count = 0;
            }

            //Dropout counts are only reset before the first year or while the school year is running
            if (GET_YEAR.Execute() <= 0 || IS_SCHOOL_STARTED.Execute())
            {
                foreach (var entry in dropoutsThoughtsDisplayMap.Values)
                {
                    entry.Count = 0;
                }
            }
        }

        private void AddToMap(SatisfactionNeedsList7 needsList, int highestHealthDamageId)
        {
            foreach (var need in needsList)
            {
                var needType = SatisfactionNeedType.Convert(need.EnumId);
                Assertion.AssertNotNull(needType);
                if (needType == null)
                {
                    continue;
                }
                // Below 50 counts as unhappy and 50 or more as happy; for example, 49.9 is
                // unhappy.
                if (need.Value < 50f)
                {
                    if (SatisfactionNeedType.HEALTH.Id == needType.Id)
                    {
                        //Use the specific cause of the health drop out
                        var influencer = HealthDamageCause.Convert(highestHealthDamageId);
                        //Assert that we have found an influencer
                        Assertion.AssertNotNull(influencer);
                        //Replace the influencer with a valid value, while testing the error is printed, this is used for release
                        if (influencer == null)
                        {
                            influencer = HealthDamageCause.HYGIENE;
                        }
                        unhappyThoughtsDisplayMap[influencer.SatisfactionString].Count++;
                    }
                    else
                    {
                        unhappyThoughtsDisplayMap[needType.StringId].Count++;
                    }
                }
                else
                {
                    happyThoughtsDisplayMap[needType.StringId].Count++;
                }
            }
        }

        private void UpdateLocalization(ISignalParameters parameters)
        {
            foreach (var keyValuePair in happyThoughtsDisplayMap)
            {
                keyValuePair.Value.UpdateText(SatisfactionRowEntry.HAPPY_THOUGHT_INDEX);
            }
            foreach (var keyValuePair in unhappyThoughtsDisplayMap)
            {
                keyValuePair.Value.UpdateText(SatisfactionRowEntry.UNHAPPY_THOUGHT_INDEX);
            }

            foreach (var keyValuePair in dropoutsThoughtsDisplayMap)
            {
                keyValuePair.Value.UpdateText(SatisfactionRowEntry.DROPPED_OUT_THOUGHT_INDEX);
            }
        }

        /// <summary>
        /// Only dropout counts and the remaining allowance are saved; happy and unhappy counts are
        /// rebuilt from live reports.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            //Update the data and ui only if school has started
            if(IS_SCHOOL_STARTED.Execute())
                UpdateDataAndUi();
            writer.WriteAttributeString("RemainingDropouts",DropoutThresholdByPopulation.ToString());
            foreach (var keyValuePair in dropoutsThoughtsDisplayMap)
            {
                writer.WriteStartElement(keyValuePair.Key);
                writer.WriteAttributeString("value", keyValuePair.Value.Count.ToString());
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            if (node.HasAttribute("RemainingDropouts"))
            {
                DropoutThresholdByPopulation = node.GetAttributeAsInt("RemainingDropouts");
            }
            else
            {
                // Saves without the attribute allow one dropout until the next day change.
                DropoutThresholdByPopulation = 1;
            }

            for(int i =0;i<node.Children.Count;i++)
            {
                SimpleXmlNode child = node.Children[i];
                // Each child's tag must be a known dropout row id, or this indexer throws.
                dropoutsThoughtsDisplayMap[child.TagName].Count = child.GetAttributeAsInt("value");
            }
        }
    }
}
