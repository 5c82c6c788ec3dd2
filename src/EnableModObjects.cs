/*
 * Mod command that gathers the id attribute of every direct "Item" child of its XML node and
 * dispatches those ids as the build selectors to enable.
 */
namespace Game {
    using Common;
    using Common.Xml;

    public class EnableModObjects : IModCommand {
        public void Execute(SimpleXmlNode node) {
            // The list is reused across calls and cleared first so ids from an earlier Execute do
            // not carry over.
            idList.Clear();
            for (int i = 0, n = node.Children.Count; i < n; i++) {
                var child = node.Children[i];
                if ("Item".EqualsFast(child.TagName)) {
                    idList.Add(child.GetAttribute("id"));
                }
            }
            GameSignals.ENABLE_BUILD_SELECTORS.Dispatch(new ReadOnlySimpleList<string>(idList));
        }

        private readonly SimpleList<string> idList = new SimpleList<string>();
    }

}
