/*
 * Plays the first two levels by touching named scene objects, and checks what each contact does to
 * the score, effects, game status and screens. On level 1 one shot meets the coin, stone, hole,
 * flag and moving wall in turn. On level 2 a bomb flashes, explodes, shakes the camera and leads
 * to its own screen with a restart.
 */
using UnityEngine;
using Xunit;

public class IceTests
{
	[Fact]
	public void CoinsStonesTheHoleTheFlagAndWallsOnLevelOne()
	{
		MainGame game = Play.Boot();
		Assert.Equal("flag_level1", GameObject.Find("Flag").renderer.material.name);
		Transform wall = GameObject.Find("box(Clone)").transform;
		Play.SkipPan();
		Play.Shoot();
		Host.Run(10);

		Assert.True(Host.Touch("gold(Clone)"));
		Assert.Equal(GameSettings.ROCK_HIT_GOLD_SCORE, game.Score);
		Assert.Equal(1, game.GoldCollected);
		GameObject popup = GameObject.Find("popup_text(Clone)");
		Assert.Equal("1000", popup.GetComponent<TextMesh>().text);
		Host.Run(1);
		Assert.Null(GameObject.Find("gold(Clone)"));
		Host.Run(30);
		Assert.True(popup.transform.position.y > 1.5f, "the popup floats up");
		Host.Run(30);
		// Compared with == rather than Assert.Null, because a destroyed engine object equals null
		// only through the engine's overloaded operator while the reference itself stays set.
		Assert.True(popup == null, "the popup is destroyed once it has floated");

		Host.Touch("rock(Clone)");
		// Touching the stone takes the score to 1500, and touching the hole together with it adds
		// 2000 more while the shot stays in play.
		Assert.Equal(1500u, game.Score);
		Assert.Equal(20, GameObject.Find("SparkParticleEffect").particleSystem.particleCount);
		Host.Touch("Hole", "rock(Clone)");
		Assert.Equal(3500u, game.Score);
		Assert.Equal(GameStatus.JALDEZA_GAMESTATUS_SHOOT, game.GameStatus);

		Host.Touch("NearFlag");
		Host.Run(60);
		Assert.Equal(8, GameObject.Find("Flag").transform.position.y, 2);

		// The wall starts at x = 4 and moves 2 units each way at one unit a second.
		Play.Until(() => wall.position.x < 2.05f, 200);
		Play.Until(() => wall.position.x > 3.95f, 200);
	}

	[Fact]
	public void ABombFlashesNearExplodesOnContactAndEndsTheRound()
	{
		MainGame game = Play.Boot();
		LevelManager.CurrentLevel = 1;
		Application.LoadLevel("Game");
		Host.Run(2);
		Assert.Equal("flag_level2", GameObject.Find("Flag").renderer.material.name);
		Play.SkipPan();
		// LoadLevel built a new scene, so the game taken at boot is stale and is fetched again.
		game = Host.Game;
		Play.Shoot();
		Host.Touch("bomb(Clone)");
		Host.Run(15);
		Assert.Equal("bomb_flash", GameObject.Find("bomb(Clone)").renderer.material.name);
		Host.Run(13);
		// The first touch only makes the bomb flash: it is flashing 15 frames later and back on
		// its own material 13 frames after that.
		Assert.Equal("bomb", GameObject.Find("bomb(Clone)").renderer.material.name);

		// The camera turned after it started: the shake settles back on that turn.
		Camera.main.transform.localRotation = Quaternion.Euler(20, 0, 0);
		Quaternion rest = Camera.main.transform.localRotation;
		Host.Touch("bomb(Clone)");
		Host.Run(2);
		Assert.Null(GameObject.Find("bomb(Clone)"));
		Assert.NotNull(GameObject.Find("effect(Clone)"));
		Assert.NotEqual(rest.w, Camera.main.transform.localRotation.w);
		Assert.Equal(GameStatus.JALDEZA_GAMESTATUS_BOMBHITDELAY, game.GameStatus);
		Host.Run(100);
		Assert.Equal(rest.x, Camera.main.transform.localRotation.x, 4);
		Assert.Equal(rest.w, Camera.main.transform.localRotation.w, 4);
		Assert.Equal("none", Host.Screen());
		Host.Run(30);
		Assert.Equal("HitBombScreen", Host.Screen());

		Play.Click("hitbomb_restart_button");
		Play.Until(() => game.GameStatus == GameStatus.JALDEZA_GAMESTATUS_CAMERAPANNING);
		Host.Run(1);
		Assert.NotNull(GameObject.Find("bomb(Clone)"));
		Assert.Equal(3, game.ShotsRemaining);
	}
}
