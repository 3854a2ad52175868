// Stand-in for the Android vibration helper: no device here; each request is recorded (milliseconds).
using System.Collections.Generic;

public static class Vibration
{
	public static List<long> calls = new List<long>();

	public static void Vibrate(long milliseconds)
	{
		calls.Add(milliseconds);
	}
}
