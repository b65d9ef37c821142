// Stand-in for the Unity engine (UnityEngine.SystemInfo): only the members the game's scripts call.
// The device id is made once and kept in a file in the game data folder (GAME_DATA_DIR, default a
// folder "GameData" beside the program), so one data folder is one device.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static readonly object s_Lock = new object();

        public static string deviceUniqueIdentifier
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(AppContext.BaseDirectory, "GameData");
                }
                string path = Path.Combine(dir, "deviceUniqueIdentifier.txt");
                lock (s_Lock)
                {
                    string id = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                    if (id.Length == 0)
                    {
                        id = Guid.NewGuid().ToString("N");
                        Directory.CreateDirectory(dir);
                        File.WriteAllText(path, id);
                    }
                    return id;
                }
            }
        }

        // In megabytes, as the engine gives it.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }
}
