/*
 * Builds the credits list once at start. For each shown section it requests a header row from the
 * pool, then one row per item, all under one content root, and finally adds a blank row and a
 * translated closing row. On a language change only the section headers and the closing row are
 * retranslated; item rows keep their raw text.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class CreditsHandler : AcademiaComponent
    {
        [SerializeField]
        private CreditsData creditsData;

        [SerializeField]
        private PrefabManager pool;

        [SerializeField]
        private Transform contentRoot;

        /// <summary>
        /// Holds section header rows for retranslation; starts with room for 9.
        /// </summary>
        private readonly SimpleList<CreditsSectionRow> sections = new SimpleList<CreditsSectionRow>(9);

        private CreditsItemRow youThePlayerItem;

        private void Awake()
        {
            Assertion.AssertNotNull(creditsData);
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(contentRoot);
            GameSignals.LANGUAGE_CHANGED.AddListener(OnLanguageChanged);
        }

        private void OnDestroy()
        {
            GameSignals.LANGUAGE_CHANGED.RemoveListener(OnLanguageChanged);
        }

        private void Start()
        {
            foreach (CreditsSection section in creditsData.Sections)
            {
                PrepareSection(section);
            }
            // Empty row between sections
            PrepareItem("");
            // Kept so its text can be replaced when the language changes.
            youThePlayerItem = PrepareItem(LocalizationCenter.GetTranslation("YouThePlayer"));
        }

        private void PrepareSection(CreditsSection section)
        {
            // A hidden section produces neither a header row nor any item rows.
            if (!section.IsShow)
            {
                return;
            }
            GameObject newGameObject = pool.Request("CreditsSectionRow");
            newGameObject.transform.SetParent(contentRoot);
            // SetParent keeps world scale by default, which can alter the local scale, so it is
            // reset to one.
            newGameObject.transform.localScale = VectorUtils.ONE;
            CreditsSectionRow credits = newGameObject.GetRequiredComponent<CreditsSectionRow>();
            credits.Init(section);
            sections.Add(credits);
            foreach (string item in section.Items)
            {
                PrepareItem(item);
            }
        }

        private CreditsItemRow PrepareItem(string labelText)
        {
            GameObject newGameObject = pool.Request("CreditsItemRow");
            newGameObject.transform.SetParent(contentRoot);
            newGameObject.transform.localScale = VectorUtils.ONE;
            CreditsItemRow credits = newGameObject.GetRequiredComponent<CreditsItemRow>();
            credits.Init(labelText);
            return credits;
        }

        private void OnLanguageChanged(ISignalParameters parameters)
        {
            for (int i = 0; i < sections.Count; i++)
            {
                sections[i].UpdateLabel();
            }
            youThePlayerItem.Init(LocalizationCenter.GetTranslation("YouThePlayer"));
        }
    }
}
