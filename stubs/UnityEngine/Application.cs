// Stand-in for the Unity engine's Application: the loaded level and LoadLevel (scenes are built by what the
// host registers), the platform the host sets, and the data folders of the checkout.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        LinuxPlayer,
        Android,
        PS4,
        XboxOne
    }

    public static class Application
    {
        private static string _dataPath;

        public static string loadedLevelName { get; internal set; } = "";

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

        public static bool isPlaying { get { return true; } }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The checkout's src/Assets (found by walking up to the folder holding Game.sln).</summary>
        public static string dataPath
        {
            get
            {
                if (_dataPath != null) return _dataPath;
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
                return _dataPath = Path.Combine(dir == null ? Directory.GetCurrentDirectory() : dir.FullName, "src", "Assets");
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static string persistentDataPath
        {
            get
            {
                uint hash = 2166136261;
                foreach (char c in dataPath) hash = (hash ^ c) * 16777619;
                string path = Path.Combine(Path.GetTempPath(), "StandIn-" + hash.ToString("x8"));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Destroys what is not kept with DontDestroyOnLoad, then builds the named scene (at the end of a running frame).</summary>
        public static void LoadLevel(string name) { StandIn.Engine.RequestLoad(name); }
    }
}
