using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public interface Identifiable
    {
        string Id { get; }
    }

    public interface IntIdentifiable
    {
        int IntId { get; }
    }

    /// <summary>
    /// An entry of a data pool, found by its string id.
    /// </summary>
    public interface IDataPoolItem
    {
        string Id { get; set; }

        int IntId { get; set; }
    }

    public interface IDuplicable<out T>
    {
        T Duplicate();
    }

    /// <summary>
    /// An asset that holds authored entries of one kind.
    /// </summary>
    public abstract class DataPool<T> : ScriptableObject where T : class, IDataPoolItem
    {
        [SerializeField]
        private List<T> dataList = new List<T>();

        public T[] Entries => dataList.ToArray();

        public int Count => dataList.Count;

        public T GetAt(int index)
        {
            return dataList[index];
        }

        /// <summary>
        /// Null when no entry has the id.
        /// </summary>
        public T Get(string id)
        {
            return dataList.Find(item => item.Id == id);
        }

        /// <summary>
        /// NONE when no entry has the id.
        /// </summary>
        public Option<T> FindAsOption(string id)
        {
            return Option<T>.AsOption(Get(id));
        }

        public IEnumerable<T> GetAll()
        {
            return dataList;
        }

        protected void Sort(Comparison<T> comparison)
        {
            dataList.Sort(comparison);
        }
    }
}
