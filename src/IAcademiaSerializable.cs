using System.Xml;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Something saved with the game: it writes itself into its element and reads itself back.
    /// </summary>
    public interface IAcademiaSerializable
    {
        void Serialize(XmlWriter writer);

        void Deserialize(SimpleXmlNode node);
    }
}
