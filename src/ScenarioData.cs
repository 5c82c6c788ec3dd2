/*
 * Serializable description of one scenario: map and image files, description term, difficulty,
 * starting prestige, funds and loan, loan payment rate, tuition per year, cost and salary
 * modifiers, goal class entries and research entries. Each value sits in a private
 * Unity-serialized field and is exposed through a plain get/set property, grouped by attribute
 * names. Identity rests on the integer id alone. Equals, GetHashCode and both operators compare
 * intId and ignore every other field.
 */
using System;
using System.Collections.Generic;
using Common;

namespace Game
{
    [Serializable]
    public class ScenarioData : IDataPoolItem, Identifiable, IntIdentifiable, IDuplicable<ScenarioData>, IEquatable<ScenarioData>
    {
        /// <summary>
        /// ScenarioEntry builds its localization key as "Scenario/" followed by this id.
        /// </summary>
        [UnityEngine.SerializeField]
        private string id;

        /// <summary>
        /// The only basis of equality and hashing: two entries with the same intId are equal even
        /// if every other field differs.
        /// </summary>
        [UnityEngine.SerializeField]
        private int intId;

        [UnityEngine.SerializeField]
        private string mapFileName;

        [UnityEngine.SerializeField]
        private string mapImageFileName;

        [UnityEngine.SerializeField]
        private string descriptionTermId;

        /// <summary>
        /// Defaults to 1; ScenarioEntry converts this through ScenarioDifficulty, which defines
        /// only the values 1, 2 and 3.
        /// </summary>
        [UnityEngine.SerializeField]
        private int difficulty = 1;

        /// <summary>
        /// FormerlySerializedAs makes Unity load data serialized under the name defaultPrestige
        /// into this field, so assets saved with that name keep their value.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("defaultPrestige")] [UnityEngine.SerializeField]
        private int startingPrestige = 100;

        [UnityEngine.SerializeField]
        private int startingFunds = 10000;

        [UnityEngine.SerializeField]
        private int startingLoan = 0;

        /// <summary>
        /// Data serialized as loanInterest loads into this field the same way; the rate defaults to
        /// 0.
        /// </summary>
        [UnityEngine.SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("loanInterest")]
        private float dailyLoanPaymentRate = 0;

        /// <summary>
        /// Data serialized as objectsCostModifier loads here; this modifier and the other cost and
        /// salary modifiers default to 1f.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("objectsCostModifier")]
        [UnityEngine.SerializeField] private float objectsPriceModifier = 1f;

        [UnityEngine.SerializeField]
        private float waterCostModifier = 1f;

        [UnityEngine.SerializeField]
        private float electricityCostModifier = 1f;

        /// <summary>
        /// Each of the four yearly tuition fields defaults to 250.
        /// </summary>
        [UnityEngine.SerializeField]
        private int year1Tuition = 250;

        [UnityEngine.SerializeField]
        private int year2Tuition = 250;

        [UnityEngine.SerializeField]
        private int year3Tuition = 250;

        [UnityEngine.SerializeField]
        private int year4Tuition = 250;

        [UnityEngine.SerializeField]
        private float teacherSalaryModifier = 1f;

        /// <summary>
        /// Goals are stored as ClassData entries rather than as goal instances.
        /// </summary>
        [UnityEngine.SerializeField] private List<ClassData> goals = new List<ClassData>();

        [UnityEngine.SerializeField]
        private List<ScenarioResearchData> researchDataList = new List<ScenarioResearchData>();

        [ReadOnlyField]
        [PropertyGroup("Id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [ReadOnlyField]
        [PropertyGroup("Id")]
        public int IntId
        {
            get { return intId; }
            set { intId = value; }
        }

        [PropertyGroup("Properties")]
        public string MapFileName
        {
            get { return mapFileName; }
            set { mapFileName = value; }
        }

        [PropertyGroup("Properties")]
        public string MapImageFileName
        {
            get { return mapImageFileName; }
            set { mapImageFileName = value; }
        }

        [PropertyGroup("Properties")]
        public string DescriptionTermId
        {
            get { return descriptionTermId; }
            set { descriptionTermId = value; }
        }

        [PropertyGroup("Properties")]
        [PropertyRenderer("Game.ScenarioDifficultyRenderer")]
        public int Difficulty
        {
            get { return difficulty; }
            set { difficulty = value; }
        }

        [PropertyGroup("Override")]
        public int StartingPrestige
        {
            get { return startingPrestige; }
            set { startingPrestige = value; }
        }

        [PropertyGroup("Override")]
        public int StartingFunds
        {
            get { return startingFunds; }
            set { startingFunds = value; }
        }

        [PropertyGroup("Override")]
        public int StartingLoan
        {
            get { return startingLoan; }
            set { startingLoan = value; }
        }

        [PropertyGroup("Override")]
        public float DailyLoanPaymentRate
        {
            get { return dailyLoanPaymentRate; }
            set { dailyLoanPaymentRate = value; }
        }

        [PropertyGroup("Override")]
        public int Year1Tuition
        {
            get { return year1Tuition; }
            set { year1Tuition = value; }
        }

        [PropertyGroup("Override")]
        public int Year2Tuition
        {
            get { return year2Tuition; }
            set { year2Tuition = value; }
        }

        [PropertyGroup("Override")]
        public int Year3Tuition
        {
            get { return year3Tuition; }
            set { year3Tuition = value; }
        }

        [PropertyGroup("Override")]
        public int Year4Tuition
        {
            get { return year4Tuition; }
            set { year4Tuition = value; }
        }

        [PropertyGroup("Objects Override")]
        public float ObjectsPriceModifier
        {
            get { return objectsPriceModifier; }
            set { objectsPriceModifier = value; }
        }

        [PropertyGroup("Objects Override")]
        public float WaterCostModifier
        {
            get { return waterCostModifier; }
            set { waterCostModifier = value; }
        }

        [PropertyGroup("Objects Override")]
        public float ElectricityCostModifier
        {
            get { return electricityCostModifier; }
            set { electricityCostModifier = value; }
        }

        [PropertyGroup("Override")]
        public float TeacherSalaryModifier
        {
            get { return teacherSalaryModifier; }
            set { teacherSalaryModifier = value; }
        }

        /// <summary>
        /// Returns the backing list itself, so a caller that adds or removes goals changes this
        /// scenario's data directly; the same holds for ResearchDataList.
        /// </summary>
        public List<ClassData> Goals => goals;

        public List<ScenarioResearchData> ResearchDataList => researchDataList;

        [PropertyGroup("Properties")]
        public string TargetUniversitySubjects
        {
            get { return targetUniversitySubjects; }
            set { targetUniversitySubjects = value; }
        }

        /// <summary>
        /// Declared after its property but serialized like the other backing fields.
        /// </summary>
        [UnityEngine.SerializeField] private string targetUniversitySubjects;

        public ScenarioData Duplicate()
        {
            return null;
        }

        public bool Equals(ScenarioData other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Only the integer ids are compared.
            return intId == other.intId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived type never equals a
            // ScenarioData through this overload.
            if (obj.GetType() != GetType()) return false;
            return Equals((ScenarioData) obj);
        }

        public override int GetHashCode()
        {
            // Matches Equals, which also uses intId alone; changing IntId while the object is a
            // key in a hashed collection leaves it in the wrong bucket.
            return intId;
        }

        public static bool operator ==(ScenarioData left, ScenarioData right)
        {
            // The static object.Equals returns true when both sides are null and false when only
            // one is, before calling the override above.
            return Equals(left, right);
        }

        public static bool operator !=(ScenarioData left, ScenarioData right)
        {
            return !Equals(left, right);
        }
    }
}
