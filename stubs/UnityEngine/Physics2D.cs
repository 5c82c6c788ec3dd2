// Stand-in for the Unity engine's 2D physics queries: colliders (a box about their object) and the
// overlap of a circle with the active ones. Nothing moves by physics here.
namespace UnityEngine
{
    /// <summary>An axis-aligned box: its center and size.</summary>
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    /// <summary>A 2D collider: a box of its size about its object's position moved by its offset.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);

        /// <summary>Whether the circle touches the box.</summary>
        public bool OverlapsCircle(Vector2 point, float radius)
        {
            Bounds b = bounds;
            float nearestX = Mathf.Clamp(point.x, b.min.x, b.max.x);
            float nearestY = Mathf.Clamp(point.y, b.min.y, b.max.y);
            return (new Vector2(nearestX, nearestY) - point).magnitude <= radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    /// <summary>What a physics query lets through; NoFilter lets every collider through.</summary>
    public struct ContactFilter2D
    {
        public bool useTriggers;

        public ContactFilter2D NoFilter()
        {
            useTriggers = true;
            return this;
        }
    }

    public static class Physics2D
    {
        /// <summary>Fills results with the active colliders that the circle touches; answers how many.</summary>
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D collider in Engine.FindObjectsOfType<Collider2D>())
            {
                if (count == results.Length)
                {
                    break;
                }
                if (collider.enabled && collider.OverlapsCircle(point, radius))
                {
                    results[count++] = collider;
                }
            }
            return count;
        }
    }
}
