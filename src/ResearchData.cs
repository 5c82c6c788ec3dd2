using UnityEngine;

namespace Game
{
    /// <summary>
    /// The research pool asset (the research items and their tree), which the scenarios' pool
    /// points to. Its items come with the research area; nothing reads them yet.
    /// </summary>
    public class ResearchData : ScriptableObject
    {
    }
}
