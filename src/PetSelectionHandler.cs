/*
 * Drives a pet picker. A SelectionSequence over the pool's pet entries holds the choice, and the
 * previous, current and next portraits plus the page and name labels are refreshed whenever it
 * changes. The refresh observer is attached only when TILED_TEXTURE_POOL_LOADED arrives. Opening
 * the custom logo panel resets the choice to the first entry, and randomization picks a random
 * one. The current entry's Id is sent as SET_SCHOOL_PET_DATA_ID when school data is prepared, and
 * as CREATE_PET when a new game loads.
 */
namespace Game
{
    using Common;
    using Common.Query;
    using Common.Signal;
    using UnityEngine;
    using UnityEngine.UI;

    public class PetSelectionHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private PetBodyDataPool dataPool;

        [SerializeField]
        private PetUiPortrait previousPortrait;

        [SerializeField]
        private PetUiPortrait currentPortrait;

        [SerializeField]
        private PetUiPortrait nextPortrait;

        [SerializeField]
        private Text pageLabel;

        [SerializeField]
        private Text petLabel;

        private SelectionSequence<PetBodyData> selection;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(this.dataPool);

            Assertion.AssertNotNull(this.previousPortrait);
            Assertion.AssertNotNull(this.currentPortrait);
            Assertion.AssertNotNull(this.nextPortrait);
            Assertion.AssertNotNull(this.pageLabel);
            Assertion.AssertNotNull(this.petLabel);

            // Built over the same Entries array that OnSelectionChanged indexes, so the selection
            // index and the array positions match.
            this.selection = new SelectionSequence<PetBodyData>(this.dataPool.Entries);

            this.AddSignalListener(GameSignals.TILED_TEXTURE_POOL_LOADED, OnTiledTexturePoolLoaded);
            this.AddSignalListener(GameSignals.OPEN_CUSTOM_LOGO_PANEL, OnOpen);
            this.AddSignalListener(GameSignals.RANDOMIZE_SCHOOL_CUSTOMIZATION, SelectRandom);
            this.AddSignalListener(GameSignals.PREPARE_SCHOOL_DATA, PrepareSchoolData);
            this.AddSignalListener(GameSignals.NEW_GAME_LOADED, OnNewGameLoaded);
        }

        private void OnTiledTexturePoolLoaded(ISignalParameters parameters)
        {
            // Subscribing here rather than in Awake means selection changes made before the
            // texture pool loads do not refresh the portraits.
            this.selection.AddObserver(this.OnSelectionChanged);
        }

        /// <summary>
        /// Neighbours wrap around both ends. With 5 entries and index 0, previous is 4 and next is
        /// 1; with index 4, next is (4 + 1) % 5 = 0. The index is expected to be within
        /// 0..Length-1.
        /// </summary>
        private void OnSelectionChanged(int index)
        {
            var previousIndex = index - 1;
            var entries = this.dataPool.Entries;
            var finalPreviousIndex = previousIndex < 0 ? entries.Length - 1 : previousIndex;
            this.previousPortrait.UpdateDisplay(entries[finalPreviousIndex]);

            this.currentPortrait.UpdateDisplay(entries[index]);

            var nextIndex = index + 1;
            var finalNextIndex = nextIndex % entries.Length;
            this.nextPortrait.UpdateDisplay(entries[finalNextIndex]);

            this.UpdateLabels(index, entries);
        }

        /// <summary>
        /// The page label is 1-based: index 2 of 5 shows "3/5". The pet label joins the localized
        /// type name and the entry's SequenceNumber.
        /// </summary>
        private void UpdateLabels(int index, PetBodyData[] entries)
        {
            this.pageLabel.text = (index + 1) + "/" + entries.Length;

            var data = entries[index];
            this.petLabel.text = data.Type.ResolvePetTypeName() + " " + data.SequenceNumber;
        }

        private void OnOpen(ISignalParameters parameters)
        {
            this.selection.Select(0);
        }

        private void PrepareSchoolData(ISignalParameters parameters)
        {
            var signal = GameSignals.SET_SCHOOL_PET_DATA_ID;
            signal.ClearParameters();
            // Sends the current entry's Id, whether it was set by the user, by a reset, or at
            // random.
            signal.AddParameter("PetDataId", this.selection.Current.Id);
            signal.Dispatch();
        }

        private void OnNewGameLoaded(ISignalParameters parameters)
        {
            var signal = GameSignals.CREATE_PET;
            signal.ClearParameters();
            signal.AddParameter("PetDataId", this.selection.Current.Id);
            signal.Dispatch();
        }

        public void SelectPrevious()
        {
            this.selection.MoveToPrevious();
        }

        public void SelectNext()
        {
            this.selection.MoveToNext();
        }

        /// <summary>
        /// Takes signal parameters so it can be registered directly as the
        /// RANDOMIZE_SCHOOL_CUSTOMIZATION listener; the parameters are ignored.
        /// </summary>
        public void SelectRandom(ISignalParameters parameters)
        {
            this.selection.SelectRandom();
        }
    }
}
