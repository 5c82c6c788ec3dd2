// Stand-in for uMyGUI's dropdown popup (LapinerTools.uMyGUI): it keeps its entries and the action to
// run with the index chosen; nothing is drawn.
using System;

namespace LapinerTools.uMyGUI
{
    public class uMyGUI_PopupDropdown : uMyGUI_PopupBase
    {
        private string[] entries = Array.Empty<string>();
        private Action<int> onSelected;

        public uMyGUI_PopupDropdown SetEntries(string[] entries)
        {
            this.entries = entries;
            return this;
        }

        public uMyGUI_PopupDropdown SetOnSelected(Action<int> onSelected)
        {
            this.onSelected = onSelected;
            return this;
        }

        public uMyGUI_PopupDropdown SetText(string header, string body)
        {
            Console.Out.WriteLine(header + ": " + body + " (" + string.Join(", ", entries) + ")");
            return this;
        }

        public void Select(int index)
        {
            onSelected?.Invoke(index);
        }
    }
}
