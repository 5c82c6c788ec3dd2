/*
 * Small handle over the pooled ball object that caches its transform, swarm item and sprite. Show
 * and Hide only toggle the sprite; Recycle returns the object through its swarm item.
 */
using Common;
using UnityEngine;

namespace Game
{
	public struct MovableBasketball
	{
		public readonly Transform transform;
		private readonly global::SwarmItem swarm;
		private readonly PackedSprite sprite;
		public MovableBasketball(GameObject go)
		{
			transform = go.transform;
			swarm = go.GetRequiredComponent<global::SwarmItem>();
			sprite = go.GetRequiredComponent<PackedSprite>();
		}
		public void Hide()
		{
			sprite.Hide();
		}
		public void Show()
		{
			sprite.Show();
		}
		public void Recycle()
		{
			swarm.Recycle();
		}
	}
}
