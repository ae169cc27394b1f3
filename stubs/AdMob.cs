// Stand-in for the AdMob Android plugin: no ads are shown here, each call is only reported.
using UnityEngine;

/// <summary>
/// Ignores bannerId; unlike the plugin, shows no banner.
/// </summary>
public enum AdMobAndroidAd
{
	smartBanner
}

public enum AdMobAdPlacement
{
	BottomCenter
}

public static class AdMobAndroid
{
	public static void createBanner(string bannerId, AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		Application.Report("AdMob createBanner " + type + " " + placement);
	}

	public static void hideBanner(bool shouldHide)
	{
		Application.Report("AdMob hideBanner " + shouldHide);
	}

	public static void requestInterstital(string interstitialId)
	{
		Application.Report("AdMob requestInterstital");
	}

	public static void displayInterstital()
	{
		Application.Report("AdMob displayInterstital");
	}
}
