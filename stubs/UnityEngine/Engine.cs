// Stand-in for UnityEngine's static services: Time, Screen, Input, Application, Debug, Random
// (Unity engine). Not the real library: written from the game's calls; the host drives them.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        // Both set by the host each frame.
        public static float deltaTime { get; set; } = 1f / 60f;

        public static float time { get; set; }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public static class Input
    {
        static readonly bool[] pending = new bool[3];
        static readonly bool[] current = new bool[3];
        static readonly bool[] previous = new bool[3];

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button)
        {
            return current[button] && !previous[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !current[button] && previous[button];
        }

        public static bool GetMouseButton(int button)
        {
            return current[button];
        }

        // Host-facing: takes effect at once.
        public static void SetMousePosition(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0f);
        }

        // Host-facing: takes effect at the next NextFrame().
        public static void SetMouseButton(int button, bool down)
        {
            pending[button] = down;
        }

        // Host-facing: called at the start of each frame; commits the pending button state.
        public static void NextFrame()
        {
            for (int i = 0; i < pending.Length; i++)
            {
                previous[i] = current[i];
                current[i] = pending[i];
            }
        }
    }

    public static class Application
    {
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        // Host-facing: set by Quit().
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random(0);

        // Host-facing: reseeds so runs repeat.
        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // In [0, 1).
        public static float value
        {
            get { return rng.Next(1 << 24) / (float)(1 << 24); }
        }
    }
}
