using System.Collections.Generic;
using Common;

namespace Game
{
    /// <summary>
    /// A kind of teacher training: a review raises every subject a little a day, a seminar one
    /// subject more (with bonuses for the school's rooms of the subject and what the teacher knows
    /// of it). Each has its price a day (game variables "ID"PricePerDay and
    /// "ID"StatIncreasePerDay) and its effect's tooltip.
    /// </summary>
    public class TeacherTrainingType
    {
        public static readonly TeacherTrainingType REVIEW = new TeacherTrainingType(1, "Review");
        public static readonly TeacherTrainingType SEMINAR = new TeacherTrainingType(2, "Seminar");

        private static readonly TeacherTrainingType[] ALL = { REVIEW, SEMINAR };

        private readonly IntGameVariable pricePerDay;
        private readonly IntGameVariable statIncreasePerDay;

        private TeacherTrainingType(byte id, string name)
        {
            Id = id;
            Name = name;
            pricePerDay = new IntGameVariable(name + "PricePerDay");
            statIncreasePerDay = new IntGameVariable(name + "StatIncreasePerDay");
        }

        public byte Id { get; }

        public string Name { get; }

        public int PricePerDay => pricePerDay.Value;

        public int StatIncreasePerDay => statIncreasePerDay.Value;

        /// <summary>
        /// The id of its effect's tooltip terms (Tooltips/"ID".TTHeader and .TTBody).
        /// </summary>
        public string EffectTooltipId => Name + "Effect";

        public static TeacherTrainingType Convert(byte id)
        {
            foreach (TeacherTrainingType type in ALL)
            {
                if (type.Id == id)
                {
                    return type;
                }
            }
            Assertion.Assert(false, "Unknown training type " + id);
            return null;
        }
    }

    /// <summary>
    /// A training a teacher was sent on: its kind, its days, whether it adds a random trait, the
    /// subject of a seminar, and its total effect in points.
    /// </summary>
    public class TeacherTrainingInstance
    {
        private TeacherTrainingInstance(TeacherTrainingType type, int durationInDays, bool addRandomTrait, Subject subject, int totalEffect)
        {
            Type = type;
            DurationInDays = durationInDays;
            AddRandomTrait = addRandomTrait;
            Subject = subject;
            TotalEffect = totalEffect;
        }

        public TeacherTrainingType Type { get; }

        public int DurationInDays { get; }

        public bool AddRandomTrait { get; }

        /// <summary>
        /// The seminar's subject; null for a review, which raises them all.
        /// </summary>
        public Subject Subject { get; }

        public int TotalEffect { get; }

        public static TeacherTrainingInstance Review(int durationInDays, bool addRandomTrait, int totalEffect)
        {
            return new TeacherTrainingInstance(TeacherTrainingType.REVIEW, durationInDays, addRandomTrait, null, totalEffect);
        }

        public static TeacherTrainingInstance Seminar(int durationInDays, bool addRandomTrait, Subject subject, int totalEffect)
        {
            return new TeacherTrainingInstance(TeacherTrainingType.SEMINAR, durationInDays, addRandomTrait, subject, totalEffect);
        }
    }

    public enum TeacherTrainingTraitResultType
    {
        NO_CHANGE,
        POSITIVE_CHANGE,
        NEGATIVE_CHANGE,
    }

    /// <summary>
    /// What a finished training did: the points each subject gained, and the trait the teacher
    /// gained or lost, if any.
    /// </summary>
    public class TeacherTrainingResult
    {
        public TeacherTrainingResult(Dictionary<Subject, int> subjectsResultMap, TeacherTrainingTraitResultType traitResultType, TeacherTrait trait)
        {
            SubjectsResultMap = subjectsResultMap;
            TraitResultType = traitResultType;
            Trait = trait;
        }

        public Dictionary<Subject, int> SubjectsResultMap { get; }

        public TeacherTrainingTraitResultType TraitResultType { get; }

        /// <summary>
        /// The trait gained or lost; none when nothing changed.
        /// </summary>
        public TeacherTrait Trait { get; }
    }

    /// <summary>
    /// What a seminar gains from the school's rooms of its subject: a bonus for each usable room
    /// of the kinds where the subject is practised.
    /// </summary>
    public static class TeacherTrainingZoneBonusUtils
    {
        private static readonly IntGameVariable BONUS_PER_ZONE = new IntGameVariable("TeacherTrainingZoneBonus");

        private static readonly Dictionary<string, string[]> SUBJECT_ZONES = new Dictionary<string, string[]>
        {
            { Subject.LANGUAGE.textId, new[] { "LibraryZone" } },
            { Subject.MATH.textId, new[] { "ComputerLabZone" } },
            { Subject.SCIENCE.textId, new[] { "ScienceLabZone" } },
            { Subject.ART.textId, new[] { "ArtRoomZone", "MusicRoomZone" } },
            { Subject.HISTORY.textId, new[] { "AVRoomZone" } },
            { Subject.PE.textId, new[] { "CourtZone", "FieldZone", "PoolZone", "OvalTrackZone" } },
        };

        public static int ComputeBonus(Subject subject)
        {
            int usable = 0;
            foreach (string zoneType in SUBJECT_ZONES[subject.textId])
            {
                usable += CountUsable(zoneType);
            }
            return usable * BONUS_PER_ZONE.Value;
        }

        /// <summary>
        /// The names of the kinds of rooms that give the bonus now, separated by commas.
        /// </summary>
        public static string GetZonesStringList(Subject subject)
        {
            var names = new List<string>();
            foreach (string zoneType in SUBJECT_ZONES[subject.textId])
            {
                if (CountUsable(zoneType) > 0)
                {
                    names.Add(LocalizationCenter.GetTranslation(zoneType));
                }
            }
            return string.Join(", ", names);
        }

        private static int CountUsable(string zoneType)
        {
            SimpleList<Zone> zones = ZoneUtils.GetZonesOfType(zoneType);
            int usable = 0;
            for (int i = 0; i < zones.Count; i++)
            {
                if (zones[i].IsUsable)
                {
                    usable++;
                }
            }
            return usable;
        }
    }

    /// <summary>
    /// What a seminar gains from what the teacher knows of its subject already: a point for so
    /// many points of its ability.
    /// </summary>
    public static class TeacherTrainingKnowledgeBonusUtils
    {
        private static readonly IntGameVariable POINTS_PER_BONUS = new IntGameVariable("TeacherTrainingKnowledgePointsPerBonus");

        public static int ComputeBonus(Teacher teacher, Subject subject)
        {
            TeacherAbility ability = teacher.Abilities.GetAbility(subject.textId);
            return ability == null ? 0 : ability.Points / POINTS_PER_BONUS.Value;
        }
    }
}
