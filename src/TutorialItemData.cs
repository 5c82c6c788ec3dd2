/*
 * Serializable record of one tutorial entry, holding its ids, map image file, save file, scene
 * name and lesson list, kept in a data pool. Equality and the hash code use only id and intId. Two
 * entries with the same ids but different files or lessons therefore compare equal.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game {
    [Serializable]
    public class TutorialItemData : IDataPoolItem, IDuplicable<TutorialItemData>, IEquatable<TutorialItemData> {
        [SerializeField] private string id;
        [SerializeField] private int intId;
        [SerializeField] private string mapImageFileName;
        /// <summary>
        /// Lessons are exposed read-only through Lessons and changed only through AddLesson and
        /// RemoveLesson. AddLesson accepts duplicates, and RemoveLesson drops only the first match.
        /// </summary>
        [SerializeField] private List<string> lessons = new List<string>(4);
        [SerializeField] private string saveFileName;
        [SerializeField] private string tutorialSceneName;
        
        public string Id {
            get { return id; }
            set { id = value; }
        }

        public int IntId {
            get { return intId; }
            set { intId = value; }
        }

        [PropertyGroup("Properties")]
        public string MapImageFileName {
            get { return mapImageFileName; }
            set { mapImageFileName = value; }
        }

        public IReadOnlyList<string> Lessons => lessons;

        public void AddLesson(string lesson) {
            lessons.Add(lesson);
        }
        
        public void RemoveLesson(string lesson) {
            lessons.Remove(lesson);
        }
        
        public bool ContainsLesson(string lesson) {
            return lessons.Contains(lesson);
        }

        [PropertyGroup("Properties")]
        public string SaveFileName {
            get { return saveFileName; }
            set { saveFileName = value; }
        }
        
        [PropertyGroup("Properties")]
        public string TutorialSceneName {
            get { return tutorialSceneName; }
            set { tutorialSceneName = value; }
        }

        public TutorialItemData Duplicate() {
            return null;
        }

        public bool Equals(TutorialItemData other) {
            if (ReferenceEquals(null, other)) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }

            return id == other.id && intId == other.intId;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            // An exact runtime type match is required, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != this.GetType()) {
                return false;
            }

            return Equals((TutorialItemData) obj);
        }

        public override int GetHashCode() {
            unchecked {
                // A null id counts as 0. With an id hash of 10 and intId 3, the result is (10 *
                // 397) ^ 3 = 3970 ^ 3 = 3969. The unchecked block lets the multiply wrap instead
                // of throwing.
                return ((id != null ? id.GetHashCode() : 0) * 397) ^ intId;
            }
        }

        public static bool operator ==(TutorialItemData left, TutorialItemData right) {
            // Static object.Equals handles null on either side before calling the overridden
            // Equals, so null == null is true.
            return Equals(left, right);
        }

        public static bool operator !=(TutorialItemData left, TutorialItemData right) {
            return !Equals(left, right);
        }
    }
}
