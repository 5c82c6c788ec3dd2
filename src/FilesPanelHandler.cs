/*
 * Shows the save files as pooled row widgets in a panel that can be filtered and sorted, and lets
 * a subclass select and delete a file. RepopulateItems rescans the static SaveFilesManager shared
 * by every panel, recycles the old rows, rebuilds them keyed by display name, then sorts the list
 * and reorders the row transforms to match. If no provider exists yet, Awake registers a static
 * provider for the last-saved-file query. The provider works through whichever instance is held in
 * providerOwner. The selection arrives through the save-slot signal, and deletion waits for a
 * confirmation modal whose callback removes both the file and its row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal abstract class FilesPanelHandler : AcademiaComponent
    {
        //Common Variables
        [SerializeField] private PrefabManager pool;
        [SerializeField] private InputField filterText;

        /// <summary>
        /// The same rows are kept twice: the dictionary, keyed by display name, rejects duplicates
        /// and finds the selected row, and the list holds the display order, since a dictionary
        /// cannot be sorted. Every add and remove must update both.
        /// </summary>
        private readonly Dictionary<string, PersistenceItemRow> rowEntries = new Dictionary<string, PersistenceItemRow>();
        private readonly List<PersistenceItemRow> rowEntriesList = new List<PersistenceItemRow>();
        [SerializeField]private Transform itemRoot;
        [SerializeField] private ToggleGroup toggleGroup;
        [SerializeField] private Scrollbar scrollbar;
        
        [SerializeField]
        private string selectedFile;

        /// <summary>
        /// With these defaults the panel starts sorted by date, newest first, and the first name
        /// toggle flips sortByNameAscending to false, so it sorts by name descending.
        /// </summary>
        private bool sortByDateAscending = false;
        private bool sortByFilename = false;
        private bool sortByNameAscending = true;
        private static readonly SaveFilesManager SAVE_FILES = new SaveFilesManager();

        /// <summary>
        /// This is the instance the static provider reads at call time, because the provider lambda
        /// outlives the instance that registered it.
        /// </summary>
        private static FilesPanelHandler providerOwner;

        protected virtual void Awake()
        {
            Assertion.AssertNotNull(pool);
            GameSignals.SELECT_SAVE_SLOT.AddListener(OnSelectSaveSlot);

            // The provider does not capture this. It reads providerOwner on each call, so it keeps
            // working after the instance that registered it is destroyed.
            if (!GameQueries.GET_LAST_SAVED_FILE_PATH.HasProvider)
            {
                GameQueries.GET_LAST_SAVED_FILE_PATH.RegisterProvider(a =>
                {
                    FilesPanelHandler owner = providerOwner;
                    if (owner == null)
                    {
                        return null;
                    }

                    //Reset sorting values
                    owner.sortByDateAscending = false;
                    owner.sortByFilename = false;

                    //Return result
                    owner.RepopulateItems();
                    if (owner.rowEntriesList.Count > 0)
                    {
                        string fileName = owner.rowEntriesList[0].FileName;
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            return fileName;
                        }
                    }

                    return null;
                });
            }

            // Only a free slot is claimed, so the first living instance serves the query until
            // OnDestroy releases it.
            if (providerOwner == null)
            {
                providerOwner = this;
            }
        }

        protected virtual void OnDestroy()
        {
            GameSignals.SELECT_SAVE_SLOT.RemoveListener(OnSelectSaveSlot);
            // The slot is cleared only by its owner, so destroying another panel leaves the
            // provider working.
            if (providerOwner == this)
            {
                providerOwner = null;
            }
        }

        private void Start()
        {
            //By default order descending by modified date
            this.RepopulateItems();
            this.ApplySorting();
        }

        protected InputField FilterText
        {
            get { return filterText; }
        }

        protected string SelectedFile
        {
            get { return selectedFile; }
            set { selectedFile = value; }
        }

        protected static SaveFilesManager SaveFiles
        {
            get { return SAVE_FILES; }
        }

        /// <summary>
        /// The manager must rescan before the rows are rebuilt, and the sort must come last so that
        /// new rows appear in order.
        /// </summary>
        protected void RepopulateItems()
        {
            SAVE_FILES.Repopulate();
            this.RepopulateEntries();
            this.ApplySorting();
        }

        /// <summary>
        /// Old rows go back to the pool before both collections are cleared. Otherwise they would
        /// stay parented under itemRoot.
        /// </summary>
        private void RepopulateEntries()
        {
            foreach (var entry in rowEntries)
            {
                entry.Value.Recycle();
            }

            rowEntries.Clear();
            rowEntriesList.Clear();

            foreach (var file in SAVE_FILES.Files)
            {
                this.AddSlot(file);
            }
        }

        protected void AddSlot(string filename)
        {
            this.AddSlot(SAVE_FILES.GetFile(filename));
        }

        protected void AddSlot(FileInfo file)
        {
            // Files whose names resolve to the same display name get one row, and the first one
            // wins.
            string displayName = SaveFilesManager.ResolveDisplayName(file.Name);
            if (rowEntries.ContainsKey(displayName))
            {
                // Already added
                return;
            }

            var instance = pool.Request("PersistenceItemRow").GetComponent<PersistenceItemRow>();
            instance.transform.SetParent(itemRoot);
            // SetParent keeps world transforms by default, which can change the local scale, so
            // the scale is reset.
            instance.SelfTransform.localScale = Vector3.one;
            instance.Init(displayName, file.LastWriteTime, toggleGroup);

            rowEntries[displayName] = instance;
            rowEntriesList.Add(instance);
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on the row's FileName, so "save" matches
        /// "MySave2". An empty filter reactivates every row and returns before the scrollbar reset.
        /// </summary>
        public void FilterFiles(string newFilterText)
        {
            if (string.IsNullOrEmpty(newFilterText))
            {
                foreach (var entry in rowEntries)
                {
                    entry.Value.gameObject.Activate();
                }
                return;
            }

            newFilterText = newFilterText.ToLower();
            foreach (var entry in rowEntries)
            {
                entry.Value.gameObject.SetActive(entry.Value.FileName.ToLower().Contains(newFilterText));
            }

            if (scrollbar != null)
            {
                scrollbar.value = 1;
            }
        }

        protected virtual void OnSelectSaveSlot(ISignalParameters parameters)
        {
            // A missing or non-string "Name" parameter yields null, which clears the selection.
            string newSelectedFile = parameters.GetParameter("Name") as string;
            selectedFile = newSelectedFile;
        }

        protected void ClearSelectedFile()
        {
            selectedFile = null;
        }

        readonly LocalizedFormattedText confirmDelete = new LocalizedFormattedText("ConfirmDelete", 1);

        /// <summary>
        /// Does nothing without a selection. Because the modal signal is shared, its old parameters
        /// are cleared first, and the deletion itself runs only through the Action callback.
        /// </summary>
        public void AskDeleteSelectedFile()
        {
            if (string.IsNullOrEmpty(selectedFile))
            {
                return;
            }

            Signal signal = GameSignals.OPEN_CONFIRMATION_MODAL;
            signal.ClearParameters();
            signal.AddParameter("Action", new Action(DeleteSelectedFile));
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("DeleteSaveFile"));
            var content = confirmDelete.ToString(selectedFile);
            signal.AddParameter("BodyText", content);
            signal.Dispatch();
        }

        private void DeleteSelectedFile()
        {
            // selectedFile serves as both the manager's file name and the row key. The selection
            // is cleared even if no row was shown.
            SAVE_FILES.Delete(selectedFile);
            PersistenceItemRow entry = rowEntries.Find(selectedFile);
            if (entry != null) // If it was displayed
            {
                rowEntriesList.Remove(entry);
                entry.Recycle();
                rowEntries.Remove(selectedFile);
            }
            ClearSelectedFile();
        }

        protected bool ContainsFile(string filename)
        {
            return SAVE_FILES.Contains(filename);
        }

        /// <summary>
        /// Sorting only reorders the list, so RearrangeEntries must follow to move the transforms.
        /// </summary>
        private void ApplySorting()
        {
            if (sortByFilename)
            {
                rowEntriesList.Sort(this.SortByNameComparison);
            }
            else
            {
                rowEntriesList.Sort(this.SortByDateComparison);
            }

            this.RearrangeEntries();
        }

        public void ToggleSortByFilename()
        {
            // The direction flips on every press, even when switching over from a date sort.
            sortByNameAscending = !sortByNameAscending;
            sortByFilename = true;
            this.ApplySorting();
        }

        private int SortByNameComparison(PersistenceItemRow a, PersistenceItemRow b)
        {
            int directionFlag = this.sortByNameAscending ? 1 : -1;
            // An ordinal comparison orders by character code, so "Zeta" sorts before "alpha".
            // Multiplying by -1 reverses the order.
            return String.Compare(a.FileName, b.FileName, StringComparison.Ordinal) * directionFlag;
        }

        public void ToggleSortByDate()
        {
            // The first press from the default state sorts oldest first.
            sortByDateAscending = !sortByDateAscending;
            sortByFilename = false;
            this.ApplySorting();
        }

        private int SortByDateComparison(PersistenceItemRow a, PersistenceItemRow b)
        {
            int directionFlag = this.sortByDateAscending ? 1 : -1;
            return a.ModifiedDate.CompareTo(b.ModifiedDate) * directionFlag;
        }

        private void RearrangeEntries()
        {
            // Moving each row to the end, in list order, leaves the sibling order equal to the
            // list order.
            for (int i = 0; i < rowEntriesList.Count; i++)
            {
                rowEntriesList[i].SetAsLastSibling();
            }
        }
    }
}
