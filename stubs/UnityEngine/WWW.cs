// Stand-in for the Unity engine: WWW reads local files and paths ("file://" URLs too); there is no network.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        /// <summary>
        /// The constructor reads the file at once, so isDone is always true here, whereas Unity's
        /// WWW completes over later frames.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (path.Contains("://")) { error = "Couldn't resolve host: " + url; return; }
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { error = "Couldn't open file " + path; }
        }

        public void Dispose() { bytes = null; }
    }
}
