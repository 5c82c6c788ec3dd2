using System.Collections.Generic;

namespace ShadowStar.AStar
{
    /// <summary>
    /// The nodes of a found path from start to destination, walked with RestartPath, HasMorePath
    /// and NextPath.
    /// </summary>
    public class AStarPath<T>
    {
        private readonly List<T> nodes = new List<T>();
        private int next;

        public bool Reachable { get; set; }

        public int PathCount => nodes.Count;

        public T Destination => nodes[nodes.Count - 1];

        public void Add(T node)
        {
            nodes.Add(node);
        }

        public void Clear()
        {
            nodes.Clear();
            Reachable = false;
            next = 0;
        }

        public void RestartPath()
        {
            next = 0;
        }

        public bool HasMorePath()
        {
            return next < nodes.Count;
        }

        public T NextPath()
        {
            return nodes[next++];
        }
    }
}
