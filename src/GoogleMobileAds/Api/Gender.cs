/*
 * Three gender values, with Unknown first so it is the default.
 */
using System.Runtime.CompilerServices;
namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}
}
