using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the tooltip that follows the pointer over its object; an empty one shows nothing.
    /// </summary>
    public class PointerFollowingTooltipDispatcher : MonoBehaviour
    {
        public string Title { get; private set; }

        public string Body { get; private set; }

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
