// Stand-in for the uMyGUI popups that come with the Steam workshop asset (LapinerTools.uMyGUI). Nothing
// is drawn: a popup is an object that is active while shown, and a text popup prints its text.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LapinerTools.uMyGUI
{
    /// <summary>Shows and hides the popups by name; "text" is a text popup.</summary>
    public class uMyGUI_PopupManager : MonoBehaviour
    {
        private static uMyGUI_PopupManager instance;

        private readonly Dictionary<string, uMyGUI_PopupBase> popups = new Dictionary<string, uMyGUI_PopupBase>();

        public static uMyGUI_PopupManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("uMyGUI_PopupManager").AddComponent<uMyGUI_PopupManager>();
                }
                return instance;
            }
        }

        public uMyGUI_PopupBase ShowPopup(string popupName)
        {
            if (!popups.TryGetValue(popupName, out uMyGUI_PopupBase popup))
            {
                var go = new GameObject(popupName);
                go.transform.SetParent(transform, false);
                popup = popupName == "text" ? go.AddComponent<uMyGUI_PopupText>() : popupName == "dropdown" ? go.AddComponent<uMyGUI_PopupDropdown>() : go.AddComponent<uMyGUI_PopupBase>();
                popups[popupName] = popup;
            }
            popup.gameObject.SetActive(true);
            return popup;
        }

        public void HidePopup(string popupName)
        {
            if (popups.TryGetValue(popupName, out uMyGUI_PopupBase popup))
            {
                popup.gameObject.SetActive(false);
            }
        }
    }

    public class uMyGUI_PopupBase : MonoBehaviour
    {
    }

    /// <summary>A popup with a header and a body; its buttons and progress bar are not drawn.</summary>
    public class uMyGUI_PopupText : uMyGUI_PopupBase
    {
        public uMyGUI_PopupText SetText(string header, string body)
        {
            Console.Out.WriteLine(header + ": " + body);
            return this;
        }

        public uMyGUI_PopupText ShowButton(string buttonName)
        {
            return this;
        }

        public void SetProgress(float progress)
        {
        }
    }
}
