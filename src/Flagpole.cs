using UnityEngine;

namespace Game
{
    /// <summary>
    /// A flagpole on the lot and the flag it flies: a flag's id, or -1 while none is chosen.
    /// </summary>
    public class Flagpole : ObjectDataClassAdapter
    {
        public int FlagId { get; set; } = -1;

        /// <summary>
        /// The flag's picture that its view shows, as UpdateView last set it.
        /// </summary>
        public Sprite FlagSprite { get; private set; }

        public void UpdateView()
        {
            FlagSprite = GameQueries.GET_FLAG_SPRITE_FROM_ID.Execute(FlagId);
        }
    }
}
