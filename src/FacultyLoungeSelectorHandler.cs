using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A lounge's coffee selector: shows the chosen coffee and, through its previous and next
    /// buttons, gives the lounge it is set to (SetZone) another.
    /// </summary>
    public class FacultyLoungeSelectorHandler : MonoBehaviour
    {
        [SerializeField]
        private Text coffeeLabel;

        private readonly SelectionSequence<CoffeeChoice> selection = new SelectionSequence<CoffeeChoice>(CoffeeChoice.ALL);

        private Zone zone;

        private void Awake()
        {
            selection.AddObserver(_ => coffeeLabel.text = LocalizationCenter.GetTranslation(selection.Current.Id));
        }

        public void SetZone(Zone zone)
        {
            this.zone = zone;
        }

        public void SetSelectedCoffeeById(int coffeeChoiceId)
        {
            selection.Select(CoffeeChoice.Convert(coffeeChoiceId));
        }

        public void SelectNext()
        {
            selection.MoveToNext();
            zone.GetComponent<CoffeeZone>().CoffeeChoiceId = selection.Current.IntId;
        }

        public void SelectPrevious()
        {
            selection.MoveToPrevious();
            zone.GetComponent<CoffeeZone>().CoffeeChoiceId = selection.Current.IntId;
        }
    }
}
