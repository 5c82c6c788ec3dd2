using System.Collections.Generic;
using Common.Query;

namespace Game
{
    public partial class TeachingTraitSystem
    {
        /// <summary>
        /// At a ten-minute mark, each teacher's trait may act on the class it teaches.
        /// </summary>
        private void Process()
        {
            foreach (Teacher teacher in QuerySystem.Query<IEnumerable<Teacher>>("GetAllTeachers"))
            {
                Process(teacher);
            }
        }
    }
}
