// Stand-in for the Facebook Unity SDK's FB: logs and does nothing else.
using System;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init()
        {
            Console.WriteLine("[Facebook] Init");
        }
    }
}
