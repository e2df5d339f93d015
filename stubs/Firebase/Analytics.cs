// Stand-in for Firebase Analytics: each screen and event prints one line.
using UnityEngine;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void SetCurrentScreen(string screenName, string screenClass)
		{
			Debug.Log("Analytics: screen " + screenName);
		}

		public static void LogEvent(string name)
		{
			Debug.Log("Analytics: event " + name);
		}
	}
}
