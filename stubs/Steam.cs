// Stand-in for Steam's achievement service (SteamUserStats) and the SteamManager script that
// starts it. Achievements are kept in memory: what is set, and what is stored, can be read back.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> set = new HashSet<string>();
        public static readonly HashSet<string> Stored = new HashSet<string>();

        public static bool SetAchievement(string name)
        {
            set.Add(name);
            return true;
        }

        public static bool StoreStats()
        {
            Stored.UnionWith(set);
            return true;
        }

        internal static void Clear()
        {
            set.Clear();
            Stored.Clear();
        }
    }
}

public class SteamManager : UnityEngine.MonoBehaviour
{
    public static bool Initialized { get; private set; }

    void Awake() => Initialized = true;
}
