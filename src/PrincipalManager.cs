using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Hires the principal at the tile that HIRE_PRINCIPAL carries. The office zone on that tile,
    /// if any, becomes the principal's office: its Office is occupied by the principal.
    /// </summary>
    public class PrincipalManager : SignalHandlerAcademiaComponent
    {
        private const int NO_ZONE = 0;

        private Principal principal;
        private int officeZoneId = NO_ZONE;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.HIRE_PRINCIPAL, Hire);
            GameQueries.GET_PRINCIPAL_COUNT.RegisterProvider(_ => principal != null ? 1 : 0);
            GameQueries.GET_PRINCIPAL_OFFICE_ZONE_ID.RegisterProvider(_ => officeZoneId);
            QueryManager.RegisterProvider<GetPrincipalRequest, Principal>(_ => principal);
        }

        private void Hire(ISignalParameters parameters)
        {
            // HireVicePrincipalInputProcess shares this signal once a principal stands; the vice
            // principal is not hired here.
            if (principal != null)
            {
                return;
            }

            var tile = (Tile)parameters.GetParameter(ParameterId.TILE);
            principal = new GameObject("Principal").AddComponent<Principal>();
            principal.transform.position = new Vector3(tile.Position.x, tile.Position.y, 0);
            officeZoneId = tile.Zone != null && tile.Zone.Type == ZoneType.OFFICE.Id ? tile.Zone.Id : NO_ZONE;
            if (officeZoneId != NO_ZONE)
            {
                tile.Zone.GetComponent<Office>().Occupy(StaffType.PRINCIPAL);
            }
            GameSignals.PRINCIPAL_HIRED.Dispatch();
        }
    }
}
