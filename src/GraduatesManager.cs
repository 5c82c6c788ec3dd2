using System.Xml;
using Common;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Counts the school's graduates: when the year-end exams are done
    /// (EXAM_RESULTS_COUNTS_PROCESSING_DONE) the seniors who passed them (the evaluation's senior
    /// results) are added to the total that GET_ACCUMULATED_GRADUATES_COUNT answers. The total is
    /// kept with the save.
    /// </summary>
    public class GraduatesManager : AcademiaComponent
    {
        private const string EVALUATION_MANAGER = "MainHUDEvaluationManager";

        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(GraduatesManager));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(GraduatesManager));

        [Persist(0)]
        public int AccumulatedGraduatesCount { get; set; }

        private void Awake()
        {
            GameSignals.EXAM_RESULTS_COUNTS_PROCESSING_DONE.AddListener(OnExamResultsProcessed);
            GameQueries.GET_ACCUMULATED_GRADUATES_COUNT.RegisterProvider(_ => AccumulatedGraduatesCount);
        }

        private void OnDestroy()
        {
            GameSignals.EXAM_RESULTS_COUNTS_PROCESSING_DONE.RemoveListener(OnExamResultsProcessed);
        }

        private void OnExamResultsProcessed(ExamResultsParameters parameters)
        {
            EvaluationData evaluation = UnityUtils.GetRequiredComponent<EvaluationPanelHandler>(EVALUATION_MANAGER).EvaluationData;
            AccumulatedGraduatesCount += evaluation.GetYearLevelResultsData(YearLevel.SENIOR.Level - 1).PassCount;
        }

        /// <summary>
        /// A load begins with no graduates: the new school's lot and the scenarios' templates have
        /// none, and a save's count replaces it.
        /// </summary>
        public override void Load()
        {
            AccumulatedGraduatesCount = 0;
        }

        public override void Serialize(XmlWriter writer)
        {
            WRITER.WriteProperties(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            LOADER.Load(node, this);
        }
    }
}
