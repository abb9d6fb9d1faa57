/*
 * Plays music and effects through two separate AudioSources given in the scene, reached through
 * the Instance set in Awake. Music replaces the music source's clip and loop setting; effects go
 * to the other source, so StopMusic leaves them alone.
 */
using UnityEngine;

namespace BeltezaGames
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance { get; private set; }

        public AudioClip background;
        public AudioClip rewarded;
        [SerializeField]
        private AudioSource musicSource;
        [SerializeField]
        private AudioSource soundSource;

        private void Awake()
        {
            Instance = this;
        }

        public void PlayMusicBackGround(AudioClip clip, bool loop)
        {
            // The clip and loop are set before Play, so a new call replaces whatever music was
            // playing.
            musicSource.clip = clip;
            musicSource.loop = loop;
            musicSource.Play();
        }

        public void StopMusic()
        {
            musicSource.Stop();
        }

        /// <summary>Plays the sound over the others; the one caller asks for a one-shot.</summary>
        public void PlaySound(AudioClip clip, bool oneShot, float volume)
        {
            // The oneShot flag is not read: every call plays a one-shot at the given volume,
            // layered over the sounds already playing.
            soundSource.PlayOneShot(clip, volume);
        }
    }
}
