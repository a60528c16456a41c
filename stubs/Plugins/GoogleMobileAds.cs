// Stand-in for the Google Mobile Ads SDK's AdPosition: where a banner sits on the screen.
namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	}
}
