/*
 * Interface for a command executed against a parsed SimpleXmlNode.
 */
using Common.Xml;

namespace Game
{
    public interface IModCommand
    {
        void Execute(SimpleXmlNode node);
    }
}
