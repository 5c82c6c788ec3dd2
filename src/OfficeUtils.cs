using Common;

namespace Game
{
    public static class OfficeUtils
    {
        /// <summary>
        /// Answers the component of that type on an office's occupant; null for an office with no
        /// occupant.
        /// </summary>
        public class GetComponentFromOccupantMatcher<T> : IFuncOptionMatcher<OfficeOccupant, T> where T : UnityEngine.Component
        {
            public T OnSome(OfficeOccupant occupant)
            {
                return occupant.GetComponent<T>();
            }

            public T OnNone()
            {
                return null;
            }
        }

        /// <summary>
        /// True for an office zone that the principal has.
        /// </summary>
        public static bool IsPrincipalsOffice(Zone zone)
        {
            Office office = zone.GetComponent<Office>();
            return office != null && office.OccupantStaffType == StaffType.PRINCIPAL;
        }
    }
}
