/*
 * Reads an XML file, finds its first Commands element, and runs the command registered under each
 * child's tag name, in document order. Only EnableModObjects is registered. Any other tag stops
 * parsing with an exception, but commands earlier in the file have already run by then.
 */
namespace Game {
    using System;
    using System.Collections.Generic;
    using Common.Xml;
    using IO = System.IO;

    public class ModCommandsHandler {
        private readonly Dictionary<string, IModCommand> commandMap = new Dictionary<string, IModCommand>();

        public ModCommandsHandler() {
            commandMap["EnableModObjects"] = new EnableModObjects();
        }

        public void Parse(string commandsFilePath) {
            var commandsNode = SimpleXmlReader.Read(IO.File.ReadAllText(commandsFilePath)).FindFirstNodeInChildren("Commands");
            for (var i = 0; i < commandsNode.Children.Count; i++) {
                var commandNode = commandsNode.Children[i];
                IModCommand command;
                if (commandMap.TryGetValue(commandNode.TagName, out command)) {
                    command.Execute(commandNode);
                } else {
                    throw new Exception("Can't identify mod command '" + commandNode.TagName + "'.");
                }
            }
        }
    }
}
