// Stand-in for the Firebase Analytics Unity SDK: logs the event and does nothing else.
using System;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            Console.WriteLine("[Firebase] " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
