// Stand-in for UnityEngine.MonoBehaviour and Coroutine (Unity engine). Not the real library:
// written from the game's calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal Coroutine()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<IEnumerator> running = new List<IEnumerator>();
        internal static readonly List<IEnumerator> started = new List<IEnumerator>();

        // Runs the first step at once; a coroutine that is not finished is resumed by RunCoroutines
        // from the next frame on.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                started.Add(routine);
            }
            return new Coroutine();
        }

        // Host-facing: called after Update; resumes once each coroutine kept before this frame and
        // drops the finished ones.
        public static void RunCoroutines()
        {
            IEnumerator[] now = running.ToArray();
            running.AddRange(started);
            started.Clear();
            foreach (IEnumerator routine in now)
            {
                if (!routine.MoveNext())
                {
                    running.Remove(routine);
                }
            }
        }
    }
}
