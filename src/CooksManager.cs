using Common;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// The school's cooks, hired by count (HIRE_COOK, from the hire tool or an event). A cook
    /// hired on a kitchen's tile works in that kitchen and counts in its StaffCount; a cook taken
    /// off at random is one of all the cooks, in a kitchen or not.
    /// </summary>
    public class CooksManager : StaffCountManager
    {
        protected override StaffType StaffType => StaffType.COOK;

        protected override void Hire(ISignalParameters parameters)
        {
            base.Hire(parameters);
            Zone zone = (parameters.GetParameter(ParameterId.TILE) as Tile)?.Zone;
            Kitchen kitchen = zone == null ? null : KitchenZoneManager.GET_KITCHEN.Execute(zone);
            if (kitchen != null)
            {
                kitchen.StaffCount++;
            }
        }

        protected override void RemoveOne()
        {
            int picked = UnityEngine.Random.Range(0, Count);
            SimpleList<Zone> kitchenZones = ZoneUtils.GetZonesOfType(ZoneType.KITCHEN.Id);
            for (int i = 0; i < kitchenZones.Count; i++)
            {
                Kitchen kitchen = KitchenZoneManager.GET_KITCHEN.Execute(kitchenZones[i]);
                if (kitchen == null)
                {
                    continue;
                }
                if (picked < kitchen.StaffCount)
                {
                    kitchen.StaffCount--;
                    break;
                }
                picked -= kitchen.StaffCount;
            }
            base.RemoveOne();
        }
    }
}
