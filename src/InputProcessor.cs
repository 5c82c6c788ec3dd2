using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Runs its input process every frame while its input layer is the active one.
    /// </summary>
    public class InputProcessor : MonoBehaviour
    {
        [SerializeField]
        private string inputLayerName;

        private Action inputProcess;

        public void SetInputProcess(Action process)
        {
            inputProcess = process;
        }

        private void Update()
        {
            if (inputProcess != null && InputLayerUtils.IsActive(inputLayerName))
            {
                inputProcess();
            }
        }
    }
}
