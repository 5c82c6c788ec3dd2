/*
 * Unity component whose destroy and quit callbacks have empty bodies.
 */
namespace Game {
    using UnityEngine;

    public class UnmanagedMemoryCleaner : MonoBehaviour {
        private void OnDestroy() {
        }

        private void OnApplicationQuit() {
        }
    }

}
