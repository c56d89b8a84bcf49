/*
 * Plays the single-player round through each of its endings: three missed shots, a stone lost to a
 * wall, a hole in one with its saved results, and the last level leading to the end screen.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void ThreeShotsThatDoNotHoleEndOnTheLoseScreen()
	{
		MainGame game = Play.Boot();
		Play.SkipPan();
		for (int shot = 3; shot > 0; shot--)
		{
			Assert.Equal(shot, game.ShotsRemaining);
			Play.Shoot();
			Assert.Equal(GameStatus.JALDEZA_GAMESTATUS_SHOOT, game.GameStatus);
			// The last shot ends in LEVELEND instead of AIMING, so the wait accepts either state.
			Play.Until(() => game.GameStatus == GameStatus.JALDEZA_GAMESTATUS_AIMING || game.GameStatus == GameStatus.JALDEZA_GAMESTATUS_LEVELEND);
		}
		Assert.Equal(GameStatus.JALDEZA_GAMESTATUS_LEVELEND, game.GameStatus);
		Assert.Equal("LoseScreen", Host.Screen());
		// The stone starts at x = -8, so x above 5 means it travelled more than 13 units.
		Assert.True(game.CurrentRock.transform.position.x > 5, "the stone moved down the ice");
	}

	[Fact]
	public void AStoneLostToAWallFailsTheLevel()
	{
		MainGame game = Play.Boot();
		Play.SkipPan();
		Play.Shoot();
		Host.Run(10);
		// The wall contact is raised by calling the stone's handler directly.
		game.CurrentRock.GetComponent<RockScript>().CollidedWithWall();
		Play.Until(() => game.GameStatus != GameStatus.JALDEZA_GAMESTATUS_SHOOT);
		Assert.Equal(GameStatus.JALDEZA_GAMESTATUS_LEVELEND, game.GameStatus);
		Host.Run(40);
		Assert.Equal("LoseScreen", Host.Screen());
	}

	[Fact]
	public void AHoleInOneScoresSavesAndOpensTheNextLevel()
	{
		MainGame game = Play.Boot();
		Play.SkipPan();
		Play.Shoot();
		Host.Run(50);
		Assert.True(Host.Touch("Hole"));
		Host.Run(1);
		Assert.Equal(GameSettings.HOLEINONE_SCORE, game.Score);
		Assert.Equal("LevelCompleteScreen", Host.Screen());
		LevelInfo[] saved = LevelManager.GetLevelInfos();
		Assert.Equal(10000, saved[0].Highscore);
		// A hole in one saves 10000 as the high score with 4 stars and unlocks the second level.
		Assert.Equal(4, saved[0].Stars);
		Assert.False(saved[1].IsLocked);

		Play.Click("levelcomplete_next_button");
		Play.Until(() => game.GameStatus == GameStatus.JALDEZA_GAMESTATUS_CAMERAPANNING);
		Assert.Equal(1, LevelManager.CurrentLevel);
		// The second level holds one obstacle, and the pan begins with no screen left open.
		Assert.Single(GameObject.FindGameObjectsWithTag("Obstacle"));
		Assert.Equal("none", Host.Screen());
	}

	[Fact]
	public void AfterTheLastLevelTheEndScreenShows()
	{
		Play.Boot();
		LevelManager.CurrentLevel = 29;
		Application.LoadLevel("Game");
		Host.Run(1);
		Play.SkipPan();
		Play.Shoot();
		Host.Touch("Hole");
		Play.Click("levelcomplete_next_button");
		Play.Until(() => Host.Screen() == "EndGameScreen");
		Play.Click("endgame_resume_button");
		Host.Run(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
