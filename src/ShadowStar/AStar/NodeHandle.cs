using System.Collections.Generic;

namespace ShadowStar.AStar
{
    /// <summary>
    /// A node of a search graph with the handles of the nodes one step away from it.
    /// </summary>
    public class NodeHandle<T>
    {
        public NodeHandle(T node)
        {
            Node = node;
        }

        public T Node { get; }

        public List<NodeHandle<T>> Neighbours { get; } = new List<NodeHandle<T>>(4);
    }
}
