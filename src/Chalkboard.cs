using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Models the behavior of a chalkboard.
    /// </summary>
    public class Chalkboard : ObjectDataClassAdapter
    {
        // Object animation
        private ObjectSpriteAnimation animation;

        /// <summary>
        /// Override data setter to for additional data logic
        /// </summary>
        public override ObjectData ObjectData
        {
            get
            {
                return base.ObjectData;
            }

            set
            {
                base.ObjectData = value;
                // The animation is looked up again each time the data is set; ResetView needs it,
                // so it must not run before data has been assigned.
                animation = ObjectData.View.GetRequiredComponent<ObjectSpriteAnimation>();
            }
        }

        /// <summary>
        /// Resets the view of the chalkboard.
        /// </summary>
        public void ResetView()
        {
            animation.Play("ResetChalkboard");
        }
    }
}
