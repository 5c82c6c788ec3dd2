using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Gets into the parked ambulance, which takes it home to recover there
    /// (STUDENT_STARTED_RECOVERY_AT_HOME) and off its list (REMOVE_STUDENT_FROM_AMBULANCE_LIST).
    /// Fails when the ambulance is not there.
    /// </summary>
    [Group("Game.Health")]
    public class BoardAmbulance : ComponentAction<Health>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (!GameQueries.IS_AMBULANCE_PARKED.Execute())
            {
                return GoapResult.Failed;
            }
            CachedComponent.StayAtHomeAfterAmbulance = true;
            CachedComponent.StartRecoveryAtHome();
            GameSignals.REMOVE_STUDENT_FROM_AMBULANCE_LIST.Dispatch(new CharacterParameter(CachedComponent.gameObject));
            return GoapResult.SUCCESS;
        }
    }
}
