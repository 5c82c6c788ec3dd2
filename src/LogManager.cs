using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A log shown on screen: each line goes to the end of its text, errors in red, and to the
    /// output as well.
    /// </summary>
    public class LogManager : MonoBehaviour
    {
        [SerializeField]
        private Text logText;

        public void Log(string message)
        {
            logText.text += message + "\n";
            Debug.Log(message);
        }

        public void LogError(string message)
        {
            logText.text += "<color=red>" + message + "</color>\n";
            Debug.LogError(message);
        }
    }
}
