using System.Collections.Generic;
using Common;
using Common.Query;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The hire panel's pool tab: the teachers the school has, by id with the data they were
    /// hired with, shown on the tab's thumbnails.
    /// </summary>
    public class TeacherAdminPoolHandler : MonoBehaviour
    {
        [SerializeField]
        private TeacherThumbnailDisplay[] thumbnails;

        private void Awake()
        {
            Assertion.Assert(thumbnails.Length > 0);
        }

        public IEnumerable<KeyValuePair<int, TeacherData>> Data
        {
            get
            {
                foreach (Teacher teacher in QuerySystem.Query<IEnumerable<Teacher>>("GetAllTeachers"))
                {
                    yield return new KeyValuePair<int, TeacherData>(teacher.Id, teacher.Data);
                }
            }
        }

        /// <summary>
        /// A thumbnail for each teacher, as many as there are thumbnails; the others are hidden.
        /// </summary>
        public void UpdateDisplays(List<TeacherData> teachers)
        {
            for (int i = 0; i < thumbnails.Length; i++)
            {
                bool shown = i < teachers.Count;
                thumbnails[i].gameObject.SetActive(shown);
                if (shown)
                {
                    thumbnails[i].UpdateDisplay(teachers[i]);
                }
            }
        }
    }
}
