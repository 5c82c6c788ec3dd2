using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the tooltip shown over its object.
    /// </summary>
    public class TooltipDispatcher : MonoBehaviour
    {
        public string Title { get; private set; }

        public string Body { get; private set; }

        /// <summary>
        /// Term ids are translated unless the texts come already translated.
        /// </summary>
        public void Init(string title, string body, bool translated)
        {
            Title = translated ? title : LocalizationCenter.GetTranslation(title);
            Body = translated ? body : LocalizationCenter.GetTranslation(body);
        }
    }
}
