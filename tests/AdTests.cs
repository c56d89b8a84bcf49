/*
 * Checks that finishing a level uses up the loaded interstitial, whether the player restarts or
 * moves on, and that another one is ready before play resumes.
 */
using Xunit;

public class AdTests
{
	[Fact]
	public void AnInterstitialIsRequestedPerLevelAndShownAtNextOrRestart()
	{
		Play.Boot();
		Assert.True(AdMob.isInterstitalReady());
		Play.SkipPan();
		Play.Shoot();
		Host.Touch("Hole");
		Play.Click("levelcomplete_restart_button");
		Assert.False(AdMob.isInterstitalReady());
		Play.Until(AdMob.isInterstitalReady);
		Assert.Equal(0, LevelManager.CurrentLevel);

		Play.SkipPan();
		Play.Shoot();
		Host.Touch("Hole");
		Play.Click("levelcomplete_next_button");
		Assert.False(AdMob.isInterstitalReady());
		Play.Until(AdMob.isInterstitalReady);
		Assert.Equal(1, LevelManager.CurrentLevel);
	}
}
