/*
 * Fills a panel with pooled entries for language mods, each wired to the panel's shared selection
 * and load toggle groups; Clear returns all entries to the pool.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class SubscribedLanguagesPanelHandler : AcademiaComponent
    {
        #region Inspector Variables
        [SerializeField]
        private PrefabManager pool;

        [SerializeField]
        private ToggleGroup selectionToggleGroup;

        [SerializeField]
        private ToggleGroup loadToggleGroup;

        [SerializeField]
        private RectTransform entriesRoot;
		#endregion

		private readonly SimpleList<ModEntry> entries = new SimpleList<ModEntry>(5);

		private void Awake()
		{
			pool.AssertNotNull(null);
			selectionToggleGroup.AssertNotNull(null);
			loadToggleGroup.AssertNotNull(null);
			entriesRoot.AssertNotNull(null);
		}

		public void Clear()
		{
			for (int i = 0; i < entries.Count; i++)
			{
				// Every entry goes back to the pool before the list drops it.
				entries[i].Recycle();
			}

			entries.Clear();
		}

		public void AddItem(ModData data)
		{
			// Only language mods belong here; any other data fails this assertion.
			Common.Assertion.Assert(data.IsLanguage, null);

			GameObject item = pool.Request("LanguageModEntry");
			item.transform.SetParent(entriesRoot);
			// Reparenting can leave a local scale other than one, so it is reset.
			item.transform.localScale = VectorUtils.ONE;

			ModEntry entry = item.GetComponent<ModEntry>();
			entry.AssertNotNull(null);
			// Both toggle groups are shared by all entries, so each selection and load choice is
			// tied to the rest of the panel.
			entry.Init(data, selectionToggleGroup, loadToggleGroup);

			entries.Add(entry);
		}
	}
}
