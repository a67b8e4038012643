// Stand-in for UnityEngine.WWW (Unity engine, old web request API). Not the real library: written
// from the game's calls. Reads a file:// address or a plain path at once.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            try
            {
                string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                text = File.ReadAllText(path);
            }
            catch (Exception e)
            {
                text = "";
                error = e.Message;
            }
            isDone = true;
        }

        public string text { get; private set; }

        // Null on success.
        public string error { get; private set; }

        public bool isDone { get; private set; }

        public void Dispose()
        {
        }
    }
}
