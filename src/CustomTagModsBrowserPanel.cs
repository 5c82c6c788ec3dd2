/*
 * Points a Steam Workshop browse view at a fixed tag list whenever a named signal fires. Awake
 * checks the inspector wiring and subscribes by signal name. Each open then sets the tags, reloads
 * the item listing and shows the translated header.
 */
namespace Game {
    using Common.Signal;
    using UnityEngine;
    using UnityEngine.UI;
    using LapinerTools.Steam.UI;
    using System.Collections.Generic;

    public class CustomTagModsBrowserPanel : SignalHandlerAcademiaComponent {

        [SerializeField]
        private SteamWorkshopUIBrowse steamWorkshopBrowse;
        [SerializeField]
        private string signalName;
        [SerializeField]
        private Text headerText;
        [SerializeField]
        private string header;

        [SerializeField]
        private List<string> tagList = new List<string>();

        protected override void Awake() {
            base.Awake();

            Common.Assertion.AssertNotNull(this.steamWorkshopBrowse);
            Common.Assertion.AssertNotNull(this.headerText);
            Common.Assertion.AssertNotNull(this.header);
            Common.Assertion.AssertNotNull(this.signalName);
            // An empty tag list is rejected here because OnOpen hands this list straight to
            // SetTags as the browse filter.
            Common.Assertion.Assert(this.tagList.Count > 0);

            this.AddSignalListener(GameSignals.GetSignal(this.signalName), this.OnOpen);
        }

        private void OnOpen(ISignalParameters parameters) {
            // Tags are set before ReloadItems so that the reload uses this panel's tags.
            this.steamWorkshopBrowse.SetTags(this.tagList);
            this.steamWorkshopBrowse.ReloadItems();
            this.headerText.text = LocalizationCenter.GetTranslation(this.header);
        }

    }

}
