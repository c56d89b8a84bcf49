/*
 * Drives the pause, options and tutorial screens inside a level by clicking their buttons. It
 * checks that pause freezes the stone, that options change the sound and are saved at once, and
 * that each tutorial shows once and is remembered after a restart.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	[Fact]
	public void PauseStopsTheGameUntilResumedAndRestartStartsOver()
	{
		MainGame game = Play.Boot();
		Play.SkipPan();
		Play.Shoot();
		Play.Click("pause_button");
		Host.Run(10);
		Assert.Equal("PauseScreen", Host.Screen());
		Vector3 stopped = game.CurrentRock.transform.position;
		Host.Run(50);
		Assert.Equal(stopped, game.CurrentRock.transform.position);

		Play.Click("pause_resume_button");
		Host.Run(40);
		Assert.Equal("none", Host.Screen());
		Assert.True(game.CurrentRock.transform.position.x > stopped.x + 0.5f, "the stone moves again");

		Play.Click("pause_button");
		Play.Click("pause_restart_button");
		// Restart gives back three shots and puts the stone at its start, x = -8.
		Play.Until(() => game.ShotsRemaining == 3);
		Assert.Equal(-8, game.CurrentRock.transform.position.x);
	}

	[Fact]
	public void OptionsToggleMusicAndSoundAndSaveThem()
	{
		Play.Boot();
		Play.SkipPan();
		Assert.NotNull(GameObject.Find("GameBackgroundMusic"));
		Play.Click("pause_button");
		Play.Click("pause_options_button");
		Play.Click("pauseoptions_music_button");
		Play.Click("pauseoptions_sound_button");
		Host.Run(1);
		// Music off removes the background music object; sound off mutes the Scripts audio source
		// and leaves its button toggled.
		Assert.Null(GameObject.Find("GameBackgroundMusic"));
		Assert.True(GameObject.Find("Scripts").GetComponent<AudioSource>().mute);
		Assert.Equal(ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED, GameObject.Find("pauseoptions_sound_button").GetComponent<ButtonScript>().ButtonStatus);
		// Both choices are already in the settings file without an explicit save.
		string saved = File.ReadAllText(Application.persistentDataPath + "/Settings.xml");
		Assert.Contains("music=\"False\"", saved);
		Assert.Contains("sfx=\"False\"", saved);

		Play.Click("pauseoptions_sound_button");
		Play.Click("pauseoptions_music_button");
		Assert.NotNull(GameObject.Find("GameBackgroundMusic"));
		Assert.False(GameObject.Find("Scripts").GetComponent<AudioSource>().mute);
		Play.Click("pauseoptions_menu_button");
		Play.Click("pause_quit_button");
		Host.Run(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The music object is back and carries on into the main menu.
		Assert.NotNull(GameObject.Find("GameBackgroundMusic"));
	}

	[Fact]
	public void EachTutorialShowsOnceAndIsSaved()
	{
		MainGame game = Play.Boot(true);
		Play.SkipPan();
		// Tutorials 1 and 2 pause play with a time scale of 0, which goes back to 1 once both are
		// closed.
		Play.Until(() => Host.Screen() == "Tutorial1" && Time.timeScale == 0);
		Play.Click("tutorial_resume_button");
		Play.Until(() => Host.Screen() == "Tutorial2" && Time.timeScale == 0);
		Play.Click("tutorial_resume_button");
		Play.Until(() => Host.Screen() == "none");
		Assert.Equal(1, Time.timeScale);
		Play.Shoot();
		Play.Until(() => Host.Screen() == "Tutorial5");
		Play.Click("tutorial_resume_button");
		Host.Touch("gold(Clone)");
		Play.Until(() => Host.Screen() == "Tutorial3");
		// Each tutorial is saved as seen once it has shown, even while Tutorial3 is still open.
		Assert.Contains("tutorial1=\"True\" tutorial2=\"True\" tutorial3=\"True\"", File.ReadAllText(Application.persistentDataPath + "/Settings.xml"));

		Play.Click("tutorial_resume_button");
		Play.Click("pause_button");
		Play.Click("pause_restart_button");
		// After the restart no tutorial shows again; 400 frames leave room for the pan.
		Play.Until(() => game.GameStatus == GameStatus.JALDEZA_GAMESTATUS_AIMING, 400);
		Play.Shoot();
		Host.Touch("gold(Clone)");
		Host.Run(30);
		Assert.Equal("none", Host.Screen());
	}
}
