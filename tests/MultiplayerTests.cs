/*
 * Runs tournament matches from the dashboard through to the main menu, setting the opponent's
 * state with Host.Opponent and reading sent messages from the captured game log. Tests cover the
 * level picked from the random seed, when a match counts as finished, that each way a round ends
 * sends the finish message exactly once, and that an opponent leaving or a quit reports 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	/// <summary>
	/// Boots, opens the dashboard and runs one frame, so the tournament level is loaded before the
	/// caller checks it.
	/// </summary>
	static MultiplayerManager StartTournament()
	{
		Play.Boot();
		MultiplayerManager multiplayer = Singleton<MultiplayerManager>.Instance;
		multiplayer.LaunchDashboard();
		Host.Run(1);
		return multiplayer;
	}

	[Fact]
	public void ATournamentPlaysThroughToTheMainMenu()
	{
		List<string> log = Play.Log();
		MultiplayerManager multiplayer = StartTournament();
		Assert.InRange(LevelManager.CurrentLevel, 12, 29);
		Assert.True(multiplayer.IsInMultiplayerGame);
		Assert.Equal("60", GameObject.Find("TimeText").GetComponent<TextMesh>().text);
		Assert.True(GameObject.Find("TimeText").renderer.enabled);
		Play.SkipPan();
		Play.Click("pause_button");
		Host.Run(40);
		Assert.False(Host.Click("pause_restart_button"));
		Play.Click("pause_resume_button");
		Host.Run(40);
		Play.Shoot();
		Host.Run(50);
		// The 60-second clock has run down a few seconds; the range allows for the frames the pan,
		// the pause screen and the shot took.
		Assert.InRange(int.Parse(GameObject.Find("TimeText").GetComponent<TextMesh>().text), 55, 58);
		Host.Opponent("playing");
		Host.Touch("Hole");
		Host.Run(30);
		Assert.Equal("WaitingForPlayer", Host.Screen());
		// Holing out sends the finish message, but the match waits until the opponent is done as
		// well.
		Assert.Contains("Nextpeer: sent 01-00", log);
		Assert.False(multiplayer.IsTournamentFinished());

		Host.Opponent("finished");
		Host.Run(1);
		Assert.Contains("Nextpeer: tournament over, score 10000", log);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(Nextpeer.IsCurrentlyInTournament());
	}

	[Fact]
	public void TheTournamentLevelIsThirteenToThirtyFromTheSeed()
	{
		Play.Boot();
		List<uint> levels = new List<uint>();
		Singleton<MultiplayerManager>.Instance.TournamentStartCallback += levels.Add;
		foreach (uint seed in new uint[] { 40, 17, 18 })
			Nextpeer.WillTournamentStartWithDetails(new NPTournamentStartDataContainer { TournamentRandomSeed = seed });
		// The expected levels fit the seed mod 18 plus 12: 40 gives 4 + 12 = 16, 17 gives 29, and
		// 18 wraps to 12, the zero-based indices of levels 13 to 30.
		Assert.Equal(new uint[] { 16, 29, 12 }, levels);
	}

	[Fact]
	public void TheTournamentIsFinishedOnlyWhenBothHaveFinishedOrTheOpponentIsABot()
	{
		MultiplayerManager multiplayer = StartTournament();
		Host.Opponent("finished");
		// An opponent who finished alone is not enough; Restart then clears the round before the
		// player's own finish is recorded, and against a bot that own finish is all it takes.
		Assert.False(multiplayer.IsTournamentFinished());
		multiplayer.Restart();
		Host.Opponent("playing");
		multiplayer.LevelFinished(0);
		Assert.False(multiplayer.IsTournamentFinished());
		Host.Opponent("finished");
		Assert.True(multiplayer.IsTournamentFinished());

		multiplayer.Restart();
		Host.Opponent("bot");
		Assert.False(multiplayer.IsTournamentFinished());
		multiplayer.LevelFinished(0);
		Assert.True(multiplayer.IsTournamentFinished());
	}

	[Fact]
	public void WhenTheTimeRunsOutTheMatchFinishesOnce()
	{
		List<string> log = Play.Log();
		MultiplayerManager multiplayer = StartTournament();
		Host.Opponent("playing");
		Host.Run(3005);
		Assert.Equal("0", GameObject.Find("TimeText").GetComponent<TextMesh>().text);
		Assert.Equal(GameStatus.JALDEZA_GAMESTATUS_LEVELEND, Host.Game.GameStatus);
		Assert.Equal("WaitingForPlayer", Host.Screen());
		// The clock stays at 0 on later frames, yet the finish is sent only once.
		Assert.Single(log.FindAll(line => line == "Nextpeer: sent 01-00"));
		Host.Opponent("finished");
		Host.Run(1);
		Assert.Contains("Nextpeer: tournament over, score 0", log);
	}

	[Fact]
	public void ABombOrTheLastShotFinishesTheMatchOnceAndPaysTheGold()
	{
		List<string> log = Play.Log();
		MultiplayerManager multiplayer = StartTournament();
		Host.Opponent("playing");
		LevelManager.CurrentLevel = 1;
		Application.LoadLevel("Game");
		Host.Run(2);
		Play.SkipPan();
		Play.Shoot();
		Host.Touch("bomb(Clone)");
		// The first touch flashes the bomb and the second sets it off; 130 frames cover the shake
		// delay and the opening of the screen.
		Host.Touch("bomb(Clone)");
		Host.Run(130);
		Assert.Equal("WaitingForPlayer", Host.Screen());
		Assert.Single(log.FindAll(line => line == "Nextpeer: sent 01-00"));

		multiplayer.Restart();
		LevelManager.CurrentLevel = 0;
		Application.LoadLevel("Game");
		Host.Run(2);
		Play.SkipPan();
		MainGame game = Host.Game;
		Play.Shoot();
		Host.Touch("gold(Clone)");
		Play.Until(() => game.ShotsRemaining == 2 && game.GameStatus == GameStatus.JALDEZA_GAMESTATUS_AIMING);
		Play.Shoot();
		Play.Until(() => game.ShotsRemaining == 1 && game.GameStatus == GameStatus.JALDEZA_GAMESTATUS_AIMING);
		Play.Shoot();
		Play.Until(() => game.GameStatus == GameStatus.JALDEZA_GAMESTATUS_LEVELEND);
		Host.Run(40);
		Assert.Equal("WaitingForPlayer", Host.Screen());
		// One finish message per round, so two in all after the bomb round and the three-shot
		// round.
		Assert.Equal(2, log.FindAll(line => line == "Nextpeer: sent 01-00").Count);
		Assert.Equal(10, Singleton<ItemManager>.Instance.Gold);
	}

	[Fact]
	public void AnOpponentWhoLeftBringsTheRageQuitScreenAndQuittingReportsZero()
	{
		List<string> log = Play.Log();
		MultiplayerManager multiplayer = StartTournament();
		Host.Opponent("left");
		Host.Run(40);
		Assert.True(multiplayer.OtherPlayerLeft);
		Assert.Equal("PlayerRageQuit", Host.Screen());
		Assert.Equal(GameStatus.JALDEZA_GAMESTATUS_LEVELEND, Host.Game.GameStatus);
		Play.Click("PlayerRageQuit");
		Assert.Contains("Nextpeer: tournament over, score 0", log);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		multiplayer.LaunchDashboard();
		Host.Run(1);
		Play.Click("pause_button");
		Play.Click("pause_quit_button");
		// Quitting from the pause screen ends the tournament with 0 as well, adding the second
		// such line.
		Assert.Equal(2, log.FindAll(line => line == "Nextpeer: tournament over, score 0").Count);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
