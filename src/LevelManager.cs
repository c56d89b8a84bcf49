/*
 * Keeps per-level progress for 30 levels per stage, saved in Levels.xml under the persistent data
 * path as three Stage elements of Level elements. Load reads the current stage's highscore, lock
 * and star values. It also captures the layout of the children of the scene objects named Level001
 * to Level030 into LevelInfo entries, then hides those objects. The static currentLevel index
 * moves through the list, entries are updated in memory, and Save writes all 30 back into the
 * current stage. GetLevelInfos reads the same stage from disk without touching the scene.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used to store pertinent level infomation
/// </summary>
struct LevelInfo
{
	int level;
	GameObjectInfo[] gameObjects;
	int highscore;
	bool isLocked;
	int stars;

	internal int Stars
	{
		get { return stars; }
		set { stars = value; }
	}
	
	internal GameObjectInfo[] GameObjects
	{
		get { return gameObjects; }
		set { gameObjects = value; }
	}

	internal int Level
	{
		get { return level; }
		set { level = value; }
	}

	internal int Highscore
	{
		get { return highscore; }
		set { highscore = value; }
	}

	internal bool IsLocked
	{
		get { return isLocked; }
		set { isLocked = value; }
	}
}

struct GameObjectInfo
{
	GameObjectType gameObjectType;
	Vector3 position;
	Quaternion rotation;
	Vector3 scale;
	
	bool isMoving;
	MoveDirection moveDirection;
	float distance;
	float speed;

	internal bool IsMoving
	{
		get { return isMoving; }
		set { isMoving = value; }
	}
	
	internal MoveDirection MoveDirection
	{
		get { return moveDirection; }
		set { moveDirection = value; }
	}
	
	internal float Distance
	{
		get { return distance; }
		set { distance = value; }
	}
	
	internal float Speed
	{
		get { return speed; }
		set { speed = value; }
	}

	internal Vector3 Scale
	{
		get { return scale; }
		set { scale = value; }
	}

	internal GameObjectType GameObjectType
	{
		get { return gameObjectType; }
		set { gameObjectType = value; }
	}

	internal Vector3 Position
	{
		get { return position; }
		set { position = value; }
	}

	internal Quaternion Rotation
	{
		get { return rotation; }
		set { rotation = value; }
	}
}

/// <summary>
/// Will handle save and load of level info, such as highscore and locked status
/// </summary>
class LevelManager : MonoBehaviour
{
	private List<LevelInfo> levelInfo = new List<LevelInfo>();
	/// <summary>
	/// Static, so the stage and the level index are shared by every LevelManager instance and by
	/// the static GetLevelInfos.
	/// </summary>
	private static StageType currentStage;
	/// <summary>
	/// Zero-based index into levelInfo; entry n holds level n+1.
	/// </summary>
	private static int currentLevel;

	private void Start()
	{
	}
	
	internal void Load()
	{
		// Ensures a readable file exists first, so the catch below only prints.
		CheckIfSaveFileExists();

		// Load the existing save data
		XmlDocument loadedData = new XmlDocument();

		try
		{
			loadedData.Load(Application.persistentDataPath + "/Levels.xml");
		}
		catch (Exception)
		{
			print ("Uh oh");
		}
		XmlNodeList stages = loadedData.SelectNodes("//GFZ/Stage");
		// Levels are matched to XML nodes by their position within the stage, never by their level
		// attribute.
		XmlNodeList levels = stages[(int)currentStage].SelectNodes("Level");
		
		// i runs from 1 to 30 and reads node i-1. A level with no scene object still gets its
		// saved values and an empty object list, so levelInfo gains exactly 30 entries per call.
		// Entries are appended, so index n is level n+1 only after a single call on a fresh list.
		for (int i = 1; i <= 30; i++)
		{
			// D3 pads to three digits: level 7 looks for "Level007".
			GameObject level = GameObject.Find("Level" + i.ToString("D3"));
			if (level != null)
			{
				List<GameObjectInfo> gameObjectInfos = new List<GameObjectInfo>();
				foreach (Transform child in level.transform)
				{
					// World position and rotation are captured, but the scale is local.
					Vector3 position = child.position;
					Quaternion rotation = child.rotation;
					Vector3 scale = child.localScale;

					// Only children tagged Rock, Gold, Obstacle, Box or BoxTri are recorded, and
					// other tags are skipped. Obstacle becomes the bomb type, and only Box reads
					// motion values from its WallScript.
					if (child.gameObject.tag.Equals("Rock"))
					{
						gameObjectInfos.Add(new GameObjectInfo
						{
							GameObjectType = GameObjectType.GAMEOBJECTTYPE_ROCK,
							Position = position,
							Rotation = rotation,
							Scale = scale,
						});
					}
					else if (child.gameObject.tag.Equals("Gold"))
					{
						gameObjectInfos.Add(new GameObjectInfo
						{
							GameObjectType = GameObjectType.GAMEOBJECTTYPE_GOLD,
							Position = position,
							Rotation = rotation,
							Scale = scale,
						});
					}
					else if (child.gameObject.tag.Equals("Obstacle"))
					{
						gameObjectInfos.Add(new GameObjectInfo
						{
							GameObjectType = GameObjectType.GAMEOBJECTTYPE_BOMB,
							Position = position,
							Rotation = rotation,
							Scale = scale,
						});
					}
					else if (child.gameObject.tag.Equals("Box"))
					{
						gameObjectInfos.Add(new GameObjectInfo
						{
							GameObjectType = GameObjectType.GAMEOBJECTTYPE_BOX,
							Position = position,
							Rotation = rotation,
							Scale = scale,
							IsMoving = child.GetComponent<WallScript>().isMoving,
							MoveDirection = child.GetComponent<WallScript>().moveDirection,
							Distance = child.GetComponent<WallScript>().distance,
							Speed = child.GetComponent<WallScript>().speed,
						});
					}
					else if (child.gameObject.tag.Equals("BoxTri"))
					{
						gameObjectInfos.Add(new GameObjectInfo
						{
							GameObjectType = GameObjectType.GAMEOBJECTTYPE_BOXTRI,
							Position = position,
							Rotation = rotation,
							Scale = scale,

						});
					}
				}

				levelInfo.Add(new LevelInfo
				{
					Level = i,
					GameObjects = gameObjectInfos.ToArray(),
					Highscore = Int32.Parse(levels[i-1].Attributes["highscore"].Value),
					IsLocked = bool.Parse(levels[i-1].Attributes["isLocked"].Value),
					Stars = Int32.Parse(levels[i-1].Attributes["stars"].Value),
				});

				// Once its layout is copied into LevelInfo, the scene object is deactivated; the
				// branch for a missing object has nothing to hide.
				level.SetActive(false);
			}
			else
			{
				levelInfo.Add(new LevelInfo
				{
					Level = i,
					GameObjects = new GameObjectInfo[0],
					Highscore = Int32.Parse(levels[i-1].Attributes["highscore"].Value),
					IsLocked = bool.Parse(levels[i - 1].Attributes["isLocked"].Value),
					Stars = Int32.Parse(levels[i - 1].Attributes["stars"].Value),
				});
			}
		}
	}

	/// <summary>
	/// When the file is missing, creates Levels.xml with 3 stages of 30 levels, where only the
	/// first level of each stage starts unlocked. A file that cannot be read is made anew. On an
	/// error the file is deleted and creation is tried once more; a second error is passed on.
	/// </summary>
	private static void CheckIfSaveFileExists(bool isRetry = false)
	{
		try
		{
			if (!File.Exists(Application.persistentDataPath + "/Levels.xml"))
			{
				// Create save file
				XmlDocument saveData = new XmlDocument();

				XmlNode saveNode = saveData.CreateNode(XmlNodeType.Element, "GFZ", null);
				saveData.AppendChild(saveNode);

				// Create all 90 levels across all three stages
				for (int i = 0; i < 3; i++)
				{
					XmlNode stageNode = saveData.CreateNode(XmlNodeType.Element, "Stage", null);
					for (int j = 0; j < 30; j++)
					{
						XmlNode levelNode = saveData.CreateNode(XmlNodeType.Element, "Level", null);

						XmlAttribute levelAttribute = saveData.CreateAttribute("level");
						// Written zero-based here (0 to 29), while Save writes 1 to 30; no reader
						// in this class parses this attribute.
						levelAttribute.Value = j.ToString();
						levelNode.Attributes.Append(levelAttribute);

						XmlAttribute highscoreAttribute = saveData.CreateAttribute("highscore");
						highscoreAttribute.Value = "0";
						levelNode.Attributes.Append(highscoreAttribute);

						XmlAttribute isLockedAttribute = saveData.CreateAttribute("isLocked");
						isLockedAttribute.Value = (j != 0).ToString();
						levelNode.Attributes.Append(isLockedAttribute);

						XmlAttribute starsAttribute = saveData.CreateAttribute("stars");
						starsAttribute.Value = "0";
						levelNode.Attributes.Append(starsAttribute);

						stageNode.AppendChild(levelNode);
					}
					saveNode.AppendChild(stageNode);
				}

				saveData.Save(Application.persistentDataPath + "/Levels.xml");
			}
			else
			{
				// The document is loaded and discarded only so that a corrupt file throws into the
				// catch below.
				new XmlDocument().Load(Application.persistentDataPath + "/Levels.xml");
			}
		}
		catch (Exception)
		{
			if (isRetry)
			{
				throw;
			}
			print ("An error occured. Need to reload level file");
			File.Delete(Application.persistentDataPath + "/Levels.xml");

			CheckIfSaveFileExists(true);
		}
	}

	internal static LevelInfo[] GetLevelInfos()
	{
		CheckIfSaveFileExists();
		// Always returns 30 entries, with Level set to 1 to 30 and empty object lists. The current
		// stage must hold at least 30 Level nodes, because a missing index returns null and the
		// attribute access then throws.
		LevelInfo[] levelInfos = new LevelInfo[30];

		// Load the existing save data
		XmlDocument loadedData = new XmlDocument();
		loadedData.Load(Application.persistentDataPath + "/Levels.xml");
		XmlNodeList stages = loadedData.SelectNodes("//GFZ/Stage");
		XmlNodeList levels = stages[(int)currentStage].SelectNodes("Level");
		
		for (int i = 0; i < 30; i++)
		{
			levelInfos[i] = new LevelInfo
			{
				Level = i+1,
				GameObjects = new GameObjectInfo[0],
				Highscore = Int32.Parse(levels[i].Attributes["highscore"].Value),
				IsLocked = bool.Parse(levels[i].Attributes["isLocked"].Value),
				Stars = Int32.Parse(levels[i].Attributes["stars"].Value),
			};
		}

		return levelInfos;
	}

	internal static StageType CurrentStage
	{
		get { return currentStage; }
		set { currentStage = value; }
	}

	internal static int CurrentLevel
	{
		get { return currentLevel; }
		set { currentLevel = value; }
	}

	internal int GetNumberOfLevels()
	{
		return levelInfo.Count;
	}
	
	internal LevelInfo CurrentLevelInfo
	{
		get
		{
			// Only an index at or beyond the end is wrapped. For example, with 30 entries a
			// currentLevel of 30 is reset to 0 and stays 0 for later calls.
			if (currentLevel >= levelInfo.Count)
			{
				currentLevel = 0;
			}
			return levelInfo[currentLevel];
		}
	}

	internal List<LevelInfo> LevelInfo
	{
		get { return levelInfo; }
	}
	
	internal bool IsFinished()
	{
		// True on the last entry: with 30 entries, currentLevel 29 gives 29 + 1 >= 30.
		if (currentLevel+1 >= levelInfo.Count)
		{
			return true;
		}
		return false;
	}

	internal void NextLevel()
	{
		// Pre-increments and then wraps: 29 becomes 30, which is set back to 0 when there are 30
		// entries.
		if (++currentLevel >= levelInfo.Count)
		{
			currentLevel = 0;
		}
	}

	internal void PreviousLevel()
	{
		// Wraps the other way: 0 becomes -1 and is set to Count - 1, for example 29.
		if (--currentLevel < 0)
		{
			currentLevel = levelInfo.Count-1;
		}
	}
	
	internal void SetHighScore(UInt32 highScore)
	{
		// LevelInfo is a struct and the List indexer returns a copy, so a changed entry has to be
		// rebuilt and assigned back; SetStars and SetIsLocked do the same. The score replaces the
		// stored one with no comparison, and the change stays in memory until Save.
		levelInfo[currentLevel] = new LevelInfo()
		{
			Level = levelInfo[currentLevel].Level,
			GameObjects = levelInfo[currentLevel].GameObjects,
			Highscore = (int)highScore,
			IsLocked = levelInfo[currentLevel].IsLocked,
			Stars = levelInfo[currentLevel].Stars,
		};
	}

	internal void SetStars(int stars)
	{
		levelInfo[currentLevel] = new LevelInfo()
		{
			Level = levelInfo[currentLevel].Level,
			GameObjects = levelInfo[currentLevel].GameObjects,
			Highscore = levelInfo[currentLevel].Highscore,
			IsLocked = levelInfo[currentLevel].IsLocked,
			Stars = stars,
		};
	}

	/// <summary>
	/// level is a zero-based list index, not a level number.
	/// </summary>
	internal void SetIsLocked(bool isLocked, int level)
	{
		levelInfo[level] = new LevelInfo()
		{
			Level = levelInfo[level].Level,
			GameObjects = levelInfo[level].GameObjects,
			Highscore = levelInfo[level].Highscore,
			IsLocked = isLocked,
			Stars = levelInfo[level].Stars,
		};
	}

	internal void UnlockNext()
	{
		// On the last entry there is no next level, so nothing is unlocked.
		if (currentLevel+1 < levelInfo.Count)
		{
			SetIsLocked(false, currentLevel + 1);
		}
	}

	internal void Save()
	{
		XmlDocument saveData = new XmlDocument();
		// The existing file is reloaded so that the other two stages are kept as they are.
		saveData.Load(Application.persistentDataPath + "/Levels.xml");

		XmlNodeList stages = saveData.SelectNodes("//GFZ/Stage");
		XmlNode stage = stages[(int)currentStage];
		// RemoveAll clears the stage's children and attributes, so the 30 new Level nodes replace
		// the old ones rather than follow them. levelInfo must hold at least 30 entries, which one
		// Load provides.
		stage.RemoveAll();
		for (int i = 0; i < 30; i++)
		{
			XmlElement levelNode = (XmlElement)saveData.CreateNode(XmlNodeType.Element, "Level", null);
			levelNode.SetAttribute("level", (i+1).ToString());
			levelNode.SetAttribute("highscore", (levelInfo[i].Highscore).ToString());
			levelNode.SetAttribute("isLocked", levelInfo[i].IsLocked.ToString());
			levelNode.SetAttribute("stars", levelInfo[i].Stars.ToString());
			stage.AppendChild(levelNode);
		}

		saveData.Save(Application.persistentDataPath + "/Levels.xml");
	}
}
