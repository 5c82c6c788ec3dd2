using UnityEngine;

namespace Common
{
    /// <summary>
    /// Sits beside a UI text and holds the id of the term that the text shows.
    /// </summary>
    public class LocalizerUguiText : MonoBehaviour
    {
        public string TermId { get; set; }
    }
}
