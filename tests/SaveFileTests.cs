/*
 * Exercises the level, item and settings files in a fresh data folder: their first-run contents,
 * saving and reading back after an engine reset, rebuilding when a file cannot be parsed, and the
 * level index wrapping at both ends.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class SaveFileTests
{
	/// <summary>
	/// Resets the engine and points the data path at a new empty folder, so no test sees another's
	/// files; returns that folder.
	/// </summary>
	static string FreshData()
	{
		Engine.Reset();
		return Application.persistentDataPath = Play.NewDataPath();
	}

	[Fact]
	public void LevelProgressIsMadeOnAFirstRunSavedAndReadBack()
	{
		string data = FreshData();
		LevelInfo[] first = LevelManager.GetLevelInfos();
		XmlDocument file = new XmlDocument();
		file.Load(data + "/Levels.xml");
		foreach (XmlNode stage in file.SelectNodes("//GFZ/Stage"))
		{
			Assert.Equal(30, stage.SelectNodes("Level").Count);
			// Each stage is made with 30 levels, of which only the first is unlocked.
			Assert.Single(stage.SelectNodes("Level[@isLocked='False']"));
			Assert.Equal("False", stage.SelectNodes("Level")[0].Attributes["isLocked"].Value);
		}
		Assert.Equal(1, first[0].Level);

		// The current level is set before Load, so the high score, stars and unlock below apply to
		// index 4, and UnlockNext opens index 5 only.
		LevelManager.CurrentLevel = 4;
		LevelManager levels = new GameObject("Scripts").AddComponent<LevelManager>();
		levels.Load();
		levels.SetHighScore(7500);
		levels.SetStars(3);
		levels.UnlockNext();
		levels.Save();
		LevelInfo[] saved = LevelManager.GetLevelInfos();
		Assert.Equal(7500, saved[4].Highscore);
		Assert.Equal(3, saved[4].Stars);
		Assert.False(saved[5].IsLocked);
		Assert.True(saved[6].IsLocked);

		levels.PreviousLevel();
		Assert.Equal(3, LevelManager.CurrentLevel);
		LevelManager.CurrentLevel = 0;
		levels.PreviousLevel();
		// Going back from index 0 wraps to 29, the last level, which counts as finished; going on
		// from there wraps to 0.
		Assert.Equal(29, LevelManager.CurrentLevel);
		Assert.True(levels.IsFinished());
		levels.NextLevel();
		Assert.Equal(0, LevelManager.CurrentLevel);
	}

	[Fact]
	public void ABrokenLevelFileIsMadeAnewAndAFolderThatTakesNoFileFails()
	{
		string data = FreshData();
		// A truncated file cannot be parsed, so Load makes a fresh set of 30 levels with only the
		// first open.
		File.WriteAllText(data + "/Levels.xml", "<GFZ><Stage><Level level=\"0\" highscore=");
		LevelManager.CurrentLevel = 0;
		LevelManager levels = new GameObject("Scripts").AddComponent<LevelManager>();
		levels.Load();
		Assert.Equal(30, levels.GetNumberOfLevels());
		Assert.False(levels.CurrentLevelInfo.IsLocked);
		Assert.True(LevelManager.GetLevelInfos()[1].IsLocked);

		Application.persistentDataPath = "/proc/sys";
		// A path under /proc/sys takes no new files, so reading the levels fails with an
		// IOException or a subtype of it.
		Assert.ThrowsAny<IOException>(() => LevelManager.GetLevelInfos());
	}

	[Fact]
	public void ItemsStartWithTheFirstStoneAndBroomAndABuyTakesGoldOnce()
	{
		FreshData();
		ItemManager items = Singleton<ItemManager>.Instance;
		Assert.Equal(0, items.Gold);
		Assert.True(items.GetRockInfo(RockDesign.ROCKCOLOUR_NORMAL).IsUnlocked);
		Assert.False(items.GetRockInfo(RockDesign.ROCKCOLOUR_TRON).IsUnlocked);
		Assert.True(items.GetBroomItemInfo(BroomType.BROOMTYPE_X1).IsUnlocked);
		Assert.False(items.GetBroomItemInfo(BroomType.BROOMTYPE_X2).IsUnlocked);
		Assert.Equal(RockWeight.ROCKWEIGHT_LIGHT, items.GetRockInfo(RockDesign.ROCKCOLOUR_TRON).RockWeight);
		Assert.Equal(RockWeight.ROCKWEIGHT_HEAVY, items.GetRockInfo(RockDesign.ROCKCOLOUR_METAL).RockWeight);
		Assert.Equal(RockWeight.ROCKWEIGHT_MEDIUM, items.GetRockInfo(RockDesign.ROCKCOLOUR_OFFROAD).RockWeight);

		// 5000 gold buys the TRON stone and the X2 broom and leaves 0; buying an item already
		// owned returns false and costs nothing.
		items.AddGold(5000);
		Assert.True(items.BuyRockColour(RockDesign.ROCKCOLOUR_TRON));
		Assert.False(items.BuyRockColour(RockDesign.ROCKCOLOUR_TRON));
		Assert.True(items.BuyBrush(BroomType.BROOMTYPE_X2));
		Assert.False(items.BuyBrush(BroomType.BROOMTYPE_X1));
		Assert.Equal(0, items.Gold);

		// After the reset, the bought items and the empty purse come back from the file.
		Engine.Reset();
		items = Singleton<ItemManager>.Instance;
		Assert.Equal(0, items.Gold);
		Assert.True(items.GetRockInfo(RockDesign.ROCKCOLOUR_TRON).IsUnlocked);
		Assert.True(items.GetBroomItemInfo(BroomType.BROOMTYPE_X2).IsUnlocked);

		bool restored = false;
		items.SyncPurchases(productId => restored = true);
		items.RestorePurchases();
		Assert.False(restored);
	}

	[Fact]
	public void TheChosenStoneAndBroomAreInPlay()
	{
		Play.Boot();
		Singleton<ItemManager>.Instance.CurrentRockDesign = RockDesign.ROCKCOLOUR_METAL;
		Singleton<ItemManager>.Instance.CurrentBroomType = BroomType.BROOMTYPE_X6;
		Application.LoadLevel("Game");
		Host.Run(2);
		GameObject stone = Host.Game.CurrentRock;
		Assert.Equal("rock_metal(Clone)", stone.name);
		Assert.Equal(RockWeight.ROCKWEIGHT_HEAVY, stone.GetComponent<RockScript>().Weight);
		// The chosen metal design gets its own prefab, its weight and the materials for both parts
		// of the stone.
		Assert.Equal("rock_greyish_blue", stone.transform.FindChild("RockBottom").renderer.material.name);
		Assert.Equal("rock_top_red", stone.transform.FindChild("RockTop").renderer.material.name);
		Assert.Equal("x6", GameObject.Find("broom_type").GetComponent<TextMesh>().text);
		Singleton<ItemManager>.Instance.CurrentBroomType = BroomType.BROOMTYPE_X4;
		GameObject.Find("Scripts").GetComponent<GameGUI>().SetBroomType();
		Assert.Equal("x4", GameObject.Find("broom_type").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void ABrokenItemFileIsRebuilt()
	{
		string data = FreshData();
		// An amount that is not a number makes the item file unreadable; defaults are used, and
		// the next AddGold writes a full file again.
		File.WriteAllText(data + "/User.xml", "<GFZ><Gold amount=\"lots\"/></GFZ>");
		ItemManager items = Singleton<ItemManager>.Instance;
		Assert.Equal(0, items.Gold);
		Assert.True(items.GetRockInfo(RockDesign.ROCKCOLOUR_NORMAL).IsUnlocked);
		items.AddGold(10);
		Assert.Contains("amount=\"10\"", File.ReadAllText(data + "/User.xml"));
	}

	[Fact]
	public void SettingsAreSavedAndReadBack()
	{
		string data = FreshData();
		SettingsManager settings = Singleton<SettingsManager>.Instance;
		Assert.True(settings.IsMusicOn);
		Assert.True(settings.IsSFXOn);
		Assert.False(settings.IsTutorial1Finished);
		settings.IsMusicOn = false;
		settings.IsTutorial3Finished = true;
		settings.IsTutorial6Finished = true;
		settings.Save();

		Engine.Reset();
		settings = Singleton<SettingsManager>.Instance;
		Assert.False(settings.IsMusicOn);
		Assert.True(settings.IsSFXOn);
		Assert.True(settings.IsTutorial3Finished);
		Assert.True(settings.IsTutorial6Finished);
		Assert.False(settings.IsTutorial2Finished);

		File.WriteAllText(data + "/Settings.xml", "<GFZ><Settings music=\"maybe\"/></GFZ>");
		Engine.Reset();
		// A music value that does not parse makes the whole settings file be rebuilt, so the saved
		// tutorial flag is lost too.
		Assert.True(Singleton<SettingsManager>.Instance.IsMusicOn);
		Assert.False(Singleton<SettingsManager>.Instance.IsTutorial3Finished);
	}
}
