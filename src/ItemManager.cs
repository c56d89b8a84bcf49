/*
 * Keeps the player's gold and which brooms and rock designs are unlocked, mirrored in User.xml
 * under the persistent data path. Awake sets the default selections, writes a default file if none
 * exists, and then LoadFile reads gold and each item's type, unlock state and cost into two
 * arrays. Purchases and AddGold change those arrays or the gold count and call Save, which
 * rewrites only the gold amount and the isUnlocked flags in the existing file. Lookups by type use
 * fixed array positions, so the order of elements in the file matters.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;

struct BroomInfo
{
	BroomType broomType;
	bool isUnlocked;
	int cost;

	internal int Cost
	{
		get { return cost; }
		set { cost = value; }
	}

	internal BroomType BroomType
	{
		get { return broomType; }
		set { broomType = value; }
	}

	internal bool IsUnlocked
	{
		get { return isUnlocked; }
		set { isUnlocked = value; }
	}
}

struct RockInfo
{
	RockWeight rockWeight;
	RockDesign rockDesign;
	bool isUnlocked;
	int cost;

	internal int Cost
	{
		get { return cost; }
		set { cost = value; }
	}

	internal bool IsUnlocked
	{
		get { return isUnlocked; }
		set { isUnlocked = value; }
	}

	internal RockDesign RockDesign
	{
		get { return rockDesign; }
		set { rockDesign = value; }
	}

	internal RockWeight RockWeight
	{
		get { return rockWeight; }
		set { rockWeight = value; }
	}
}

internal class ItemManager : Singleton<ItemManager>
{
	private int gold;
	/// <summary>
	/// Filled by LoadFile in document order; GetBroomItemInfo expects X1, X2, X4 and X6 at indexes
	/// 0 to 3.
	/// </summary>
	private BroomInfo[] broomItemInfos;
	/// <summary>
	/// Filled the same way; GetRockInfo expects NORMAL, TRON, OFFROAD and METAL at indexes 0 to 3.
	/// </summary>
	private RockInfo[] rockInfos;
	private BroomType currentBroomType;
	private RockDesign currentRockDesign;

	internal BroomType CurrentBroomType
	{
		get { return currentBroomType; }
		set { currentBroomType = value; }
	}

	internal RockDesign CurrentRockDesign
	{
		get { return currentRockDesign; }
		set { currentRockDesign = value; }
	}

	/// <summary>
	/// This is read-only here; gold changes only through AddGold and the two Buy methods, and each
	/// of them saves.
	/// </summary>
	internal int Gold
	{
		get { return gold; }
	}

	void Awake()
	{
		currentBroomType = BroomType.BROOMTYPE_X1;
		currentRockDesign = RockDesign.ROCKCOLOUR_NORMAL;

		// Creating the file first lets LoadFile read a complete document on a first run instead of
		// falling into its catch.
		CheckIfItemFileExists();
		LoadFile();
	}

	private void CheckIfItemFileExists()
	{
		if (!File.Exists(Application.persistentDataPath + "/User.xml"))
		{
			// LoadFile replaces these arrays straight afterwards, and that is where Cost and
			// RockWeight get filled; the entries built below leave both at zero.
			broomItemInfos = new BroomInfo[Enum.GetNames(typeof(BroomType)).Length];
			rockInfos = new RockInfo[Enum.GetNames(typeof(RockDesign)).Length];

			XmlDocument saveData = new XmlDocument();
			XmlNode saveNode = saveData.CreateNode(XmlNodeType.Element, "GFZ", null);
			saveData.AppendChild(saveNode);

			// Gold
			XmlNode goldNode = saveData.CreateNode(XmlNodeType.Element, "Gold", null);
			XmlAttribute goldAttribute = saveData.CreateAttribute("amount");
			goldAttribute.Value = "0";
			goldNode.Attributes.Append(goldAttribute);
			saveNode.AppendChild(goldNode);

			// Brooms
			XmlNode broomsNode = saveData.CreateNode(XmlNodeType.Element, "Brooms", null);
			
			int index = 0;
			// One Broom element is written per enum value, in Enum.GetValues order. The type
			// attribute stores the integer value, not the name, and only BROOMTYPE_X1 starts
			// unlocked and free.
			foreach(BroomType broomType in Enum.GetValues(typeof(BroomType)))
			{
				string cost = "0";
				switch (broomType)
				{
					case BroomType.BROOMTYPE_X1:
						cost = "0";
						break;
					case BroomType.BROOMTYPE_X2:
						cost = "2000";
						break;
					case BroomType.BROOMTYPE_X4:
						cost = "4500";
						break;
					case BroomType.BROOMTYPE_X6:
						cost = "8000";
						break;
					default:
						cost = "0";
						break;
				}

				broomItemInfos[index] = new BroomInfo
				{
					BroomType = broomType,
					IsUnlocked = broomType == BroomType.BROOMTYPE_X1,
				};

				XmlNode broomNode = saveData.CreateNode(XmlNodeType.Element, "Broom", null);
				XmlAttribute typeAttribute = saveData.CreateAttribute("type");
				typeAttribute.Value = ((int)broomType).ToString();
				broomNode.Attributes.Append(typeAttribute);
				XmlAttribute isUnlockedAttribute = saveData.CreateAttribute("isUnlocked");
				// bool.ToString gives "True" or "False", which bool.Parse in LoadFile reads back.
				isUnlockedAttribute.Value = (broomType == BroomType.BROOMTYPE_X1).ToString();
				broomNode.Attributes.Append(isUnlockedAttribute);
				XmlAttribute costAttribute = saveData.CreateAttribute("cost");
				costAttribute.Value = cost;
				broomNode.Attributes.Append(costAttribute);
				
				broomsNode.AppendChild(broomNode);

				index++;
			}

			saveNode.AppendChild(broomsNode);

			// Rock Colours
			XmlNode coloursNode = saveData.CreateNode(XmlNodeType.Element, "Colours", null);

			index = 0;
			foreach (RockDesign rockColour in Enum.GetValues(typeof(RockDesign)))
			{
				string cost = "0";
				string weight = "0";
				// NORMAL and OFFROAD cost 600 with medium weight, TRON costs 3000 and is light,
				// and METAL costs 3000 and is heavy. The weight is stored as the RockWeight
				// integer.
				switch (rockColour)
				{
					case RockDesign.ROCKCOLOUR_NORMAL:
						weight = ((int)RockWeight.ROCKWEIGHT_MEDIUM).ToString();
						cost = "600";
						break;
					case RockDesign.ROCKCOLOUR_OFFROAD:
						weight = ((int)RockWeight.ROCKWEIGHT_MEDIUM).ToString();
						cost = "600";
						break;
					case RockDesign.ROCKCOLOUR_TRON:
						weight = ((int)RockWeight.ROCKWEIGHT_LIGHT).ToString();
						cost = "3000";
						break;
					case RockDesign.ROCKCOLOUR_METAL:
						weight = ((int)RockWeight.ROCKWEIGHT_HEAVY).ToString();
						cost = "3000";
						break;
					default:
						weight = ((int)RockWeight.ROCKWEIGHT_MEDIUM).ToString();
						cost = "600";
						break;
				}

				rockInfos[index] = new RockInfo
				{
					RockDesign = rockColour,
					IsUnlocked = rockColour == RockDesign.ROCKCOLOUR_NORMAL,
				};

				XmlNode colourNode = saveData.CreateNode(XmlNodeType.Element, "Colour", null);
				XmlAttribute colourAttribute = saveData.CreateAttribute("colour");
				colourAttribute.Value = ((int)rockColour).ToString();
				colourNode.Attributes.Append(colourAttribute);
				XmlAttribute isUnlockedAttribute = saveData.CreateAttribute("isUnlocked");
				isUnlockedAttribute.Value = (rockColour == RockDesign.ROCKCOLOUR_NORMAL).ToString();
				colourNode.Attributes.Append(isUnlockedAttribute);
				XmlAttribute costAttribute = saveData.CreateAttribute("cost");
				costAttribute.Value = cost;
				colourNode.Attributes.Append(costAttribute);
				// The attribute name is spelt "wieght" here and in LoadFile. Both must stay
				// identical, or loading throws and the file is rebuilt.
				XmlAttribute weightAttribute = saveData.CreateAttribute("wieght");
				weightAttribute.Value = weight;
				colourNode.Attributes.Append(weightAttribute);

				coloursNode.AppendChild(colourNode);

				index++;
			}

			saveNode.AppendChild(coloursNode);

			saveData.Save(Application.persistentDataPath + "/User.xml");
		}
	}

	private void LoadFile()
	{
		XmlDocument loadedData = new XmlDocument();

		try
		{
			// Load the existing save data
			loadedData.Load(Application.persistentDataPath + "/User.xml");

			// Any Parse failure or missing node or attribute below throws into the catch, so one
			// malformed value is enough to discard the whole save.
			gold = Int32.Parse(loadedData.SelectSingleNode("//GFZ/Gold").Attributes["amount"].Value);

			XmlNodeList brooms = loadedData.SelectNodes("//GFZ/Brooms/Broom");
			XmlNodeList colours = loadedData.SelectNodes("//GFZ/Colours/Colour");

			broomItemInfos = new BroomInfo[brooms.Count];
			rockInfos = new RockInfo[colours.Count];

			int index = 0;
			foreach (XmlNode broomNode in brooms)
			{
				broomItemInfos[index] = new BroomInfo
				{
					BroomType = (BroomType)Int32.Parse(broomNode.Attributes["type"].Value),
					IsUnlocked = bool.Parse(broomNode.Attributes["isUnlocked"].Value),
					Cost = Int32.Parse(broomNode.Attributes["cost"].Value),
				};
				index++;
			}

			index = 0;
			foreach (XmlNode colourNode in colours)
			{
				rockInfos[index] = new RockInfo
				{
					RockDesign = (RockDesign)Int32.Parse(colourNode.Attributes["colour"].Value),
					IsUnlocked = bool.Parse(colourNode.Attributes["isUnlocked"].Value),
					Cost = Int32.Parse(colourNode.Attributes["cost"].Value),
					RockWeight = (RockWeight)Int32.Parse(colourNode.Attributes["wieght"].Value),
				};
				index++;
			}
		}
		catch (Exception)
		{
			// Any failure deletes User.xml, writes the defaults and loads again. Progress goes
			// back to the starting state: 0 gold, with only BROOMTYPE_X1 and ROCKCOLOUR_NORMAL
			// unlocked.
			File.Delete(Application.persistentDataPath + "/User.xml");

			CheckIfItemFileExists();
			LoadFile();

			print("An error occured. Need to reload save game file");
		}
	}

	private void Save()
	{
		XmlDocument saveData = new XmlDocument();

		// Save edits the file already on disk rather than building a new one. Costs and weights
		// stay as they were written at creation; only gold and isUnlocked are updated.
		saveData.Load(Application.persistentDataPath + "/User.xml");

		saveData.SelectSingleNode("//GFZ/Gold").Attributes["amount"].Value = gold.ToString();

		XmlNodeList brooms = saveData.SelectNodes("//GFZ/Brooms/Broom");
		XmlNodeList colours = saveData.SelectNodes("//GFZ/Colours/Colour");

		foreach (XmlNode broomNode in brooms)
		{
			// Each node finds its in-memory entry by type through the fixed-index lookup, not by
			// its position in this loop.
			BroomInfo info = GetBroomItemInfo((BroomType) Int32.Parse(broomNode.Attributes["type"].Value));
			broomNode.Attributes["isUnlocked"].Value = info.IsUnlocked.ToString();
		}

		foreach (XmlNode colourNode in colours)
		{
			RockInfo info = GetRockInfo((RockDesign) Int32.Parse(colourNode.Attributes["colour"].Value));
			colourNode.Attributes["isUnlocked"].Value = info.IsUnlocked.ToString();
		}

		saveData.Save(Application.persistentDataPath + "/User.xml");
	}

	internal void RestorePurchases()
	{
		// Each restored product id is handed to a callback that only logs it; SyncPurchases passes
		// the caller's callback instead.
		IAP.restoreCompletedTransactions((string productId) =>
		{
            Debug.Log("restored purchased product: " + productId);
        });
	}

	internal bool BuyRockColour(RockDesign rockColour)
	{
		// Returns false when the design is not found or is already unlocked; otherwise it unlocks,
		// subtracts Cost and saves at once. Gold is not compared with Cost here: with 500 gold,
		// buying TRON at 3000 leaves gold at -2500.
		for (int i = 0; i < rockInfos.Length; i++)
		{
			if (rockInfos[i].RockDesign == rockColour)
			{
				if (rockInfos[i].IsUnlocked)
				{
					return false;
				}
				else
				{
					rockInfos[i].IsUnlocked = true;
					gold -= rockInfos[i].Cost;
					Save();
					return true;
				}
			}
		}

		return false;
	}

	internal bool BuyBrush(BroomType broomType)
	{
		// Same rules as BuyRockColour: false for an unknown or already owned broom, otherwise
		// unlock, deduct Cost with no balance check, and save.
		for (int i = 0; i < broomItemInfos.Length; i++)
		{
			if (broomItemInfos[i].BroomType == broomType)
			{
				if (broomItemInfos[i].IsUnlocked)
				{
					return false;
				}
				else
				{
					broomItemInfos[i].IsUnlocked = true;
					gold -= broomItemInfos[i].Cost;
					Save();
					return true;
				}
			}
		}

		return false;
		
	}

	internal void AddGold(int amount)
	{
		// amount may be negative, and the new total is written to disk straight away.
		gold += amount;
		Save();
	}

	internal RockInfo GetRockInfo(RockDesign rockColour)
	{
		// Maps each design to a fixed index instead of searching, which is correct only while
		// rockInfos is in this order. Any unlisted value falls back to index 0.
		switch (rockColour)
		{
			case RockDesign.ROCKCOLOUR_NORMAL:
				return rockInfos[0];
			case RockDesign.ROCKCOLOUR_TRON:
				return rockInfos[1];
			case RockDesign.ROCKCOLOUR_OFFROAD:
				return rockInfos[2];
			case RockDesign.ROCKCOLOUR_METAL:
				return rockInfos[3];
			default:
				return rockInfos[0];
		}
	}

	internal BroomInfo GetBroomItemInfo(BroomType broomType)
	{
		// Uses the same fixed-index mapping as GetRockInfo; any other broom type returns the X1
		// entry at index 0.
		switch (broomType)
		{
			case BroomType.BROOMTYPE_X1:
				return broomItemInfos[0];
			case BroomType.BROOMTYPE_X2:
				return broomItemInfos[1];
			case BroomType.BROOMTYPE_X4:
				return broomItemInfos[2];
			case BroomType.BROOMTYPE_X6:
				return broomItemInfos[3];
			default:
				return broomItemInfos[0];
		}
	}

	internal void SyncPurchases(Action<string> callback)
	{
		// The callback goes straight to the IAP plugin; nothing here changes unlock state.
		IAP.restoreCompletedTransactions(callback);
	}
}
