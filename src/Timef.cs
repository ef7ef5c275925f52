using System;
using System.Diagnostics;

// the server's clock: the last server timestamp (unix seconds) moved on by the time elapsed since it arrived; the device clock until then
public static class Timef
{
	static readonly DateTime EPOCH = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	static long m_timestamp;
	static Stopwatch m_elapsed;

	public static long timestamp {
		// Seconds since the epoch of the server-based clock.
		get { return (long)(time.ToUniversalTime () - EPOCH).TotalSeconds; }
		set {
			m_timestamp = value;
			// The stopwatch restarts so the elapsed time is counted from this server stamp.
			m_elapsed = Stopwatch.StartNew ();
		}
	}

	public static DateTime time {
		get {
			if (m_elapsed == null)
				return DateTime.Now;
			return EPOCH.AddSeconds (m_timestamp).Add (m_elapsed.Elapsed).ToLocalTime ();
		}
	}
}
