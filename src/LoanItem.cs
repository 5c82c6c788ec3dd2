/*
 * Inspector-edited, read-only description of one loan offer: its principal, the interest rate that
 * SetLoan adds to one to get the amount owed, and the prestige needed to take it.
 */
namespace Game {
    using System;
    using UnityEngine;

    [Serializable]
    public struct LoanItem {

        [SerializeField]
        private int amount;
        [SerializeField]
        private float interestRate;
        [SerializeField]
        private int prestigeRequirement;

        public int Amount {
            get { return this.amount; }
        }

        public float InterestRate {
            get { return this.interestRate; }
        }

        public int PrestigeRequirement {
            get { return this.prestigeRequirement; }
        }

    }

}
