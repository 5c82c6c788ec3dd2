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
