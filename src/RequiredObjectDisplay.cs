/*
 * A pooled row that shows a translated object name and a count. Recycle hands it back through the
 * SwarmItem that Awake requires on the same object.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class RequiredObjectDisplay : AcademiaComponent
    {
        [SerializeField]
        Text objectNameLabel;
        [SerializeField]
        Text countLabel;

        SwarmItem swarm;

        void Awake()
        {
            swarm = this.GetRequiredComponent<SwarmItem>();
        }

        public void Init(string objectName, int count)
        {
            objectNameLabel.text = objectName;
            countLabel.text = count.ToString();
        }

        public void Recycle()
        {
            swarm.Recycle();
        }
    }
}
