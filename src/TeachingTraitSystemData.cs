/*
 * Component holding the last processed segment counter for TeachingTraitSystem, saved to and
 * loaded from XML through a writer and loader built once for the type and shared by all instances.
 */
using System.Xml;
using Common;
using Common.Xml;

namespace Game {
  public class TeachingTraitSystemData : AcademiaComponent {
    private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(TeachingTraitSystemData));
    private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(TeachingTraitSystemData));

    public int lastSegment;

    [Persist(0)]
    public int LastSegment {
      get { return lastSegment; }
      set { lastSegment = value; }
    }

    public override void Serialize(XmlWriter writer) {
      WRITER.WriteProperties(writer, this);
    }

    public override void Deserialize(SimpleXmlNode node) {
      LOADER.Load(node, this);
    }
  }
}
