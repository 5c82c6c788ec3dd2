using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Base of the game's components. A component that is saved with the game writes itself into
    /// its element and reads itself back. A pooled component puts its states back to their
    /// defaults when its object is handed out again (ResetStates).
    /// </summary>
    public abstract class AcademiaComponent : MonoBehaviour, IAcademiaSerializable
    {
        public virtual void ResetStates()
        {
        }

        /// <summary>
        /// Like GetComponent, but asserts that the component is there.
        /// </summary>
        protected T GetRequiredComponent<T>() where T : Component
        {
            return gameObject.GetRequiredComponent<T>();
        }

        /// <summary>
        /// Runs as a save is loaded, before the component's element (if the save has one) is read.
        /// </summary>
        public virtual void Load()
        {
        }

        public virtual void Serialize(XmlWriter writer)
        {
        }

        public virtual void Deserialize(SimpleXmlNode node)
        {
        }

        /// <summary>
        /// The part of reading the component's element that is spread over frames; it runs after
        /// Deserialize, and the next component's load waits for it to end.
        /// </summary>
        public virtual IEnumerator<float> DeserializeInMultipleFrames(SimpleXmlNode node)
        {
            yield break;
        }
    }
}
