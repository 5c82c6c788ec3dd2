using UnityEngine;

namespace Game
{
    /// <summary>
    /// A vehicle's sounds: its engine passing while it drives and idling while it stands, on its
    /// audio source, and the honks it gives once it has stopped: how many, and how many world
    /// seconds apart.
    /// </summary>
    public class VehicleAudioHandler : MonoBehaviour
    {
        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioClip passingClip;

        [SerializeField]
        private AudioClip idleClip;

        [SerializeField]
        private int numberOfHonks = 3;

        [SerializeField]
        private float honkInterval = 0.5f;

        public int NumberOfHonks => numberOfHonks;

        public float HonkInterval => honkInterval;

        public void PlayPassingAudio()
        {
            PlayLooped(passingClip);
        }

        public void PlayIdleAudio()
        {
            PlayLooped(idleClip);
        }

        public void Stop()
        {
            audioSource.Stop();
        }

        private void PlayLooped(AudioClip clip)
        {
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.Play();
        }
    }
}
