// Stand-in for the AdMob ad plug-in (an ad service, not rebuilt): an interstitial that is requested
// is ready at once, raises interstitialReceivedAdEvent, and is used up when it is shown; showing it
// is a log line.
using System;
using UnityEngine;

public static class AdMob
{
	public static Action interstitialReceivedAdEvent;
	public static Action<string> interstitialFailedToReceiveAdEvent;
	static bool interstitialReady;

	public static void init(string iosPublisherId, string androidPublisherId) { }

	public static void requestInterstital(string iosAdUnitId, string androidAdUnitId)
	{
		interstitialReady = true;
		if (interstitialReceivedAdEvent != null) interstitialReceivedAdEvent();
	}

	public static bool isInterstitalReady() { return interstitialReady; }

	public static void displayInterstital()
	{
		if (!interstitialReady) return;
		interstitialReady = false;
		Debug.Log("AdMob: interstitial shown");
	}
}
