using UnityEngine;

namespace Common
{
    /// <summary>
    /// Events that happen to the player: each has requirements and options, and an option has its
    /// own requirements, costs to pay and effects to apply.
    /// </summary>
    public static partial class GameEvent
    {
        public enum Rarity
        {
            COMMON
        }

        /// <summary>
        /// A condition on the game's state.
        /// </summary>
        public abstract class Requirement
        {
            public abstract bool IsMet();

            /// <summary>The text that tells the player what is missing.</summary>
            public abstract string UnmetText { get; }
        }

        /// <summary>
        /// What choosing an option does to the game.
        /// </summary>
        public abstract class Effect
        {
            public virtual string Icon => null;

            public virtual Color TextColor => Color.white;

            public abstract string Text { get; }

            /// <summary>False when the game holds nothing the effect could act on.</summary>
            public virtual bool CanApply => true;

            public abstract void Apply();
        }

        /// <summary>
        /// What choosing an option takes from the school.
        /// </summary>
        public abstract class Cost
        {
            public virtual string Icon => null;

            public virtual Color TextColor => Color.white;

            public abstract string Text { get; }

            public abstract bool CanAfford { get; }

            public abstract void Pay();
        }
    }
}
