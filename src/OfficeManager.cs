using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Gives the offices to the staff who work in them. A staff member hired into the game gets
    /// its occupant id (ASSIGN_OFFICE_OCCUPANT_ID), then the office of the zone it is hired on, if
    /// that zone is an office that no one has (ASSIGN_OFFICE_AT_TILE). A removed office zone
    /// leaves its occupant without an office; fired office staff give theirs up and leave the lot.
    /// </summary>
    public class OfficeManager : SignalHandlerAcademiaComponent
    {
        private readonly IdGenerator idGenerator = new IdGenerator();

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.ASSIGN_OFFICE_OCCUPANT_ID, AssignOccupantId);
            AddSignalListener(GameSignals.ASSIGN_OFFICE_AT_TILE, AssignOfficeAtTile);
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
            AddSignalListener(GameSignals.FIRE_ACCOUNTANT, OnFired);
            AddSignalListener(GameSignals.FIRE_LAWYER, OnFired);
        }

        private void AssignOccupantId(ISignalParameters parameters)
        {
            var occupant = (OfficeOccupant)parameters.GetParameter("OfficeOccupant");
            occupant.Id = idGenerator.Generate();
        }

        private static void AssignOfficeAtTile(ISignalParameters parameters)
        {
            var occupant = (OfficeOccupant)parameters.GetParameter("OfficeOccupant");
            var tile = (Tile)parameters.GetParameter("Tile");
            Zone zone = tile?.Zone;
            Office office = zone?.GetComponent<Office>();
            if (office == null || office.HasOccupant)
            {
                return;
            }
            occupant.TakeOffice(zone);
        }

        private static void OnZoneRemoved(ISignalParameters parameters)
        {
            var zone = (Zone)parameters.GetParameter("Zone");
            zone.GetComponent<Office>()?.Occupant.Match(occupant => occupant.GiveUpOffice());
        }

        private static void OnFired(ISignalParameters parameters)
        {
            var characterObject = (GameObject)parameters.GetParameter("CharacterObject");
            characterObject.GetRequiredComponent<OfficeOccupant>().GiveUpOffice();
            characterObject.GetRequiredComponent<SwarmItem>().Recycle();
        }
    }
}
