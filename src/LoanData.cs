using System.Collections.Generic;
using UnityEngine;

namespace Game {
    /// <summary>
    /// Stores all the <see cref="LoanItem"/> data.
    /// </summary>
    [CreateAssetMenu(menuName = "Game/LoanData")]
    public class LoanData : ScriptableObject {
        /// <summary>
        /// Set in the editor and exposed only as a read-only view.
        /// </summary>
        [SerializeField]
        private LoanItem[] items;

        /// <summary>
        /// All loan items as a read-only list.
        /// </summary>
        public IReadOnlyList<LoanItem> Items => items;
    }
}
