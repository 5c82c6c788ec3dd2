/*
 * Wraps a projectile object's transform and sprite so it can be moved and shown or hidden. Copies
 * of this struct refer to the same Transform and sprite, so any copy shows or hides the one
 * object.
 */
using Common;
using UnityEngine;

namespace Game
{
    public struct FoodProjectile
    {
        public readonly Transform transform;
        private readonly SwarmItem swarm;
        private readonly PackedSprite sprite;

        public FoodProjectile(GameObject go)
        {
            this.transform = go.transform;
            this.swarm = go.GetRequiredComponent<SwarmItem>();
            this.sprite = go.GetRequiredComponent<PackedSprite>();
        }

        public void Hide()
        {
            sprite.Hide();
        }

        public void Show()
        {
            sprite.Show();
        }
    }
}
