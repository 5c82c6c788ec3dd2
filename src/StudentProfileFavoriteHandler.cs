using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The student profile's favourite toggle: it shows whether the student on the profile is one
    /// of the player's favourites, and turning it marks or unmarks the student.
    /// </summary>
    public class StudentProfileFavoriteHandler : MonoBehaviour
    {
        [SerializeField]
        private Toggle favoriteToggle;

        private readonly HashSet<int> favoriteStudentIds = new HashSet<int>();
        private Student student;

        private void Awake()
        {
            Assertion.AssertNotNull(favoriteToggle);
        }

        /// <summary>
        /// Whether the player has marked the student with the id a favourite (IS_STUDENT_ID_FAVORITE).
        /// </summary>
        public bool IsFavoriteStudent(int studentId)
        {
            return favoriteStudentIds.Contains(studentId);
        }

        public void Init(Student student)
        {
            this.student = student;
            favoriteToggle.isOn = favoriteStudentIds.Contains(student.StudentId);
        }

        /// <summary>
        /// Bound to the toggle.
        /// </summary>
        public bool IsFavorite
        {
            set
            {
                if (value)
                {
                    favoriteStudentIds.Add(student.StudentId);
                }
                else
                {
                    favoriteStudentIds.Remove(student.StudentId);
                }
            }
        }
    }
}
