/*
 * A serializable pair, set in the inspector, of a need name and the bar that shows it.
 * StudentProfileHandler looks up the need by that name and fills the bar.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    class StudentProfileNeedDisplayData
    {
        [SerializeField]
        private string needName;

        [SerializeField]
        private NeedBarDisplay display;

        public string NeedName
        {
            get { return needName; }
        }

        internal NeedBarDisplay Display
        {
            get { return display; }
        }
    }
}
