// Stand-in for the Chartboost SDK (ChartboostSDK): caching makes an ad ready at a location; showing
// it uses it up and raises its closing event at once. No ad network is reached.
using System;
using System.Collections.Generic;

namespace ChartboostSDK {

public class CBLocation {
	public static readonly CBLocation Default = new CBLocation("Default");
	readonly string name;

	CBLocation(string name) { this.name = name; }

	public override string ToString() { return name; }
}

public static class Chartboost {
	static HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
	static HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();

	public static event Action<CBLocation> didDismissInterstitial;
	public static event Action<CBLocation> didCloseRewardedVideo;

	public static void cacheInterstitial(CBLocation location) { interstitials.Add(location); }
	public static void cacheRewardedVideo(CBLocation location) { rewardedVideos.Add(location); }
	public static bool hasInterstitial(CBLocation location) { return interstitials.Contains(location); }
	public static bool hasRewardedVideo(CBLocation location) { return rewardedVideos.Contains(location); }

	public static void showInterstitial(CBLocation location) {
		if (interstitials.Remove(location) && didDismissInterstitial != null) didDismissInterstitial(location);
	}

	public static void showRewardedVideo(CBLocation location) {
		if (rewardedVideos.Remove(location) && didCloseRewardedVideo != null) didCloseRewardedVideo(location);
	}
}

}
