/*
 * Contract to initialize ads with an app id and set app audio.
 */
using GoogleMobileAds.Api;
namespace GoogleMobileAds.Common
{
	public interface IMobileAdsClient
	{
		void Initialize(string appId);

		void SetApplicationVolume(float volume);

		void SetApplicationMuted(bool muted);
	}
}
