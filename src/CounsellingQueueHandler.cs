using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Query;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Runs the counselling sessions: the delinquents of the counselling group wait in line in the
    /// order they joined it; each game minute, a counselor at work in its office takes the first in
    /// line, if it has no student yet, and each session wears its student's delinquency down by
    /// the CounselingDelinquencyReductionPerMinute game variable until the hold is gone and the
    /// student is no longer a delinquent. A session ends when its student leaves the group or the
    /// school.
    /// </summary>
    public class CounsellingQueueHandler : SignalHandlerAcademiaComponent
    {
        private const string QUEUE = "Queue";

        private readonly List<int> queue = new List<int>();
        private readonly IntToBase64Converter converter = new IntToBase64Converter();
        private CounselorManager counselors;
        private CountdownTimer minuteTimer;
        private float reductionPerMinute;

        protected override void Awake()
        {
            base.Awake();
            counselors = GetRequiredComponent<CounselorManager>();
        }

        private void Start()
        {
            reductionPerMinute = float.Parse(GameVariables.Get("CounselingDelinquencyReductionPerMinute"), System.Globalization.CultureInfo.InvariantCulture);
            minuteTimer = new CountdownTimer(GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute(), "WorldTimeline");
        }

        private void Update()
        {
            minuteTimer.Update();
            if (minuteTimer.HasElapsed())
            {
                minuteTimer.Reset(GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute());
                Tick();
            }
        }

        /// <summary>
        /// The students waiting for a session, first in line first.
        /// </summary>
        public IReadOnlyList<int> Queue => queue;

        /// <summary>
        /// A game minute of the sessions.
        /// </summary>
        public void Tick()
        {
            UpdateQueue();
            for (int i = 0; i < counselors.CharacterCount; i++)
            {
                Counselor counselor = counselors.GetCharacterByIndex(i);
                if (counselor.PatientStudentId != Counselor.NO_PATIENT)
                {
                    Student student = FindStudent(counselor.PatientStudentId);
                    if (!IsInCounseling(student))
                    {
                        counselor.PatientStudentId = Counselor.NO_PATIENT;
                    }
                    else if (counselor.HasOfficeZone && counselor.IsWorking)
                    {
                        student.Delinquency.WearDown(reductionPerMinute);
                        if (!student.Delinquency.Active)
                        {
                            counselor.PatientStudentId = Counselor.NO_PATIENT;
                        }
                    }
                }
                else if (counselor.HasOfficeZone && counselor.IsWorking && queue.Count > 0)
                {
                    counselor.PatientStudentId = queue[0];
                    queue.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Drops from the line those no longer waiting, and puts at its end the counselling group's
        /// delinquents who have joined it since.
        /// </summary>
        private void UpdateQueue()
        {
            queue.RemoveAll(id => !IsInCounseling(FindStudent(id)) || IsInSession(id));
            var students = QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents");
            foreach (Student student in students.ListEntries)
            {
                if (IsInCounseling(student) && !queue.Contains(student.StudentId) && !IsInSession(student.StudentId))
                {
                    queue.Add(student.StudentId);
                }
            }
        }

        private bool IsInSession(int studentId)
        {
            for (int i = 0; i < counselors.CharacterCount; i++)
            {
                if (counselors.GetCharacterByIndex(i).PatientStudentId == studentId)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsInCounseling(Student student)
        {
            return student != null && student.Delinquency.Active && !student.LeavingComponent.LeftSchool
                && student.Delinquency.GroupTypeInt == DelinquencyGroupType.COUNSELING.Id;
        }

        private static Student FindStudent(int studentId)
        {
            GetStudentWithId.INSTANCE.StudentId = studentId;
            return QueryManager.Query<GetStudentWithId, Student>(GetStudentWithId.INSTANCE);
        }

        public override void Serialize(XmlWriter writer)
        {
            converter.Clear();
            foreach (int id in queue)
            {
                converter.Add(id);
            }
            writer.WriteAttributeString(QUEUE, converter.Base64);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            IntToBase64Converter.LoadValues(node.GetAttribute(QUEUE), queue);
        }
    }
}
