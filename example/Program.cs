using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The example host: does Unity's part for the game scene. It loads the scene, runs frames of
/// 0.02 s, and takes commands from standard input (see README), printing what the game logs.
/// </summary>
static class Host
{
	internal const float FrameTime = 0.02f;
	static HashSet<string> inside = new HashSet<string>();

	/// <summary>A fresh start of the game with its save files in dataPath, on the game scene.</summary>
	internal static void Boot(string dataPath)
	{
		Engine.Reset();
		// The plug-in keeps its listeners across scenes; a new start has none.
		Nextpeer.WillTournamentStartWithDetails = Nextpeer.DidTournamentStartWithDetails = null;
		Nextpeer.DidTournamentEnd = null;
		Nextpeer.DidReceiveTournamentResults = null;
		Nextpeer.DidReceiveTournamentStatus = null;
		Nextpeer.DidReceiveTournamentCustomMessage = null;
		inside.Clear();
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = dataPath;
		Application.platform = RuntimePlatform.Android;
		Engine.SceneBuilder = GameScene.Build;
		LevelManager.CurrentLevel = 0;
		Engine.LoadScene("Game");
		// What the missing tournament menu does when Nextpeer picks the level: the game scene
		// loads in its place at once.
		Singleton<MultiplayerManager>.Instance.TournamentStartCallback += level =>
		{
			LevelManager.CurrentLevel = (int)level;
			Singleton<MultiplayerManager>.Instance.Restart();
			Engine.LoadScene("Game");
		};
	}

	internal static void Run(int frames)
	{
		for (int i = 0; i < frames; i++) Engine.Step(FrameTime);
	}

	internal static MainGame Game
	{
		get { GameObject scripts = GameObject.Find("Scripts"); return scripts != null ? scripts.GetComponent<MainGame>() : null; }
	}

	/// <summary>A mouse down, move or up at a screen point, then one frame so the game sees it.</summary>
	internal static void Mouse(float x, float y, bool held)
	{
		Engine.SetMouse(x, y, held);
		Run(1);
	}

	/// <summary>Presses and releases a button, if it is active and its collider is enabled.</summary>
	internal static bool Click(string name)
	{
		GameObject button = GameObject.Find(name);
		BoxCollider2D collider = button != null ? button.GetComponent<BoxCollider2D>() : null;
		if (collider == null || !collider.enabled) return false;
		button.SendMessage("OnMouseDown", null);
		button.SendMessage("OnMouseUp", null);
		return true;
	}

	// An active object by name, other than the player's stone when another has the same name.
	static GameObject Named(string name)
	{
		GameObject stone = Game != null ? Game.CurrentRock : null, found = null;
		foreach (string tag in new[] { "Rock", "Gold", "Obstacle", "Box", "BoxTri", "MainCamera", "Untagged" })
			foreach (GameObject o in GameObject.FindGameObjectsWithTag(tag))
				if (o.name == name && (found == null || found == stone)) found = o;
		return found;
	}

	/// <summary>
	/// The stone (the player's unless other is named) touches an object: the first touch of an
	/// object with a trigger enters it; otherwise its solid collider is hit.
	/// </summary>
	internal static bool Touch(string name, string other = null)
	{
		GameObject target = Named(name), stone = other == null ? Game.CurrentRock : Named(other);
		if (target == null || stone == null) return false;
		Collider stoneCollider = stone.GetComponent<Collider>();
		Collider trigger = Array.Find(target.GetComponents<Collider>(), c => c.isTrigger);
		Collider solid = Array.Find(target.GetComponents<Collider>(), c => !c.isTrigger);
		string key = target.GetHashCode() + "/" + stone.GetHashCode();
		if (trigger != null && inside.Add(key))
		{
			target.SendMessage("OnTriggerEnter", stoneCollider);
			stone.SendMessage("OnTriggerEnter", trigger);
			return true;
		}
		if (solid == null) return false;
		Vector3 point = (target.transform.position + stone.transform.position) * 0.5f;
		target.SendMessage("OnCollisionEnter", new Collision { gameObject = stone,
			contacts = new[] { new ContactPoint { point = point, otherCollider = stoneCollider } } });
		stone.SendMessage("OnCollisionEnter", new Collision { gameObject = target,
			contacts = new[] { new ContactPoint { point = point, otherCollider = solid } } });
		return true;
	}

	internal static void Leave(string name)
	{
		GameObject target = Named(name), stone = Game.CurrentRock;
		if (target == null || stone == null || !inside.Remove(target.GetHashCode() + "/" + stone.GetHashCode())) return;
		target.SendMessage("OnTriggerExit", stone.GetComponent<Collider>());
		stone.SendMessage("OnTriggerExit", Array.Find(target.GetComponents<Collider>(), c => c.isTrigger));
	}

	/// <summary>Stands in for the other player: a status (playing, left, bot) or its finished message.</summary>
	internal static bool Opponent(string what)
	{
		if (what == "finished")
		{
			if (Nextpeer.DidReceiveTournamentCustomMessage != null)
				Nextpeer.DidReceiveTournamentCustomMessage(new NPTournamentCustomMessageContainer { Message = new byte[] { 1, 0 } });
			return true;
		}
		if (what != "playing" && what != "left" && what != "bot") return false;
		NPTournamentPlayerResults me = new NPTournamentPlayerResults { Player = new NPTournamentPlayer { IsCurrentUser = true }, IsStillPlaying = true };
		NPTournamentPlayerResults opponent = new NPTournamentPlayerResults { Player = new NPTournamentPlayer { PlayerIsBot = what == "bot" }, IsStillPlaying = what != "left" };
		if (Nextpeer.DidReceiveTournamentStatus != null)
			Nextpeer.DidReceiveTournamentStatus(new NPTournamentStatusInfo { SortedResults = new[] { me, opponent } });
		return true;
	}

	/// <summary>The showing screens, or "none".</summary>
	internal static string Screen()
	{
		List<string> showing = new List<string>();
		foreach (string screen in GameScene.Screens)
			if (GameObject.Find(screen) != null) showing.Add(screen);
		return showing.Count > 0 ? string.Join(",", showing) : "none";
	}

	/// <summary>An object's place and what it shows: material, text, particles.</summary>
	internal static string Show(string name)
	{
		GameObject o = Named(name);
		if (o == null) return "no active " + name;
		return name + " at " + o.transform.position + " turned " + o.transform.localRotation
			+ (o.renderer != null ? " | material " + o.renderer.material.name + ", alpha " + o.renderer.material.color.a.ToString("0.00") : "")
			+ (o.GetComponent<TextMesh>() != null ? " | text " + o.GetComponent<TextMesh>().text : "")
			+ (o.particleSystem != null ? " | particles emitted " + o.particleSystem.particleCount : "");
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	internal static string State()
	{
		MainGame game = Game;
		if (game == null) return "scene " + Application.loadedLevelName;
		LevelInfo saved = LevelManager.GetLevelInfos()[LevelManager.CurrentLevel];
		GameObject stone = game.CurrentRock;
		string time = Singleton<MultiplayerManager>.Instance.IsInMultiplayerGame ? " | time " + Text("TimeText") : "";
		return "level " + (LevelManager.CurrentLevel + 1) + " | " + game.GameStatus.ToString().Replace("JALDEZA_GAMESTATUS_", "")
			+ " | score " + game.Score + " | shots left " + game.ShotsRemaining + " | gold " + Singleton<ItemManager>.Instance.Gold
			+ " (" + game.GoldCollected + " coins this level) | screen " + Screen() + time
			+ (stone != null ? " | stone at " + stone.transform.position + " speed " + stone.rigidbody.velocity.magnitude.ToString("0.00") : "")
			+ (GameObject.Find("LevelCompleteScreen") != null ? " | tally: score " + Text("levelcomplete_score_text") + ", gold " + Text("levelcomplete_gold_text") + ", high score " + Text("levelcomplete_highscore_text") : "")
			+ " | saved: high score " + saved.Highscore + ", stars " + saved.Stars + (saved.IsLocked ? ", locked" : "");
	}
}

static class Program
{
	static void Main(string[] args)
	{
		Host.Boot(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "curling-golf"));
		Console.WriteLine("data in " + Application.persistentDataPath);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			if (!Command(words)) Console.WriteLine("? run N | down X Y | move X Y | up X Y | click NAME | touch NAME [STONE] | leave NAME | show NAME | tournament | opponent playing|left|bot|finished | state | quit");
		}
	}

	static bool Command(string[] w)
	{
		int frames;
		switch (w[0])
		{
			case "run":
				Host.Run(w.Length > 1 && int.TryParse(w[1], out frames) ? frames : 1);
				return true;
			case "down":
			case "move":
			case "up":
				if (w.Length < 3) return false;
				Host.Mouse(float.Parse(w[1]), float.Parse(w[2]), w[0] != "up");
				return true;
			case "click":
				if (w.Length < 2) return false;
				if (!Host.Click(w[1])) Console.WriteLine("no active, enabled button " + w[1]);
				return true;
			case "touch":
				if (w.Length < 2) return false;
				if (!Host.Touch(w[1], w.Length > 2 ? w[2] : null)) Console.WriteLine("nothing to touch");
				return true;
			case "leave":
				if (w.Length < 2) return false;
				Host.Leave(w[1]);
				return true;
			case "tournament":
				Singleton<MultiplayerManager>.Instance.LaunchDashboard();
				return true;
			case "opponent":
				return w.Length > 1 && Host.Opponent(w[1]);
			case "show":
				if (w.Length < 2) return false;
				Console.WriteLine(Host.Show(string.Join(" ", w, 1, w.Length - 1)));
				return true;
			case "state":
				Console.WriteLine(Host.State());
				return true;
			case "quit":
				Environment.Exit(0);
				return true;
		}
		return false;
	}
}
