/*
 * Picks the next move in a possession: a pass first, then shots grow likelier with each call until
 * Reset.
 */
using UnityEngine;


namespace Game
{
    public struct BasketballActionSelector
    {
        private const int PASS_WEIGHT = 1;
        private int shootWeight;

        public void Reset()
        {
            shootWeight = 0;
        }

        public BasketballAction NextAction()
        {
            if (shootWeight == 0)
            {
                shootWeight++;
                return BasketballAction.PASS;
            }

            int totalWeight = PASS_WEIGHT + shootWeight;
            // The int Range excludes its maximum, so values run 1..totalWeight; on the second call
            // that is 1 or 2, a 1-in-2 shot chance, then 2-in-3.
            var randomWeight = Random.Range(1, totalWeight + 1);
            shootWeight++;

            if (randomWeight > PASS_WEIGHT)
            {
                return BasketballAction.SHOOT;
            }

            return BasketballAction.PASS;
        }
    }
}
