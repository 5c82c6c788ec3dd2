/*
 * Polls each frame until the Steam API reports that it is initialized, logs the user's persona
 * name once, and then disables itself on the next frame.
 */
using Steamworks;
using UnityEngine;

namespace Game
{
    public class SteamTest : MonoBehaviour
    {
        private bool finished = false;
        private void Update()
        {
            if (finished)
            {
                enabled = false;
                return;
            }

            if (SteamManager.Initialized)
            {
                string name = SteamFriends.GetPersonaName();
                Debug.Log("Steam name: " + name);

                finished = true;
            }
        }
    }
}
