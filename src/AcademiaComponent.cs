using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Base of the game's components. A component that is saved with the game writes itself into
    /// its element and reads itself back.
    /// </summary>
    public abstract class AcademiaComponent : MonoBehaviour, IAcademiaSerializable
    {
        /// <summary>
        /// Like GetComponent, but asserts that the component is there.
        /// </summary>
        protected T GetRequiredComponent<T>() where T : Component
        {
            return gameObject.GetRequiredComponent<T>();
        }

        public virtual void Serialize(XmlWriter writer)
        {
        }

        public virtual void Deserialize(SimpleXmlNode node)
        {
        }
    }
}
