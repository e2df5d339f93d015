// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): there is no ad network here. Loading an ad
// marks it loaded, showing one prints a line naming it, an interstitial closes at once after it
// shows, and a destroyed ad shows no more.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class Ad
	{
		readonly string kind, adUnitId;
		protected bool loaded, destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		protected Ad(string kind, string adUnitId)
		{
			this.kind = kind;
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (destroyed) {
				return;
			}
			Debug.Log("Ads: " + kind + " " + adUnitId + " shown");
			if (this is InterstitialAd) {
				loaded = false;
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			destroyed = true;
			Debug.Log("Ads: " + kind + " " + adUnitId + " destroyed");
		}
	}

	public class BannerView : Ad
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base("banner", adUnitId) { }
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) : base("interstitial", adUnitId) { }

		public bool IsLoaded() { return loaded; }
	}
}
