using Common.Query;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the school data of the running game and answers the "GetSchoolData" query.
    /// </summary>
    public class SchoolDataHandler : MonoBehaviour
    {
        private readonly SchoolData schoolData = new SchoolData();

        private void Awake()
        {
            QuerySystem.RegisterResolver("GetSchoolData", request => schoolData);
        }
    }
}
