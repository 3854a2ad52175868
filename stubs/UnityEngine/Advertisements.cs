// Stand-in for the Unity engine's ad service (UnityEngine.Advertisements): no ads are fetched or
// shown. Initialize makes it ready; Show reports every ad as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId) { isInitialized = true; }

		public static bool IsReady() { return isInitialized; }
		public static bool IsReady(string placementId) { return isInitialized; }

		public static void Show() { }

		// Finished when ready, Failed before Initialize.
		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
		}

		internal static void reset() { isInitialized = false; }
	}
}
