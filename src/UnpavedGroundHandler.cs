/*
 * Saves and loads unpaved ground by forwarding XML serialization to the default world's
 * UnpavedGroundManagerSystem; Awake must run first, since both calls use the system it stores.
 */
using Common.Xml;
using System.Xml;
using Unity.Entities;

namespace Game
{
    public class UnpavedGroundHandler : SignalHandlerAcademiaComponent
    {
        private UnpavedGroundManagerSystem system;
        protected override void Awake()
        {
            base.Awake();
            system = World.DefaultGameObjectInjectionWorld.GetOrCreateSystem<UnpavedGroundManagerSystem>();

        }

        public override void Serialize(XmlWriter writer)
        {
            system.Serialize(writer);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            system.Deserialize(node);
        }
    }
}
