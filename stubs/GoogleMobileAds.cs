// Stand-in for the Google Mobile Ads plug-in: there is no ad network. A blank interstitial loads
// on the next frame, shows when asked, and closes on the frame after, firing the plug-in's events.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public bool childDirected;

		public class Builder
		{
			readonly AdRequest request = new AdRequest();
			public Builder TagForChildDirectedTreatment(bool tag) { request.childDirected = tag; return this; }
			public AdRequest Build() { return request; }
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdFailedToLoad, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		readonly string adUnitId;
		bool loaded, destroyed;
		AdRunner runner;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		/// <summary>The frames of a blank ad are run by a hidden object of its own.</summary>
		class AdRunner : MonoBehaviour { }

		AdRunner Runner()
		{
			if (runner == null)
			{
				GameObject go = new GameObject("[Blank ad " + adUnitId + "]");
				runner = go.AddComponent<AdRunner>();
			}
			return runner;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("Ad " + adUnitId + ": loading a blank interstitial");
			Runner().StartCoroutine(Next(() => { loaded = true; Fire(OnAdLoaded); }));
		}

		public void Show()
		{
			if (!loaded || destroyed) return;
			Debug.Log("Ad " + adUnitId + ": showing the blank interstitial");
			Fire(OnAdOpening);
			Runner().StartCoroutine(Next(() => { Debug.Log("Ad " + adUnitId + ": closed"); Fire(OnAdClosed); }));
		}

		public void Destroy()
		{
			destroyed = true;
			if (runner != null) UnityEngine.Object.Destroy(runner.gameObject);
		}

		IEnumerator Next(Action then)
		{
			yield return null;
			if (!destroyed) then();
		}

		void Fire(EventHandler<EventArgs> handler) { if (handler != null && !destroyed) handler(this, EventArgs.Empty); }
	}
}
