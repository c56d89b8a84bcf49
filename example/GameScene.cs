/*
 * Builds the game scene from code: Build receives the scene name, and Host.Boot sets it as
 * Engine.SceneBuilder. It creates every named object by a slash path through Make, which reuses
 * any object already on that path, so repeated paths add components to one object. The small
 * helpers add the placeholder components: sprites, text, buttons, box colliders, tagged layout
 * markers and rock prefabs. The prefab objects go to Engine.Prefab and are then wired into
 * MainGame and GameGUI fields. Screens gives Host.Screen the screen names to look up.
 */
using UnityEngine;

/// <summary>
/// Builds the game scene as the Unity editor would have laid it out: every object the scripts look
/// up by name, with blank placeholder art, two level layouts under Levels, and the prefabs that the
/// scripts instantiate (taken out of the scene). The ice runs along x, the stone starts at x = -8
/// and the hole is at x = 8.
/// </summary>
static class GameScene
{
	/// <summary>
	/// Each name becomes an empty child of GUI Camera in Build. Host.Screen reports the ones found,
	/// in this order, joined with commas.
	/// </summary>
	static readonly string[] screens = { "HitBombScreen", "LevelCompleteScreen", "LoseScreen", "PauseOptionsScreen",
		"PauseScreen", "WaitingForPlayer", "PlayerRageQuit", "Tutorial1", "Tutorial2", "Tutorial3", "Tutorial4",
		"Tutorial5", "Tutorial6", "EndGameScreen" };

	internal static string[] Screens { get { return screens; } }

	internal static void Build(string sceneName)
	{
		// The menus are another scene, not part of this one.
		if (sceneName != "Game") return;

		// All four Make("Scripts") calls return the same object after the first, so the components
		// share one Scripts object, where Host.Game looks for MainGame.
		MainGame mainGame = Make("Scripts").AddComponent<MainGame>();
		GameGUI gui = Make("Scripts").AddComponent<GameGUI>();
		Make("Scripts").AddComponent<LevelManager>();
		Make("Scripts").AddComponent<AudioSource>();

		GameObject mainCamera = Make("Main Game Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<MainCameraScript>();
		// Yaw 90 turns the camera's forward from +z to +x, down the ice, and the pitch of 20 tilts
		// it downward.
		mainCamera.transform.localRotation = Quaternion.Euler(20, 90, 0);

		// The minimap: a tall strip at the right of the screen looking down on the whole sheet.
		Camera overhead = Make("3D UI/OverheadCamera").AddComponent<Camera>();
		overhead.orthographic = true;
		// Half-height 21.5 gives a view 43 units tall, ample for the 16 units from start to hole.
		overhead.orthographicSize = 21.5f;
		// Viewport from 85% to 97% of the width and 10% to 90% of the height.
		overhead.rect = new Rect(0.85f, 0.1f, 0.12f, 0.8f);
		overhead.transform.localPosition = new Vector3(0, 30, 0);
		// Pitch 90 looks straight down, and yaw 90 turns the view's up to +x, so the ice runs up
		// the tall strip.
		overhead.transform.localRotation = Quaternion.Euler(90, 90, 0);
		Make("3D UI/LineGuideRenderer").AddComponent<LineRenderer>();
		Make("3D UI/smoke_particles").AddComponent<ParticleSystem>();
		Sprite("3D UI/back_mask_1", 100, 100);

		// The default orthographicSize of 5 is the 5 that ResolutionManager.Top assumes.
		Camera guiCamera = Make("GUI Camera/Camera").AddComponent<Camera>();
		guiCamera.orthographic = true;
		// The same path returns the object made above, so the Camera and this script share it.
		Make("GUI Camera/Camera").AddComponent<MainCameraScript>();
		Sprite("GUI Camera/AimStrength/aimstrength_metre", 4, 100);
		Sprite("GUI Camera/AimStrength/aimstrength_gui", 60, 200);
		Sprite("GUI Camera/back_mask_0", 100, 100);
		Text("GUI Camera/RoundBanner");
		Sprite("GUI Camera/RoundBanner", 300, 60);
		Text("GUI Camera/ScoreGUI/UIScoreText");
		Text("GUI Camera/ScoreGUI/UIHighScoreText");
		Sprite("GUI Camera/ScoreGUI/score_gui", 200, 60);
		Sprite("GUI Camera/UIScore/scrub_metre", 20, 100);
		Text("GUI Camera/UIScore/broom_type");
		Sprite("GUI Camera/UIScore/Time", 80, 40);
		Text("GUI Camera/UIScore/Time/TimeText");
		Button("GUI Camera/UIScore/pause_button");
		// The screen objects must exist first, so the buttons below become their children.
		// PlayerRageQuit then gets its button on the screen object itself.
		foreach (string screen in screens) Make("GUI Camera/" + screen);
		Button("GUI Camera/PlayerRageQuit");
		for (int i = 1; i <= 6; i++) Button("GUI Camera/Tutorial" + i + "/tutorial_resume_button");
		Button("GUI Camera/EndGameScreen/endgame_resume_button");
		foreach (string name in new[] { "resume", "restart", "options", "quit" }) Button("GUI Camera/PauseScreen/pause_" + name + "_button");
		foreach (string name in new[] { "music", "sound", "menu" }) Button("GUI Camera/PauseOptionsScreen/pauseoptions_" + name + "_button");
		foreach (string name in new[] { "restart", "quit" })
		{
			Button("GUI Camera/LoseScreen/lose_" + name + "_button");
			Button("GUI Camera/HitBombScreen/hitbomb_" + name + "_button");
		}
		foreach (string name in new[] { "next", "restart", "quit" }) Button("GUI Camera/LevelCompleteScreen/levelcomplete_" + name + "_button");
		Make("GUI Camera/LevelCompleteScreen/level_complete_star_effect").AddComponent<ParticleSystem>();
		for (int i = 1; i <= 4; i++) Sprite("GUI Camera/LevelCompleteScreen/level_complete_star_" + i, 100, 100);
		foreach (string name in new[] { "score", "gold", "highscore" }) Text("GUI Camera/LevelCompleteScreen/levelcomplete_" + name + "_text");

		FlagScript flag = Make("Flag").AddComponent<FlagScript>();
		// Two flag materials, one for each of the two level layouts.
		flag.flagMaterial = new[] { new Material("flag_level1"), new Material("flag_level2") };
		flag.gameObject.AddComponent<MeshRenderer>();
		flag.transform.localPosition = new Vector3(8, 0, 0);
		// Both triggers are centred on the hole, but NearFlag is a 3-unit cube and Hole a 0.5-unit
		// cube, so a stone coming along x enters NearFlag first.
		Trigger("Hole", new Vector3(8, 0, 0), 0.5f).AddComponent<HoleScript>();
		Trigger("NearFlag", new Vector3(8, 0, 0), 3f).AddComponent<NearFlagTriggerScript>();
		Make("StartPosition").transform.localPosition = new Vector3(-8, 0, 0);
		Make("SparkParticleEffect").AddComponent<ParticleSystem>();

		// Level 1: a stone to hit, a coin and a wall that moves across the ice.
		Layout("Levels/Level001/Rock", "Rock", new Vector3(2, 0, 0.8f));
		Layout("Levels/Level001/Gold", "Gold", new Vector3(0, 0, -0.5f));
		WallScript wall = Layout("Levels/Level001/Wall", "Box", new Vector3(4, 0, 1.5f)).AddComponent<WallScript>();
		wall.isMoving = true;
		wall.distance = -2;
		wall.speed = 1;
		// Level 2: a bomb in the way, two coins, a still wall and a triangle block.
		Layout("Levels/Level002/Bomb", "Obstacle", new Vector3(3, 0, 0));
		Layout("Levels/Level002/Gold1", "Gold", new Vector3(-2, 0, 0.5f));
		Layout("Levels/Level002/Gold2", "Gold", new Vector3(5, 0, -0.5f));
		Layout("Levels/Level002/Wall", "Box", new Vector3(0, 0, -1.5f)).AddComponent<WallScript>();
		Layout("Levels/Level002/Triangle", "BoxTri", new Vector3(6, 0, 1.2f));

		// One popup text prefab is shared by all three rocks and the gold.
		GameObject popupText = Prefab("popup_text");
		Text(popupText);
		popupText.AddComponent<TimerScript>().isFloating = true;
		// One particle prefab serves as the bomb explosion, the gold effect and the GUI swipe
		// effect.
		GameObject effect = Prefab("effect");
		effect.AddComponent<ParticleSystem>();

		// The three rocks differ only in name and mass. The stub Rigidbody adds force / mass * dt
		// to velocity, so the same push moves the 12 rock 3 times as fast as the 36 rock, and the
		// 252 rock a seventh as fast.
		mainGame.rockLightPrefab = Rock("rock_tron", 12, popupText);
		mainGame.rockNormalPrefab = Rock("rock", 36, popupText);
		mainGame.rockHeavyPrefab = Rock("rock_metal", 252, popupText);

		mainGame.bombPrefab = Prefab("bomb", "Obstacle");
		// A 2-unit trigger around a 0.5-unit solid box. Host.Touch enters the trigger on the first
		// touch and hits the solid box on later touches.
		Collider(mainGame.bombPrefab, 2, true);
		Collider(mainGame.bombPrefab, 0.5f, false);
		mainGame.bombPrefab.AddComponent<MeshRenderer>();
		BombScript bomb = mainGame.bombPrefab.AddComponent<BombScript>();
		bomb.explosion = effect;
		bomb.bombMaterial = new Material("bomb");
		bomb.bombFlashMaterial = new Material("bomb_flash");

		mainGame.goldPrefab = Prefab("gold", "Gold");
		Collider(mainGame.goldPrefab, 0.5f, true);
		mainGame.goldPrefab.AddComponent<MeshRenderer>();
		GoldScript gold = mainGame.goldPrefab.AddComponent<GoldScript>();
		gold.popupText = popupText;
		gold.effect = effect;

		mainGame.boxPrefab = Prefab("box", "Box");
		// Physics.Raycast tests layerMask & (1 << layer), so only a mask with bit 9 set, value
		// 512, hits boxes and triangles.
		mainGame.boxPrefab.layer = 9;
		Collider(mainGame.boxPrefab, 1, false);
		mainGame.boxPrefab.AddComponent<MeshRenderer>();
		mainGame.boxPrefab.AddComponent<WallScript>();
		mainGame.boxtriPrefab = Prefab("boxtri", "BoxTri");
		mainGame.boxtriPrefab.layer = 9;
		Collider(mainGame.boxtriPrefab, 1, false);
		mainGame.boxtriPrefab.AddComponent<MeshRenderer>();

		// Sprite.Create counts 100 pixels to a unit, so each of these is 3 by 0.6 units.
		gui.roundGrey = Sprite(300, 60);
		gui.roundGreen = Sprite(300, 60);
		gui.gameBackgroundMusic = Prefab("game_music");
		gui.gameBackgroundMusic.AddComponent<AudioSource>();
		gui.swipeEffect = effect;
		gui.StarSoundEffect = Prefab("star_tally_sound");
		gui.StarSoundEffect.AddComponent<AudioSource>();
		gui.collectGoldSFX = new AudioClip("collect_gold");
		gui.star1SFX = new AudioClip("star1");
		gui.star2SFX = new AudioClip("star2");
		gui.star3SFX = new AudioClip("star3");
		gui.star4SFX = new AudioClip("star4");
		gui.winSFX = new AudioClip("win");
		gui.loseSFX = new AudioClip("lose");
		gui.bombExposionFX = new AudioClip("bomb_explosion");
	}

	// The object at a path of names, made with any missing parent on the way.
	static GameObject Make(string path)
	{
		string[] names = path.Split('/');
		// Only the first name is searched scene-wide. Later names are looked up among the current
		// object's direct children, so a path like GUI Camera/UIScore/Time/TimeText cannot match a
		// TimeText elsewhere.
		GameObject current = GameObject.Find(names[0]) ?? new GameObject(names[0]);
		for (int i = 1; i < names.Length; i++)
		{
			Transform child = current.transform.FindChild(names[i]);
			if (child == null)
			{
				GameObject made = new GameObject(names[i]);
				made.transform.parent = current.transform;
				child = made.transform;
			}
			current = child.gameObject;
		}
		return current;
	}

	static Sprite Sprite(int width, int height)
	{
		// The pivot is the centre, and the stub's bounds are width/100 by height/100, centred on
		// the object.
		return UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
	}

	static void Sprite(string path, int width, int height)
	{
		Make(path).AddComponent<SpriteRenderer>().sprite = Sprite(width, height);
	}

	static void Text(string path) { Text(Make(path)); }

	static void Text(GameObject gameObject)
	{
		gameObject.AddComponent<TextMesh>();
		gameObject.AddComponent<MeshRenderer>();
	}

	static void Button(string path)
	{
		GameObject button = Make(path);
		ButtonScript script = button.AddComponent<ButtonScript>();
		script.buttonDefaultSprite = Sprite(100, 40);
		script.buttonToggledSprite = Sprite(100, 40);
		// The button starts on its default sprite. Its BoxCollider2D keeps the 1 by 1 default size
		// rather than the sprite's 1 by 0.4, and Host.Click needs that collider enabled.
		button.AddComponent<SpriteRenderer>().sprite = script.buttonDefaultSprite;
		button.AddComponent<BoxCollider2D>();
	}

	static GameObject Trigger(string path, Vector3 position, float size)
	{
		GameObject trigger = Make(path);
		trigger.transform.localPosition = position;
		Collider(trigger, size, true);
		return trigger;
	}

	static void Collider(GameObject gameObject, float size, bool isTrigger)
	{
		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		// A cube with size on every side, so 0.6 gives 0.6 by 0.6 by 0.6 before scaling.
		collider.size = Vector3.one * size;
		collider.isTrigger = isTrigger;
	}

	static GameObject Layout(string path, string tag, Vector3 position)
	{
		GameObject item = Make(path);
		item.tag = tag;
		item.transform.localPosition = position;
		return item;
	}

	/// <summary>
	/// Untagged is among the tags that Host.Named searches, so untagged instances can still be
	/// found by name.
	/// </summary>
	static GameObject Prefab(string name, string tag = "Untagged")
	{
		GameObject prefab = new GameObject(name);
		prefab.tag = tag;
		Engine.Prefab(prefab);
		return prefab;
	}

	static GameObject Rock(string name, float mass, GameObject popupText)
	{
		GameObject rock = Prefab(name, "Rock");
		Collider(rock, 0.6f, false);
		// The rock's solid 0.6 collider and mass drive the stub physics, and the RockTop and
		// RockBottom children only carry renderers.
		rock.AddComponent<Rigidbody>().mass = mass;
		foreach (string part in new[] { "RockTop", "RockBottom" })
		{
			GameObject child = new GameObject(part);
			child.transform.parent = rock.transform;
			child.AddComponent<MeshRenderer>();
		}
		RockScript script = rock.AddComponent<RockScript>();
		script.popupText = popupText;
		script.particleEmitAmount = 20;
		script.defaultSkin = new Material("rock_grey");
		script.tronSkin = new Material("rock_neon_blue");
		script.offroadSkin = new Material("rock_green");
		script.metalSkin = new Material("rock_greyish_blue");
		script.topRedSkin = new Material("rock_top_red");
		return rock;
	}
}
