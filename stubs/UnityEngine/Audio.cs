// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine). Not the real library:
// written from the game's calls. Nothing is heard: plays are recorded by clip name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        // Host-facing: names of the clips played (Play and PlayOneShot), in order.
        public static List<string> played = new List<string>();

        public float volume { get; set; } = 1f;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        // Host-facing: true from Play() until Stop().
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip != null)
            {
                isPlaying = true;
                played.Add(clip.name);
            }
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
            {
                played.Add(oneShot.name);
            }
        }
    }
}
