// Stand-in for Steamworks.NET (no Steam client here): the API starts at once, achievements and
// stats are kept in memory so the game's calls can be read back, the user id is fixed and the
// game language is "english". Every stat name counts as defined, starting at 0.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() => true;

        public static void Shutdown() { }
    }

    public static class SteamUserStats
    {
        internal static readonly HashSet<string> achievements = new HashSet<string>();
        internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        static SteamUserStats()
        {
            UnityEngine.Engine.ResetHook += () => { achievements.Clear(); stats.Clear(); };
        }

        public static bool RequestCurrentStats() => true;

        public static bool StoreStats() => true;

        public static bool SetAchievement(string pchName)
        {
            achievements.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            stats[pchName] = nData;
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            stats.TryGetValue(pchName, out pData);
            return true;
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public override string ToString() => m_SteamID.ToString();
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => new CSteamID { m_SteamID = 76561197960265729UL };
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage() => "english";
    }
}
