/*
 * Contract for a loader that takes a request, then raises a loaded or failed event.
 */
using GoogleMobileAds.Api;
using System;
namespace GoogleMobileAds.Common
{
	public interface IAdLoaderClient
	{
		event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		void LoadAd(AdRequest request);
	}
}
