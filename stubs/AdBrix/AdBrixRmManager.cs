// Stand-in for the AdBrix Remaster analytics SDK's manager: logs and does nothing else.
using System;

public static class AdBrixRmManager
{
    public static void login()
    {
        Console.WriteLine("[AdBrix] login");
    }
}
