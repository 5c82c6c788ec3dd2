/*
 * Serializable per-scenario record of a scenario's integer id and whether the player has completed
 * it. New records start incomplete, and Persist-marked properties expose both fields for saving
 * and loading.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class ScenarioPlayerData
    {
        [SerializeField]
        private int scenarioId;

        [SerializeField]
        private bool completed;

        public ScenarioPlayerData(int scenarioId)
        {
            this.scenarioId = scenarioId;
            completed = false;
        }

        [Persist(0)]
        public int ScenarioId
        {
            get => scenarioId;
            set => scenarioId = value;
        }
        
        [Persist(false)]
        public bool Completed
        {
            get => completed;
            set => completed = value;
        }
    }
}
