// Stand-in for the Unity engine (UnityEngine.Object): names, destruction and the engine's null test;
// the data and text assets.
using System;

namespace UnityEngine
{
    public partial class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;

        internal bool destroyed;

        public string name { get; set; }

        public int GetInstanceID() => instanceId;

        /// <summary>Destroys at the end of the frame, as the engine does.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is not null)
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjectsOfType<T>();

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => instanceId;

        public override string ToString() => name;
    }

    /// <summary>Data assets; created with ScriptableObject.CreateInstance and filled by the host.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T { name = typeof(T).Name };
        }

        public static ScriptableObject CreateInstance(System.Type type)
        {
            var instance = (ScriptableObject)System.Activator.CreateInstance(type, true);
            instance.name = type.Name;
            return instance;
        }
    }

    /// <summary>A text file asset; the host or a test gives it its text.</summary>
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
