// Stand-in for VoxelBusters game services (Game Center / Play Games): a local user who is signed in; scores and leaderboard requests are recorded.
using System;
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
    public enum eLeaderboardTimeScope { TODAY }

    public class LocalUser
    {
        /// <summary>Stable player id; the game sends it to its server as "uid".</summary>
        public string Identifier { get; set; } = "local-player-0001";
        public string Name { get; set; } = "Local Player";
        public bool IsAuthenticated { get; set; } = true;
        public int AuthenticateCount { get; private set; }

        /// <summary>
        /// Sign-in always succeeds here, and the user starts signed in; the real game services can
        /// refuse or cancel it.
        /// </summary>
        public void Authenticate(Action<bool, string> onCompletion)
        {
            AuthenticateCount++;
            IsAuthenticated = true;
            if (onCompletion != null) onCompletion(true, null);
        }

        public override string ToString() => "LocalUser [Identifier=" + Identifier + ", Name=" + Name + ", IsAuthenticated=" + IsAuthenticated + "]";
    }

    public class GameServices
    {
        public bool Available { get; set; } = true;
        public LocalUser LocalUser { get; } = new LocalUser();
        /// <summary>Every reported score: (leaderboard global id, score).</summary>
        public List<KeyValuePair<string, long>> ReportedScores { get; } = new List<KeyValuePair<string, long>>();
        /// <summary>Leaderboard global ids whose UI the game asked to show.</summary>
        public List<string> ShownLeaderboards { get; } = new List<string>();

        public bool IsAvailable() => Available;

        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion)
        {
            bool ok = LocalUser.IsAuthenticated;
            if (ok) ReportedScores.Add(new KeyValuePair<string, long>(globalID, score));
            Console.WriteLine("[GameServices] report score " + globalID + " = " + score + (ok ? "" : " refused: not signed in"));
            if (onCompletion != null) onCompletion(ok, ok ? null : "The local user is not signed in.");
        }

        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
        {
            ShownLeaderboards.Add(globalID);
            Console.WriteLine("[GameServices] show leaderboard " + globalID + " (" + timeScope + ")");
            if (onCompletion != null) onCompletion(null);
        }
    }
}

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        public static string GetPrintableString(this string value) => value ?? "NULL";
    }
}
