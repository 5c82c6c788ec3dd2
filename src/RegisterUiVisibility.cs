using UnityEngine;

namespace Game
{
    /// <summary>
    /// An interface object and the id it is shown or hidden by.
    /// </summary>
    public readonly struct RegisterUiVisibility
    {
        public readonly string id;
        public readonly GameObject item;

        public RegisterUiVisibility(string id, GameObject item)
        {
            this.id = id;
            this.item = item;
        }
    }
}
