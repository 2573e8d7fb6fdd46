// Stand-ins for the outside services: the ad service (ChartboostSDK) and the sign-in and
// achievements service (Social, GooglePlayGames). Sign-in always succeeds; nothing is sent anywhere.
using System;

namespace UnityEngine {
	public class LocalUser {
		public bool authenticated;
		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			callback(true);
		}
	}

	public static class Social {
		public static LocalUser localUser = new LocalUser();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Console.WriteLine("achievement: " + achievementID + " " + progress);
			callback(true);
		}
	}
}

namespace GooglePlayGames {
	public class PlayGamesPlatform {
		public static bool DebugLogEnabled;
		public static void Activate() { }
	}
}

namespace ChartboostSDK {
	public class CBLocation {
		public static CBLocation Default = new CBLocation();
		public override string ToString() => "Default";
	}

	public static class Chartboost {
		public static bool cached;
		public static void cacheInterstitial(CBLocation location) => cached = true;
		public static void showInterstitial(CBLocation location) => Console.WriteLine("ad: interstitial " + location);
	}
}
