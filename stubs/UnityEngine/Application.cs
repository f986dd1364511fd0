// Stand-in for the Unity engine: the application, its folders and scene loads. Every scene is empty:
// a non-additive load destroys the root objects not kept by DontDestroyOnLoad, then sends OnLevelWasLoaded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static readonly List<string> s_Levels = new List<string> { "" };
        static Action s_PendingLoad;

        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get { return s_Levels[loadedLevel]; } }

        // The checkout's root: the nearest folder above the program that holds Program.sln.
        static string Root
        {
            get
            {
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Program.sln"))) return d.FullName;
                return Directory.GetCurrentDirectory();
            }
        }
        public static string dataPath { get { return Path.Combine(Root, "Assets"); } }
        public static string streamingAssetsPath
        {
            get { return Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH") ?? Path.Combine(Root, "StreamingAssets"); }
        }
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() { PlayerLoop.quitRequested = true; }

        /// <summary>
        /// This stub always answers true, while Unity answers false for a level that is not in the
        /// build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
        public static void LoadLevel(string name) { s_PendingLoad = () => Load(name, false); }
        /// <summary>
        /// An index maps only to names loaded before, starting with the empty name at 0, so any
        /// other index throws here; Unity loads by build index.
        /// </summary>
        public static void LoadLevel(int index) { LoadLevel(s_Levels[index]); }
        public static AsyncOperation LoadLevelAsync(string name) { return new AsyncOperation(() => Load(name, false), false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return new AsyncOperation(() => Load(name, true), false); }

        internal static void RunPendingLoad()
        {
            Action load = s_PendingLoad;
            s_PendingLoad = null;
            load?.Invoke();
        }

        static void Load(string name, bool additive)
        {
            int index = s_Levels.IndexOf(name);
            // An unknown name is added under the next index here, while Unity refuses to load it.
            if (index < 0) { index = s_Levels.Count; s_Levels.Add(name); }
            if (additive) return;
            foreach (GameObject go in PlayerLoop.s_Objects.ToArray())
                if (!Object.IsNull(go) && go.transform.parent == null && !go.m_DontDestroy) PlayerLoop.DestroyNow(go);
            loadedLevel = index;
            foreach (MonoBehaviour b in PlayerLoop.s_Behaviours.ToArray())
                if (b.m_Live) PlayerLoop.Call(b, "OnLevelWasLoaded", index);
        }
    }
}
