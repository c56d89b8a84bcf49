using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example host's game scene as a player would.</summary>
static class Play
{
	internal static string NewDataPath()
	{
		string path = Path.Combine(Path.GetTempPath(), "curling-golf-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>A fresh start on level 1; the tutorials already seen unless asked for.</summary>
	internal static MainGame Boot(bool tutorials = false)
	{
		Host.Boot(NewDataPath());
		Host.Run(1);
		if (!tutorials)
		{
			SettingsManager settings = Singleton<SettingsManager>.Instance;
			settings.IsTutorial1Finished = settings.IsTutorial3Finished = settings.IsTutorial4Finished = true;
			settings.IsTutorial5Finished = settings.IsTutorial6Finished = true;
		}
		return Host.Game;
	}

	/// <summary>What the game logs from now on.</summary>
	internal static System.Collections.Generic.List<string> Log()
	{
		System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
		UnityEngine.Debug.Logger = lines.Add;
		return lines;
	}

	internal static void Until(Func<bool> condition, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames && !condition(); i++) Host.Run(1);
		Assert.True(condition(), "not reached in " + maxFrames + " frames");
	}

	/// <summary>Skips the camera pan with a tap and waits to aim.</summary>
	internal static void SkipPan()
	{
		Host.Run(2);
		Host.Mouse(400, 200, true);
		Host.Mouse(400, 200, false);
		Until(() => Host.Game.GameStatus == GameStatus.JALDEZA_GAMESTATUS_AIMING);
	}

	/// <summary>Drags down from the middle of the screen to y and lets go.</summary>
	internal static void Shoot(float y = 175)
	{
		Host.Mouse(400, 200, true);
		Host.Mouse(400, y, true);
		Host.Mouse(400, y, false);
	}

	/// <summary>
	/// Waits until a screen shows and its buttons are enabled, clicks one, and gives the screen that
	/// it opens time to start its zoom, as a player's next tap would.
	/// </summary>
	internal static void Click(string button)
	{
		bool clicked = false;
		Until(() => clicked || (clicked = Host.Click(button)), 200);
		Host.Run(10);
	}
}
