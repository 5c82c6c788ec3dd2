using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Shows how many staff members of one kind the school has, as their manager counts them,
    /// kept up to date while it is shown.
    /// </summary>
    public abstract class StaffPopulationDisplay<T> : AcademiaComponent where T : AcademiaComponent
    {
        private const int NOT_SHOWN = -1;

        [SerializeField]
        private CharacterTypeManager<T> manager;

        [SerializeField]
        private Text populationLabel;

        private int shownCount = NOT_SHOWN;

        private void Awake()
        {
            Assertion.AssertNotNull(manager);
            Assertion.AssertNotNull(populationLabel);
        }

        private void OnEnable()
        {
            shownCount = NOT_SHOWN;
        }

        private void Update()
        {
            int count = manager.CharacterCount;
            if (count == shownCount)
            {
                return;
            }
            shownCount = count;
            populationLabel.text = count.ToString();
        }
    }
}
