/*
 * Serializable entry for one credits section: a translation term for its title, an icon, the lines
 * listed under it, and whether it is shown. The fields are set in the editor and exposed
 * read-only.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class CreditsSection
    {
        [SerializeField]
        private string labelTermId;

        [SerializeField]
        private Sprite icon;

        [SerializeField]
        private string[] items;

        [SerializeField]
        private bool isShow = true;

        public Sprite Icon
        {
            get
            {
                return icon;
            }
        }

        public string LabelTermId
        {
            get
            {
                return labelTermId;
            }
        }

        public string[] Items
        {
            get
            {
                return items;
            }
        }

        public bool IsShow
        {
            get
            {
                return isShow;
            }
        }
    }
}
