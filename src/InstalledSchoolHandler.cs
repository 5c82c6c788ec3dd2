/*
 * Lists installed workshop schools as selectable save rows and loads the chosen one. An
 * INSTALL_SCHOOL signal supplies an item's XML descriptor and base folder. Parse accepts it only
 * if a Tags child has the inner text "School" and a matching save XML sits beside the icon;
 * AddSlot then maps a unique display name to the save path and spawns a row. SELECT_SAVE_SLOT
 * picks a path by display name, DoLoad dispatches it, and the filter and sort methods act on the
 * spawned rows. The stored paths also answer whether the file being loaded is a workshop save.
 */
namespace Game {
    using Common;
    using Common.Signal;
    using Common.Xml;
    using System;
    using System.IO;
    using UnityEngine;
    using UnityEngine.UI;

    public class InstalledSchoolHandler : SignalHandlerAcademiaComponent {

        [SerializeField]
        private PrefabManager pool;
        [SerializeField]
        private Transform itemRoot;
        [SerializeField]
        private ToggleGroup toggleGroup;
        /// <summary>
        /// Save path of the row last chosen through SELECT_SAVE_SLOT; it stays null until a known
        /// name is selected, and DoLoad does nothing while it is null or empty.
        /// </summary>
        string selectedFile;
        [SerializeField]
        private Scrollbar scrollbar;

        /// <summary>
        /// Sort directions, flipped on every toggle call; both start false, so the first toggle of
        /// either sorts ascending.
        /// </summary>
        bool sortByNameAscending;
        bool sortByDateAscending;
        /// <summary>
        /// Set each time a load file name is announced and read back by the IS_WORKSHOP_SAVE_FILE
        /// query provider.
        /// </summary>
        bool isWorkshopSaveFile;

        /// <summary>
        /// Maps each unique display name to its save file path; keys are looked up by name on
        /// selection, and ListEntries is checked against a file path when a load starts.
        /// </summary>
        private readonly ListDictionary<string, string> installedSchools = new ListDictionary<string, string>();
        private readonly SimpleList<PersistenceItemRow> rowEntries = new SimpleList<PersistenceItemRow>();

        protected override void Awake() {
            base.Awake();

            this.AddSignalListener(GameSignals.INSTALL_SCHOOL, this.OnInstallSchool);
            this.AddSignalListener(GameSignals.SELECT_SAVE_SLOT, this.OnSelectSaveSlot);
            // This signal is subscribed directly rather than through AddSignalListener, so
            // OnDestroy removes it by hand.
            GameSignals.SET_LOADING_SAVE_FILE_NAME.AddListener(this.SetLoadingSaveFileName);
            GameQueries.IS_WORKSHOP_SAVE_FILE.RegisterProvider(a => this.isWorkshopSaveFile);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameSignals.SET_LOADING_SAVE_FILE_NAME.RemoveListener(this.SetLoadingSaveFileName);
        }

        private void SetLoadingSaveFileName(FilePathParameter parameter) {
            // True only when the announced path exactly matches a path stored by AddSlot.
            this.isWorkshopSaveFile = this.installedSchools.ListEntries.Contains(parameter.Path);
        }

        private void OnSelectSaveSlot(ISignalParameters parameters){
            var fileEntryName = parameters.GetParameter("Name") as string;
            if(string.IsNullOrEmpty(fileEntryName)) {
                return;
            }
            if(this.installedSchools.ContainsKey(fileEntryName)) {
                this.selectedFile = this.installedSchools.Find(fileEntryName);
            }
        }

        private void OnInstallSchool(ISignalParameters parameters) {
            var xmlPath = parameters.GetParameter("XmlPath") as string;
            // The assertion flags a missing path, and the check after it still returns quietly
            // when assertions do not stop execution; the base folder below is handled the same
            // way.
            Assertion.AssertNotEmpty(xmlPath);
            if(string.IsNullOrEmpty(xmlPath)) {
                return;
            }
            var text = File.ReadAllText(xmlPath);
            var baseFolder = parameters.GetParameter("BaseFolder") as string;
            Assertion.AssertNotEmpty(baseFolder);
            if(string.IsNullOrEmpty(baseFolder)) {
                return;
            }
            this.Parse(text, baseFolder);
        }

        private void Parse(string xmlText, string baseFolder) {
            var node = SimpleXmlReader.Read(xmlText);
            var tags = node.FindFirstNodeInChildren("Tags");
            bool isSchool = false;
            for (int i = 0; i < tags.Children.Count; i++) {
                var child = tags.Children[i];
                // The School marker is matched on a Tags child's inner text; the child's tag name
                // is not checked.
                if ("School".EqualsFast(child.InnerText)) {
                    isSchool = true;
                    break;
                }
            }

            if (!isSchool) {
                return;
            }
            var iconFileName = node.FindFirstNodeInChildren("IconFileName").InnerText;
            // The save is expected next to the icon with the same base name: "castle.png" in the
            // descriptor becomes "castle.xml" inside baseFolder.
            iconFileName = iconFileName.Replace(".png", ".xml");
            var saveFile = Path.Combine(baseFolder, iconFileName);
            // Items without that XML file are skipped, so no mapping or row is created for them.
            if(!File.Exists(saveFile)) {
                return;
            }
            var filename = node.FindFirstNodeInChildren("Name").InnerText;
            this.AddSlot(saveFile, filename);
        }

        /// <summary>
        /// Appends a counter until the display name is unused: if "Campus" and "Campus (1)" are
        /// both taken, the loop tries "Campus (1)" then returns "Campus (2)".
        /// </summary>
        private string ResolveDuplicates(string filename) {
            var originalDisplayName = SaveFilesManager.ResolveDisplayName(filename);
            var displayName = originalDisplayName;
            var count = 0;
            while (this.installedSchools.ContainsKey(displayName)) {
                ++count;
                displayName = originalDisplayName + " (" + count + ")";
            }
            return displayName;
        }

        private void AddSlot(string saveFile, string filename) {
            filename = this.ResolveDuplicates(filename);
            // The key must be the deduplicated name, because the row is initialised with that same
            // name and selection looks paths up by it.
            this.installedSchools.Add(filename, saveFile);
            var entry = pool.Request("PersistenceItemRow").GetComponent<PersistenceItemRow>();
            // Resetting local scale after reparenting keeps the pooled row at unit size under
            // itemRoot.
            entry.transform.SetParent(this.itemRoot);
            entry.SelfTransform.localScale = Vector3.one;
            entry.Init(filename, File.GetLastWriteTime(saveFile), toggleGroup);
            this.rowEntries.Add(entry);
        }

        public void DoLoad()
        {
            if (string.IsNullOrEmpty(selectedFile)) {
                return;
            }
            // Only the file path is filled in; the other three loading parameters are passed as
            // null.
            GameSignals.LOAD_GAME_FILE.Dispatch(new LoadingParameter(selectedFile, null, null, null));
        }

        /// <summary>
        /// Empty text reactivates every row. Otherwise a row stays visible only if its file name
        /// contains the text, compared case-insensitively by lowercasing both sides, and the
        /// scrollbar, when assigned, is set back to 1.
        /// </summary>
        public void FilterFiles(string filterText) {
            if(string.IsNullOrEmpty(filterText)) {
                for(int i = 0; i < this.rowEntries.Count; i++) {
                    var row = this.rowEntries.Buffer.GetValue(i) as PersistenceItemRow;
                    row.gameObject.Activate();
                }
            }
            else {
                filterText = filterText.ToLower();
                for(int i = 0; i < this.rowEntries.Count; i++) {
                    var row = this.rowEntries.Buffer.GetValue(i) as PersistenceItemRow;
                    row.gameObject.SetActive(row.FileName.ToLower().Contains(filterText));
                }
                if(this.scrollbar != null) {
                    this.scrollbar.value = 1;
                }
            }
        }

        /// <summary>
        /// True sorts by name and false by date; the rows are then reordered in the hierarchy to
        /// match the sorted list.
        /// </summary>
        private void ApplySorting(bool flag) {
            if (flag) {
                this.rowEntries.Sort(this.SortByNameComparison);
            } else {
                this.rowEntries.Sort(this.SortByDateComparison);
            }
            this.RearrangeEntries();
        }

        public void ToggleSortByFilename() {
            this.sortByNameAscending = !this.sortByNameAscending;
            ApplySorting(true);
        }

        /// <summary>
        /// Multiplying by -1 reverses the order: when descending, comparing "a" with "b" gives -1 *
        /// -1 = +1, so "b" is placed first.
        /// </summary>
        private int SortByNameComparison(PersistenceItemRow a, PersistenceItemRow b) {
            int sortType = sortByNameAscending ? 1 : -1;
            return String.Compare(a.FileName, b.FileName, StringComparison.OrdinalIgnoreCase) * sortType;
        }

        public void ToggleSortByDate() {
            this.sortByDateAscending = !this.sortByDateAscending;
            ApplySorting(false);
        }

        private int SortByDateComparison(PersistenceItemRow a, PersistenceItemRow b) {
            int sortType = sortByDateAscending ? 1 : -1;
            return a.ModifiedDate.CompareTo(b.ModifiedDate)*sortType;
        }

        /// <summary>
        /// Moving each row to the end in list order leaves the sibling order under the parent equal
        /// to the sorted list.
        /// </summary>
        private void RearrangeEntries() {
            for (int i = 0; i < this.rowEntries.Count; i++) {
                this.rowEntries[i].SetAsLastSibling();
            }
        }
    }

}
