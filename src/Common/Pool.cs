using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Keeps recycled instances to hand out again, making a new one only when none is kept.
    /// </summary>
    public class Pool<T> where T : class, new()
    {
        private readonly Stack<T> recycled = new Stack<T>();

        public T Request()
        {
            lock (recycled)
            {
                return recycled.Count > 0 ? recycled.Pop() : new T();
            }
        }

        public void Recycle(T instance)
        {
            lock (recycled)
            {
                recycled.Push(instance);
            }
        }
    }
}
