/*
 * Shows a full-screen interstitial ad while a loading screen is up, then loads the "Splash" scene.
 * Start sends a ping to a fixed host, but only on a local-area connection. Update checks that ping
 * each frame, sets isInternetAvailable and adds to a shared timer. The first frame that sees a
 * working connection sends one ad request, and the loaded callback shows the ad. Closing the ad, a
 * failed load, or the timer limits all lead to MoveOn.
 */
using System;



using UnityEngine;
using UnityEngine.SceneManagement;

using GoogleMobileAds.Api;
using UnityEngine.UI;

public class AdmobBanner : MonoBehaviour
{
	[Serializable]
	public struct Platforms
	{
		public string android;
		public string ios;
	}
	
	private const bool allowCarrierDataNetwork = false;
	private const string pingAddress = "google.com";
	/// <summary>
	/// Seconds a ping may stay unfinished before CheckInternetUpdate counts the connection as
	/// missing.
	/// </summary>
	private const float waitingTime = 2.0f;
	
	private Ping ping;
	private float pingStartTime;
	private bool isInternetAvailable;
	
	public Platforms adUnitId;

	private static InterstitialAd ad;
	private Image calrorixDefault;

	private string myAdUnitId{
		get
		{
			return adUnitId.android;
		}
	}



	public float maxWaitTime = 8f;
	/// <summary>
	/// Fraction of maxWaitTime allowed without a connection; with 8 and 0.5 the scene moves on
	/// after 4 seconds.
	/// </summary>
	public float noInternetWaitPercentage = 0.5f;

	float timer;
	bool bannerCalled;

	public void Start() { 
		CheckInternetStart ();
	}
	
	public void Update()
	{
		CheckInternetUpdate ();

		timer += Time.deltaTime;

		if (timer >= maxWaitTime) {
			MoveOn ();
		}

		if (!isInternetAvailable && timer >= (maxWaitTime * noInternetWaitPercentage)) {
			MoveOn ();
		}
		if (isInternetAvailable && !bannerCalled) {
			CreateAndLoadBanner ();
		}
	}
	public void CheckInternetStart(){
		bool allowInternetCheck;
		// Carrier-data and unreachable states never start a ping, so isInternetAvailable stays
		// false for the whole wait.
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			allowInternetCheck = true;
			break;
			
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			allowInternetCheck = false;
			break;
			
		default:
			allowInternetCheck = false;
			break;
		}
		
		
		if (!allowInternetCheck)
		{
			Debug.Log("No Internet :(");
			isInternetAvailable = false;
			return;
		}
		ping = new Ping(pingAddress);
		pingStartTime = Time.time;

	}
	public void CheckInternetUpdate(){
		if (ping != null)
		{
			// Setting ping to null ends polling once there is a result or the timeout passes; ping
			// stays set only while it is still within waitingTime.
			var stopCheck = true;
			
			if (ping.isDone)
			{
				if (ping.time >= 0)
				{
					Debug.Log("Internet is available! ;)");
					isInternetAvailable = true;
				}
				else
				{
					Debug.Log("No Internet :(");
					isInternetAvailable = false;
				}
			}
			else if (Time.time - pingStartTime<waitingTime)
			{
				stopCheck = false;
			}
			else
			{
				Debug.Log("No Internet :(");
				isInternetAvailable = false;
			}
			
			if (stopCheck)
				ping = null;
		}
	}

	private void CreateAndLoadBanner ()
	{
		// This flag is set before the load so that Update, which runs every frame, sends only one
		// request.
		bannerCalled  = true;
		ad = new InterstitialAd(myAdUnitId);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder()
			.TagForChildDirectedTreatment(true)
			.Build();
		ad.OnAdOpening += onAdOpened;
		ad.OnAdClosed += onAdClosed;
		ad.OnAdFailedToLoad += onAdFailedToLoad;
		ad.OnAdLeavingApplication += onAdLeftApplication;
		ad.OnAdLoaded += onAdLoaded;
		ad.LoadAd(request); 
	}

	private float skipTime = 10f;
	public void MoveOn () {
		if (ad != null) {
			ad.Destroy ();
		}
		SceneManager.LoadScene ("Splash");
	}
// Implement callbacks to handle onAdOpened, onAdClosed, onAdFailedToLoad,
// and onAdLeftApplication events.
	public void onAdFailedToLoad(object sender, EventArgs args) {
		// Waits skipTime (10 seconds) before leaving, unless Update's timer calls MoveOn sooner.
		this.Invoke ("MoveOn", skipTime);

	}
	public void onAdOpened(object sender, EventArgs args) {
		
	}
	public void onAdLeftApplication(object sender, EventArgs args) {
		
	}
	public void onAdClosed(object sender, EventArgs args) {
		MoveOn ();
	}
	public void onAdLoaded(object sender, EventArgs args) {

		ad.Show ();

	}
}
