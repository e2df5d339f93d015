/*
 * Shows a bottom banner and preloads interstitial ads through the Google Mobile Ads API when the
 * shared game data has ads enabled, and tears them down when ads are removed. The object persists
 * across scene loads, and Start calls StartAdmob. RemoveAd clears the enable flag and destroys
 * whichever banner or interstitial exists. A closed interstitial triggers a new request so the
 * next one is preloaded, and ShowInterstitial requests one whenever none is ready.
 */
using UnityEngine;
using System;

using GoogleMobileAds.Api;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
	/// <summary>
	/// The first ShowInterstitial call only sets this flag and returns, so the first show request
	/// after startup is skipped and later ones try to show.
	/// </summary>
	bool showInters = false;

	private BannerView bannerView;
	private InterstitialAd interstitial;
	
	public static string OutputMessage
	{
		set
		{
			outputMessage = value;
		}
	}
	private static string outputMessage = string.Empty;

	void Awake() {
		DontDestroyOnLoad(this);
	}

	void Start() {	
		StartAdmob ();
	}

	public void StartAdmob(){
		GameData gameData = GameData.getSharedGamedata ();
		if (gameData.isAdmobEnable) {
			RequestBanner ();
			RequestInterstitial ();
			bannerView.Show();

		}
	}

	public void RemoveAd() {
		GameData gameData = GameData.getSharedGamedata ();
		// Clearing the shared flag makes later StartAdmob calls create nothing.
		gameData.isAdmobEnable = false;

		if (bannerView != null) {
			bannerView.Destroy ();
		}

		if (interstitial != null) {
			interstitial.Destroy();
		}
	}

	/// <summary>
	/// The current flag decides the branch, so this call either removes ads or requests them.
	/// </summary>
	void UpdateWithNewGameData() {
		if (GameData.getSharedGamedata().isAdmobEnable == false) {
			RemoveAd();
		} else {
			StartAdmob();
		}
	}
	
	void OnGUI()
	{
	}
	
	private void RequestBanner()
	{
		string adUnitId_banner = "YOUR_BANNER_AD_UNIT_ID";
		// SmartBanner sizes the ad to the screen width, and the banner is anchored to the bottom
		// edge.
		bannerView = new BannerView(adUnitId_banner, AdSize.SmartBanner, AdPosition.Bottom);
		
		// Register for ad events.
		bannerView.OnAdLoaded += this.HandleAdLoaded;
		bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		bannerView.OnAdClosed += this.HandleAdClosed;

		// Load a banner ad.
		bannerView.LoadAd(createAdRequest());
	}
	
	private void RequestInterstitial()
	{
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		// The previous ad object is destroyed before the field is replaced, because each load uses
		// a fresh InterstitialAd.
		if (interstitial != null) {
			interstitial.Destroy();
		}

			// Create an interstitial.
		interstitial = new InterstitialAd(adUnitId);
			
			// Register for ad events.
		interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
		interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
		interstitial.OnAdClosed += this.HandleInterstitialClosed;
			
			// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());
	}
	
	private AdRequest createAdRequest()
	{
		// The request is built with no targeting or test-device options.
		return new AdRequest.Builder().Build();
	}
	
	public void ShowInterstitial()
	{
		if (!showInters) {
			showInters = true;
			return;
		}

		// When no ad is loaded this call shows nothing and starts a new load, so a later call can
		// show it.
		if (interstitial != null && interstitial.IsLoaded()) {
			interstitial.Show();
		} else {
			RequestInterstitial();
			print("Interstitial is not ready yet.");
		}
	}
	
	void OnDestroy()
	{
	}
	
	#region Banner callback handlers

	public void HandleAdLoaded(object sender, EventArgs args)
	{
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
	}
	
	void HandleAdClosing(object sender, EventArgs args)
	{
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
	}
	
	#endregion
	
	#region Interstitial callback handlers
	
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLoaded event received.");
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print(
			"HandleInterstitialFailedToLoad event received with message: "
			+ args.Message);
	}
	
	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialOpened event received");
	}
	
	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosing event received");
	}
	
	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosed event received");
		// Requesting again on close keeps an ad preloaded for the next ShowInterstitial.
		RequestInterstitial ();
	}
	
	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLeftApplication event received");
	}
	
	#endregion
}
