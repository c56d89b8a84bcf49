using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// Music, sound and the tutorials already shown, kept in Settings.xml beside User.xml and
/// Levels.xml. A first run, or a file that cannot be read, has music and sound on and no tutorial
/// finished.
/// </summary>
internal class SettingsManager : Singleton<SettingsManager>
{
	private bool isMusicOn;
	private bool isSFXOn;
	private bool[] isTutorialFinished;

	void Awake()
	{
		LoadFile();
	}

	private void LoadFile()
	{
		isMusicOn = true;
		isSFXOn = true;
		isTutorialFinished = new bool[6];

		try
		{
			XmlDocument loadedData = new XmlDocument();
			loadedData.Load(Application.persistentDataPath + "/Settings.xml");
			XmlNode settingsNode = loadedData.SelectSingleNode("//GFZ/Settings");

			bool[] tutorials = new bool[6];
			for (int i = 0; i < tutorials.Length; i++)
			{
				tutorials[i] = bool.Parse(settingsNode.Attributes["tutorial" + (i + 1)].Value);
			}
			bool music = bool.Parse(settingsNode.Attributes["music"].Value);
			bool sfx = bool.Parse(settingsNode.Attributes["sfx"].Value);
			isMusicOn = music;
			isSFXOn = sfx;
			isTutorialFinished = tutorials;
		}
		catch (Exception)
		{
			// A missing or broken file keeps the first-run settings.
		}
	}

	internal void Save()
	{
		XmlDocument saveData = new XmlDocument();
		XmlNode saveNode = saveData.CreateNode(XmlNodeType.Element, "GFZ", null);
		saveData.AppendChild(saveNode);

		XmlElement settingsNode = (XmlElement)saveData.CreateNode(XmlNodeType.Element, "Settings", null);
		settingsNode.SetAttribute("music", isMusicOn.ToString());
		settingsNode.SetAttribute("sfx", isSFXOn.ToString());
		for (int i = 0; i < isTutorialFinished.Length; i++)
		{
			settingsNode.SetAttribute("tutorial" + (i + 1), isTutorialFinished[i].ToString());
		}
		saveNode.AppendChild(settingsNode);

		saveData.Save(Application.persistentDataPath + "/Settings.xml");
	}

	/// <summary>
	/// An interstitial is shown only once AdManager has one ready.
	/// </summary>
	internal bool CheckShowAd()
	{
		return Singleton<AdManager>.Instance.IsInterstitialReady();
	}

	internal bool IsMusicOn
	{
		get { return isMusicOn; }
		set { isMusicOn = value; }
	}

	internal bool IsSFXOn
	{
		get { return isSFXOn; }
		set { isSFXOn = value; }
	}

	internal bool IsTutorial1Finished
	{
		get { return isTutorialFinished[0]; }
		set { isTutorialFinished[0] = value; }
	}

	internal bool IsTutorial2Finished
	{
		get { return isTutorialFinished[1]; }
		set { isTutorialFinished[1] = value; }
	}

	internal bool IsTutorial3Finished
	{
		get { return isTutorialFinished[2]; }
		set { isTutorialFinished[2] = value; }
	}

	internal bool IsTutorial4Finished
	{
		get { return isTutorialFinished[3]; }
		set { isTutorialFinished[3] = value; }
	}

	internal bool IsTutorial5Finished
	{
		get { return isTutorialFinished[4]; }
		set { isTutorialFinished[4] = value; }
	}

	internal bool IsTutorial6Finished
	{
		get { return isTutorialFinished[5]; }
		set { isTutorialFinished[5] = value; }
	}
}
