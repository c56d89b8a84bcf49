/*
 * Wraps the AdMob plugin's interstitial calls in a singleton. Initialize clears the shown flag and
 * starts the plugin, RequestInterstitial asks for an ad, IsInterstitialReady reports whether one
 * has loaded, and DisplayInterstitial shows it. The two plugin events are only written to
 * Debug.Log.
 */
using UnityEngine;

class AdManager : Singleton<AdManager>
{
	private bool isInitialAdShown;

	public bool IsInitialAdShown
	{
		get { return isInitialAdShown; }
		set { isInitialAdShown = value; }
	}

	public void Initialize()
	{
		isInitialAdShown = false;
		AdMob.init("YOUR_ADMOB_PUBLISHER_ID", "YOUR_ADMOB_PUBLISHER_ID");
	}

	void OnEnable()
	{
		// Listen to all the events so we can log them
		AdMob.interstitialReceivedAdEvent += InterstitialReceivedAdEvent;
		AdMob.interstitialFailedToReceiveAdEvent += InterstitialFailedToReceiveAdEvent;
	}

	/// <summary>
	/// Detaching the same two handlers that OnEnable attached stops a disabled manager from still
	/// receiving plugin events.
	/// </summary>
	void OnDisable()
	{
		// Remove all the event handlers
		AdMob.interstitialReceivedAdEvent -= InterstitialReceivedAdEvent;
		AdMob.interstitialFailedToReceiveAdEvent -= InterstitialFailedToReceiveAdEvent;
	}

	public void RequestInterstitial()
	{
		AdMob.requestInterstital("YOUR_INTERSTITIAL_AD_UNIT_ID_1", "YOUR_INTERSTITIAL_AD_UNIT_ID_2");
	}

	public bool IsInterstitialReady()
	{
		return AdMob.isInterstitalReady();
	}

	public void DisplayInterstitial()
	{
		AdMob.displayInterstital();
	}

	#region Interstitial Delegates

	void InterstitialReceivedAdEvent()
	{
		Debug.Log("interstitialReceivedAdEvent");
	}
	
	void InterstitialFailedToReceiveAdEvent( string error )
	{
		Debug.Log("interstitialFailedToReceiveAdEvent: " + error);
	}

	#endregion
}
