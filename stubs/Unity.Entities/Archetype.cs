// Stand-in for the Unity Entities package: archetypes, whose entities form one chunk of component columns.
using System;

namespace Unity.Entities
{
    /// <summary>
    /// Unity splits an archetype's entities over chunks of fixed size; here one set of columns
    /// grows without limit, doubling from 8 rows whenever it is full.
    /// </summary>
    internal sealed class Archetype
    {
        public readonly Type[] types;
        public readonly ComponentColumn[] columns;
        public readonly ComponentColumn<Entity> entities = new ComponentColumn<Entity>();

        /// <param name="types">Distinct and sorted, so that one set of types has one archetype.</param>
        public Archetype(Type[] types)
        {
            this.types = types;
            columns = new ComponentColumn[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                // Every type gets a column, tag components too, whereas in Unity a tag takes no
                // chunk memory.
                columns[i] = ComponentColumn.For(types[i]);
            }
        }

        public int Count => entities.count;

        public int IndexOf(Type type) => Array.IndexOf(types, type);

        public bool HasAll(Type[] required)
        {
            foreach (Type type in required)
            {
                if (IndexOf(type) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        public ComponentColumn<T> Column<T>()
        {
            int index = IndexOf(typeof(T));
            return index < 0 ? null : (ComponentColumn<T>)columns[index];
        }

        public BufferColumn<T> BufferColumn<T>() where T : struct
        {
            int index = IndexOf(typeof(T));
            return index < 0 ? null : (BufferColumn<T>)columns[index];
        }

        public void Add(Entity entity)
        {
            entities.Add(entity);
            foreach (ComponentColumn column in columns)
            {
                column.AddDefault();
            }
        }

        /// <summary>Adds the entity with the values that it has in the source row, defaults for the rest.</summary>
        public void AddFrom(Entity entity, Archetype source, int sourceRow)
        {
            entities.Add(entity);
            for (int i = 0; i < types.Length; i++)
            {
                int sourceIndex = source.IndexOf(types[i]);
                if (sourceIndex < 0)
                {
                    columns[i].AddDefault();
                }
                else
                {
                    columns[i].AddFrom(source.columns[sourceIndex], sourceRow);
                }
            }
        }

        /// <summary>Moves the last row into the removed one and returns the entity that moved.</summary>
        public Entity RemoveAtSwapBack(int row)
        {
            entities.RemoveAtSwapBack(row);
            foreach (ComponentColumn column in columns)
            {
                column.RemoveAtSwapBack(row);
            }
            return row < entities.count ? entities.items[row] : Entity.Null;
        }
    }

    internal abstract class ComponentColumn
    {
        public static ComponentColumn For(Type type)
        {
            Type columnType = typeof(IBufferElementData).IsAssignableFrom(type)
                ? typeof(BufferColumn<>).MakeGenericType(type)
                : typeof(ComponentColumn<>).MakeGenericType(type);
            return (ComponentColumn)Activator.CreateInstance(columnType);
        }

        public abstract void AddDefault();

        public abstract void AddFrom(ComponentColumn source, int row);

        public abstract void RemoveAtSwapBack(int row);

        public abstract void SetBoxed(int row, object value);
    }

    internal class ComponentColumn<T> : ComponentColumn
    {
        public T[] items = new T[8];
        public int count;

        public void Add(T value)
        {
            if (count == items.Length)
            {
                Array.Resize(ref items, count * 2);
            }
            items[count++] = value;
        }

        public override void AddDefault() => Add(default);

        public override void AddFrom(ComponentColumn source, int row) => Add(((ComponentColumn<T>)source).items[row]);

        public override void RemoveAtSwapBack(int row)
        {
            count--;
            items[row] = items[count];
            items[count] = default;
        }

        public override void SetBoxed(int row, object value) => items[row] = (T)value;
    }

    /// <summary>A column of buffers: each entity's row holds its own buffer.</summary>
    internal sealed class BufferColumn<T> : ComponentColumn<BufferData<T>> where T : struct
    {
        public override void AddDefault() => Add(new BufferData<T>());
    }
}
