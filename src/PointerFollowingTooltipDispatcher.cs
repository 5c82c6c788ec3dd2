using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the tooltip that follows the pointer over its object; an empty one shows nothing.
    /// </summary>
    public class PointerFollowingTooltipDispatcher : MonoBehaviour
    {
        /// <summary>
        /// The terms of a tooltip that the scene sets, whose body is filled with parameters.
        /// </summary>
        [SerializeField]
        private string titleTermId;

        [SerializeField]
        private string bodyTermId;

        public string Title { get; private set; }

        public string Body { get; private set; }

        /// <summary>
        /// Shows the scene's title and its body filled with the parameters ({0}, {1}, ...).
        /// </summary>
        public void SetBodyParameters(object[] parameters)
        {
            Title = LocalizationCenter.GetTranslation(titleTermId);
            Body = string.Format(LocalizationCenter.GetTranslation(bodyTermId), parameters);
        }

        /// <summary>
        /// Shows the terms' translations; empty terms show nothing.
        /// </summary>
        public void InitWithTermIds(string titleTermId, string bodyTermId)
        {
            Title = string.IsNullOrEmpty(titleTermId) ? string.Empty : LocalizationCenter.GetTranslation(titleTermId);
            Body = string.IsNullOrEmpty(bodyTermId) ? string.Empty : LocalizationCenter.GetTranslation(bodyTermId);
        }

        public void InitWithTranslation(string title, string body)
        {
            Title = title;
            Body = body;
        }

        public void Clear()
        {
            Title = null;
            Body = null;
        }
    }
}
