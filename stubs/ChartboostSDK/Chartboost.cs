// Stand-in for the Chartboost ad SDK: it shows no ad. Each interstitial request is recorded (Engine.Ads) and the
// host prints it, so the free version's ad calls can be seen.
namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		public static void showInterstitial(CBLocation location)
		{
			UnityEngine.Engine.RecordAd(location.ToString());
		}
	}
}
