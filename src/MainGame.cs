using System;
using System.Collections.Generic;
using UnityEngine;

public class MainGame : MonoBehaviour
{
	public StageType stageType;

	private LevelManager levelManager;
	private ItemManager itemManager;
	private MultiplayerManager multiplayerManager;
	private AdManager adManager;

	// Object prefabs
	public GameObject rockLightPrefab;
	public GameObject rockNormalPrefab;
	public GameObject rockHeavyPrefab;
	public GameObject bombPrefab;
	public GameObject goldPrefab;
	public GameObject boxPrefab;
	public GameObject boxtriPrefab;

	// Gameplay constants
	public float minStrength = 4000.0f;			    // constant speed that the rock will travel at minimum aiming strength
	public float maxStrength = 5000.0f;			    // constant speed that the rock will travel at maximum aiming strength
	private float aimSensitivityX = 0.075f;		    // aim sensitivity in the x-axis
	private float aimSensitivityZ = 0.075f;		    // aim sensitivity in the z-axis
	public float curlStrengthX = 0.25f;			    // curling (left-right) effect bias
	public float curlStrengthZ = 1.0f;			    // curling (up-down) effect bias
	private Vector3 cameraOffset = new Vector3(-3.5f, 2.0f, 0.0f);
	private Vector3 velocity = Vector3.zero;

	// Internal state variables
	private LineRenderer lineRenderer;
	private GameObject sweepParticles;
	private MainCameraScript mainCameraScript;
	private GameGUI gameGUIScript;
	private Camera mainCamera;
	private GameStatus gameStatus;
	private Vector3 startPosition;
	private GameObject currentRock;				    // the rock to be played
	private int shotsRemaining = -1;
	private Vector3 sweepDirection;
	private Vector3 mouseStartAim = Vector3.zero;
	private bool isAiming;
	private uint score;
	private float aimRotation;
	private bool isGameOver;
	private int goldNumber;
	private int goldCollected;
	private float weightShootStrengthMultiplier = 1.0f;
	private List<float> sweepQueue = new List<float>();
	private List<Vector3> sweepPosition = new List<Vector3>();
	private Vector3 lastMousePosition = Vector3.zero;
	private FlagScript flagScript;
	private float delayTime;
	private float shootStrength;
	private float sweepStrength;
	private Vector3 initialForce;
	private float accumulatedZSweep;
	private float maxAccumulatedZSweep;
	private bool isPaused;
	private float multiplayerTime;
	private bool rockStoppedTimerActive;
	private float rockStoppedTimer;

	// Run at the start of the game
	private void Start()
	{
		// Set all levels to be active and just keep them in the same place (ugly but works)
		GameObject levels = GameObject.Find ("Levels");
		// All level roots are enabled so that lookups by name and by tag in Start and ClearLevel
		// can find their objects.
		foreach(Transform child in levels.transform)
		{
			child.gameObject.SetActive (true);
		}

		levelManager = GetComponent<LevelManager> ();
		// The stage is set on the static before Load, because CustomPhysics and Load read it from
		// LevelManager.CurrentStage.
		LevelManager.CurrentStage = stageType;
		levelManager.Load ();

		itemManager = Singleton<ItemManager>.Instance;
		multiplayerManager = Singleton<MultiplayerManager>.Instance;
		adManager = Singleton<AdManager>.Instance;

		mainCameraScript = Camera.main.GetComponent<MainCameraScript> ();
		mainCamera = Camera.main;

		GameObject UIRoot = GameObject.Find ("3D UI");
		lineRenderer = UIRoot.transform.FindChild ("LineGuideRenderer").GetComponent<LineRenderer> ();
		sweepParticles = UIRoot.transform.FindChild ("smoke_particles").gameObject;

		flagScript = GameObject.Find ("Flag").GetComponent<FlagScript>();

		startPosition = GameObject.Find ("StartPosition").transform.localPosition;
		gameGUIScript = GameObject.Find ("Scripts").GetComponent<GameGUI>();
		gameGUIScript.SetScrubGradient (0.0f);
		isPaused = false;

		rockStoppedTimerActive = false;
		rockStoppedTimer = 0.0f;

		LoadLevel (true);
	}

	// Only present for use in testing via Unity editor
	internal void DebugLoadPreviousLevel()
	{
		levelManager.PreviousLevel ();
		LoadLevel (false);
	}

	// Only present for use in testing via Unity editor
	internal void DebugLoadNextLevel()
	{
		levelManager.NextLevel ();
		LoadLevel (false);
	}

	// Only present for use in testing via Unity editor
	internal void DebugReloadLevel()
	{
		LoadLevel (false);
	}

	internal void LoadLevel(bool withPanning)
	{
		adManager.RequestInterstitial();
		
		if(withPanning)
		{
			gameStatus = GameStatus.JALDEZA_GAMESTATUS_CAMERAPANNING;
			gameGUIScript.StartPanCamera();
		}
		else
		{
			gameGUIScript.SkipPanning();
			gameStatus = GameStatus.JALDEZA_GAMESTATUS_AIMING;
		}

		gameGUIScript.HideAllScreens (false, true, true);

		// Removes all rocks and obstacles from the scene
		ClearLevel ();

		flagScript.SetFlagMaterial ();
		flagScript.Reset ();

		// Gets current level info
		goldNumber = 0;
		goldCollected = 0;
		LevelInfo levelInfo = levelManager.CurrentLevelInfo;
		for (int i = 0; i < levelInfo.GameObjects.Length; i++) 
		{
			switch (levelInfo.GameObjects[i].GameObjectType)
			{
			case GameObjectType.GAMEOBJECTTYPE_ROCK:
				GameObject rock = (GameObject)Instantiate(rockNormalPrefab, 
				                                          levelInfo.GameObjects[i].Position, 
				                                          levelInfo.GameObjects[i].Rotation);
				rock.transform.localScale = levelInfo.GameObjects[i].Scale;
				break;
			case GameObjectType.GAMEOBJECTTYPE_GOLD:
				GameObject gold = (GameObject)Instantiate(goldPrefab, 
				                                          levelInfo.GameObjects[i].Position, 
				                                          levelInfo.GameObjects[i].Rotation);
				gold.transform.localScale = levelInfo.GameObjects[i].Scale;
				goldNumber++;
				break;
			case GameObjectType.GAMEOBJECTTYPE_BOMB:
				GameObject obstacle = (GameObject)Instantiate(bombPrefab, 
				                                            levelInfo.GameObjects[i].Position, 
				                                            levelInfo.GameObjects[i].Rotation);
				obstacle.transform.localScale = levelInfo.GameObjects[i].Scale;
				break;
			case GameObjectType.GAMEOBJECTTYPE_BOX:
			{
				GameObject wallBox = (GameObject)Instantiate(boxPrefab, 
				                                             levelInfo.GameObjects[i].Position, 
				                                             levelInfo.GameObjects[i].Rotation);
				wallBox.transform.localScale = levelInfo.GameObjects[i].Scale;
				WallScript script = wallBox.GetComponent<WallScript>();
				script.isMoving = levelInfo.GameObjects[i].IsMoving;
				script.moveDirection = levelInfo.GameObjects[i].MoveDirection;
				script.distance = levelInfo.GameObjects[i].Distance;
				script.speed = levelInfo.GameObjects[i].Speed;
				script.Initialize();
				break;
			}
			case GameObjectType.GAMEOBJECTTYPE_BOXTRI:
				GameObject wallBoxTri = (GameObject)Instantiate(boxtriPrefab, 
				                                             levelInfo.GameObjects[i].Position, 
				                                             levelInfo.GameObjects[i].Rotation);
				wallBoxTri.transform.localScale = levelInfo.GameObjects[i].Scale;
				break;
			}
		}

		isGameOver = false;
	}

	internal void Pause()
	{
		isAiming = false;
		lineRenderer.enabled = false;
		isPaused = true;
		// Setting the time scale to 0 stops physics and the Time.deltaTime counters. Update still
		// runs, but isPaused skips the gameplay branch.
		Time.timeScale = 0f;
	}

	internal void Resume()
	{
		isPaused = false;
		Time.timeScale = 1f;
	}

	internal void Quit()
	{
		Application.LoadLevel ("MainMenu");
	}

	// Destroys any objects
	public void ClearLevel()
	{
		GameObject[] arrayRock = GameObject.FindGameObjectsWithTag("Rock");
		for(int i = 0; i < arrayRock.Length; i++)
		{
			Destroy(arrayRock[i]);
		}
		GameObject[] arrayObstacle = GameObject.FindGameObjectsWithTag("Obstacle");
		for(int i = 0; i < arrayObstacle.Length; i++)
		{
			Destroy(arrayObstacle[i]);
		}
		GameObject[] arrayGold = GameObject.FindGameObjectsWithTag("Gold");
		for(int i = 0; i < arrayGold.Length; i++)
		{
			Destroy(arrayGold[i]);
		}
		GameObject[] arrayBox = GameObject.FindGameObjectsWithTag("Box");
		for(int i = 0; i < arrayBox.Length; i++)
		{
			Destroy(arrayBox[i]);
		}
		GameObject[] arrayBoxTri = GameObject.FindGameObjectsWithTag("BoxTri");
		for(int i = 0; i < arrayBoxTri.Length; i++)
		{
			Destroy(arrayBoxTri[i]);
		}

		// Resets to three shots and a zero score before RestartLevel spawns the player rock,
		// because SetupNewRound reads shotsRemaining to show the round number.
		shotsRemaining = 3;
		score = 0;
		gameGUIScript.UpdateScore (score);
		gameGUIScript.SetHighScoreGUI (levelManager.CurrentLevelInfo.Highscore);
		
		RestartLevel ();
	}

	// Called when the player has a result: holed the rock or failed to
	private void LevelFinished(bool inHole)
	{
		// Disallow this method to be run multiple times if the player hits the box
		if (gameStatus == GameStatus.JALDEZA_GAMESTATUS_LEVELEND)
		{					
			return;
		}
		else
		{
			gameStatus = GameStatus.JALDEZA_GAMESTATUS_LEVELEND;
		}

		if (multiplayerManager.IsInMultiplayerGame) 
		{
			// Work out the score from hole rating
			if (inHole) 
			{
				// shotsRemaining has already been reduced for this throw: 2 means holed with the
				// first shot, 0 with the third.
				switch (shotsRemaining)
				{
				case 2:
					score += GameSettings.HOLEINONE_SCORE;
					break;
				case 1:
					score += GameSettings.HOLEINTWO_SCORE;
					break;
				case 0:
					score += GameSettings.HOLEINTHREE_SCORE;
					break;
				}
			}

			gameStatus = GameStatus.JALDEZA_GAMESTATUS_LEVELEND;

			multiplayerManager.LevelFinished(score);
			// In multiplayer each gold collected is worth 10 coins, the same as in single player,
			// paid out whether or not the stone was holed.
			itemManager.AddGold(goldCollected * 10);
		
			gameGUIScript.ShowWaitingScreen();
		}
		else
		{		
			if (inHole)
			{
				bool holeInOne = false;

				// Work out the score from hole rating
				switch (shotsRemaining)
				{
				case 2:
					score += GameSettings.HOLEINONE_SCORE;
					holeInOne = true;
					break;
				case 1:
					score += GameSettings.HOLEINTWO_SCORE;
					break;
				case 0:
					score += GameSettings.HOLEINTHREE_SCORE;
					break;
				}

				LevelCompleted(holeInOne);
			}
			else
			{			
				LevelFailed();			
			}
		}
	}

	// Simple wrapper for showing the level failed UI
	private void LevelFailed()
	{
		gameGUIScript.ShowLevelFailedScreen ();
	}

	// Does the work for when the player has won the level (scored high enough)
	private void LevelCompleted(bool holeInOne)
	{
		if (score > levelManager.CurrentLevelInfo.Highscore) 
		{
			levelManager.SetHighScore (score);
		}

		int stars = 0;
		// Star bands: above 10000 gives 4, 5002 to 10000 gives 3, 3002 to 5001 gives 2, anything
		// else gives 1. A hole in one always gives 4.
		if (score > GameSettings.FOUR_STAR_SCORE) 
		{
			stars = 4;
		} 
		else if (score > GameSettings.THREE_STAR_SCORE) 
		{
			stars = 3;
		} 
		else if (score > GameSettings.TWO_STAR_SCORE) 
		{
			stars = 2;
		} 
		else 
		{
			stars = 1;
		}

		if (holeInOne) 
		{
			stars = 4;
		}

		gameGUIScript.ShowWinScreen (score, levelManager.CurrentLevelInfo.Highscore, goldCollected, stars);
		gameGUIScript.SetHighScoreGUI (levelManager.CurrentLevelInfo.Highscore);
		itemManager.AddGold (goldCollected * 10);
		levelManager.SetStars (stars);
		levelManager.UnlockNext ();
		levelManager.Save ();
	}

	// Only public as it is used by button component programmatically
	public void LoadNextLevel()
	{
		levelManager.NextLevel ();
		LoadLevel(true);
	}

	private void SetupNewRound()
	{
		sweepQueue.Clear ();
		gameStatus = GameStatus.JALDEZA_GAMESTATUS_CAMERAPANNING;
		mainCameraScript.StopShaking ();

		lineRenderer.enabled = true;
		// The round number is 1-based, for example 3 - 2 = 1 after the first throw of a fresh
		// level.
		StartCoroutine (gameGUIScript.ShowRound(3 - shotsRemaining));
		
		if (currentRock != null) 
		{
			lineRenderer.SetPosition (0, currentRock.transform.localPosition);
			lineRenderer.SetPosition (1, currentRock.transform.localPosition);
		}

		rockStoppedTimerActive = false;
		rockStoppedTimer = 0.0f;
		accumulatedZSweep = 0;
		maxAccumulatedZSweep = 400;
	}

	// Sets up the player rock at its start position for a new level
	private void RestartLevel()
	{
		isGameOver = false;
		
		// Set rock to initial settings
		RockWeight rockWeight = itemManager.GetRockInfo (itemManager.CurrentRockDesign).RockWeight;
		switch (rockWeight) 
		{
		case RockWeight.ROCKWEIGHT_LIGHT:
			// The shot force is scaled by rock weight: light 0.33, medium 1, heavy 7. Heavy rocks
			// also get lower drag in CustomPhysics.
			weightShootStrengthMultiplier = 0.33f;
			currentRock = (GameObject)Instantiate (rockLightPrefab, 
								                     startPosition, 
								                     Quaternion.Euler (270, 270, 0));
			break;
		case RockWeight.ROCKWEIGHT_MEDIUM:
			weightShootStrengthMultiplier = 1f;
			currentRock = (GameObject)Instantiate (rockNormalPrefab, 
								                      startPosition, 
								                      Quaternion.Euler (270, 270, 0));
			break;
		case RockWeight.ROCKWEIGHT_HEAVY:
			weightShootStrengthMultiplier = 7f;
			currentRock = (GameObject)Instantiate (rockHeavyPrefab, 
								                       startPosition, 
								                       Quaternion.Euler (270, 270, 0));
			break;
		}

		RockScript rockScript = currentRock.GetComponent<RockScript> ();
		rockScript.SetRockColour ();
		rockScript.SetAsPlayerRock ();

		SetupNewRound ();
		gameGUIScript.BeginRound ();
		gameGUIScript.UpdateRockColours ();
		if (multiplayerManager.IsInMultiplayerGame) 
		{
			multiplayerTime = 60f;
		}
	}
	
	// Called when a rock goes into a hole
	public void RockEnterHole(GameObject rock)
	{
		// Only the player rock ends the level. Any other rock that falls in adds its bonus to the
		// score and is removed.
		if (rock == currentRock)
		{
			LevelFinished(true);
		}
		else
		{
			rock.GetComponent<RockScript>().CreateScorePopup (GameSettings.BLUEROCK_ENTER_HOLE_SCORE);
			score += GameSettings.BLUEROCK_ENTER_HOLE_SCORE;
		}

		// The player rock is destroyed here, but currentRock is not cleared. Later checks then
		// rely on Unity treating the destroyed object as null.
		Destroy (rock);
	}
	
	// Called when a rock hits a bomb
	public void RockHitBomb(GameObject bomb, GameObject rock)
	{
		mainCameraScript.DoShake ();
		gameGUIScript.PlayBombExplosionFX ();
		Destroy(bomb);
		Destroy(rock);
		// Waits 2.5 seconds before showing the result, so the explosion effects can play.
		gameStatus = GameStatus.JALDEZA_GAMESTATUS_BOMBHITDELAY;
		delayTime = 2.5f;
		sweepStrength = 0.0f;
	}

	public void RockNearHole()
	{
		if (!Singleton<SettingsManager>.Instance.IsTutorial6Finished) 
		{
			gameGUIScript.ShowTutorialScreen (6, null);
			Singleton<SettingsManager>.Instance.IsTutorial6Finished = true;
			Singleton<SettingsManager>.Instance.Save ();
		}
		StartCoroutine (flagScript.MoveUp ());
	}

	public void RockHitGold()
	{
		if (!Singleton<SettingsManager>.Instance.IsTutorial3Finished) 
		{
			gameGUIScript.ShowTutorialScreen (3, null);
			Singleton<SettingsManager>.Instance.IsTutorial3Finished = true;
			Singleton<SettingsManager>.Instance.Save ();
		}
		gameGUIScript.PlayCollectGoldSFX ();
		goldCollected++;
	}

	public void RockCollidedWithWall(GameObject rock)
	{
		if (rock == currentRock) 
		{
			currentRock = null;
		}
		Destroy (rock);
	}

	// Function to determine if all rocks are idle
	private bool IsAllRocksStopped ()
	{
		GameObject[] rocks = GameObject.FindGameObjectsWithTag ("Rock");
		for (int i = 0; i < rocks.Length; i++) 
		{
			Rigidbody rb = rocks [i].GetComponent<Rigidbody> ();
			if (rb != null) 
			{
				if (rb.velocity.magnitude > 0.001f) 
				{
					return false;
				}
			}
		}
		return true;
	} // IsAllRocksStopped

	// Gradually adjust physics to produce more realistic behaviour
	private void CustomPhysics()
	{
		// Multiplier from the current broom type
		float broomMultiplier = 1f;
		switch (itemManager.CurrentBroomType)
		{
		case BroomType.BROOMTYPE_X1:
			broomMultiplier = 1f;
			break;
		case BroomType.BROOMTYPE_X2:
			broomMultiplier = 2f;
			break;
		case BroomType.BROOMTYPE_X4:
			broomMultiplier = 4f;
			break;
		case BroomType.BROOMTYPE_X6:
			broomMultiplier = 6f;
			break;
		}
		
		// Apply air drag/darcy equation, treated as being imposed on every rock
		GameObject[] rocks = GameObject.FindGameObjectsWithTag ("Rock");
		for (int i = 0; i < rocks.Length; i++)
		{
			// Stick with the enum state throughout the function to reduce overhead from component fetching
			RockScript script = rocks[i].GetComponent<RockScript>();
			RockWeight rockWeight;
			if(script != null)
			{
				rockWeight = script.Weight;
			}
			else
			{
				rockWeight = RockWeight.ROCKWEIGHT_MEDIUM;
			}

			Rigidbody rb = rocks[i].rigidbody;
			if (rb != null) 
			{
				// Air drag skew parameters
				float lowerBound = 3;
				float upperBound = 3;
				
				// Work out a "drag/dragCoefficient" appropriate to the velocity and apply it
				float dragCoefficient = 0f;
				
				// Lighter rocks have higher drag/dragCoefficients
				switch(rockWeight)
				{
				case RockWeight.ROCKWEIGHT_MEDIUM:
					// sweepStrength is capped at 10 in UpdateSweep, so this runs from 0.45 down to
					// 0.2. Sweeping lowers the drag base, which raises drag at speeds below 1 and
					// lowers it above 1.
					dragCoefficient = 0.45f - 0.025f * sweepStrength; // as little as 0.2f
					break;
				case RockWeight.ROCKWEIGHT_LIGHT:
					// This doubles a local multiplier that is set once before the loop, so every
					// light rock in the same frame doubles it again. Two light rocks under an x2
					// broom leave it at 8.
					broomMultiplier *= 2f;
					dragCoefficient = 0.45f - 0.025f * sweepStrength; 
					break;
				case RockWeight.ROCKWEIGHT_HEAVY:
					// Over the 0 to 10 sweep range this runs from 0.15 down to 0.1.
					dragCoefficient = 0.15f - 0.005f * sweepStrength; // as little as 0.1f
					break;
				}
								
				// Drag is dragCoefficient raised to the current speed, so with a coefficient below
				// 1 a faster rock gets less drag: at 0.45 the drag is 0.45 at speed 1 and about
				// 0.09 at speed 3. The clamp keeps it from going negative.
				rb.drag = Mathf.Clamp(Mathf.Pow(dragCoefficient, rb.velocity.magnitude), 0, float.MaxValue);
				rb.angularDrag = Mathf.Clamp(Mathf.Pow(dragCoefficient, rb.velocity.magnitude), 0, float.MaxValue);				
				
				// Apply to the current, moving rock
				if(rocks[i] == currentRock)
				{
					// Since there is dependence on sweepStrength, make the original path okay for 7, though barely there
					if(Mathf.Abs(rb.velocity.magnitude) > 0.2f)
					{
						// The magnitude applied to the acceleration vector
						float curlMagnitude = Mathf.Pow(10, -Mathf.Pow ((this.velocity.magnitude - lowerBound) / upperBound, 2))
							* (LevelManager.CurrentStage == StageType.CURRENT_STAGE_BAR ? sweepStrength / 3.0f : sweepStrength) 
							* broomMultiplier;
						
						
						// Add the deviational vector, separated for clarity
						float curlX = -sweepDirection.x * curlMagnitude * curlStrengthX;
						float curlZ = -sweepDirection.z * curlMagnitude * curlStrengthZ;

						switch(LevelManager.CurrentStage)
						{
						case StageType.CURRENT_STAGE_CARGOSHIP:
							rb.AddForce(new Vector3(curlX, 0, curlZ * broomMultiplier));
							break;
						case StageType.CURRENT_STAGE_BAR:
							rb.AddForce(new Vector3(curlX, 0, curlZ * broomMultiplier));
							break;
						case StageType.CURRENT_STAGE_SPACESHIP:
							// Increased sweep strength = reduced sweep strength curl effect overtime
							
							// Away from the hole
							float zSweepMagnitude = Mathf.Clamp (sweepStrength / 5.0f, -1.0f, 1.0f) * sweepDirection.z;
							accumulatedZSweep += Mathf.Abs (zSweepMagnitude);
							
							if(accumulatedZSweep > maxAccumulatedZSweep)
							{
								accumulatedZSweep = maxAccumulatedZSweep;
							}
							
							float sweepPenalisation = 1.0f - (accumulatedZSweep / maxAccumulatedZSweep) + 0.05f;
							
							rb.AddForce(new Vector3(curlX, 0, curlZ * sweepPenalisation * broomMultiplier));
							break;
						}
					}
				}
			}
		} // apply dragcoefficient to all rocks		
	} // CustomPhysics

	private float CircFunction(float speed)
	{
		// Returns 1 - sqrt(1 - (speed-1)^50). The 50th power stays near zero unless speed-1 is
		// close to ±1, so the result is about 0 for speeds between 0 and 2 and rises sharply near
		// the edges. Outside 0 to 2 the square root is of a negative number and gives NaN.
		return -1 * (Mathf.Sqrt (1 - Mathf.Pow (speed - 1, 50)) - 1);
	}
	
	private Vector3 GetRaycastOnPlane()
	{	
		Plane plane = new Plane(Vector3.up, 0);
		float distance;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		// First approach
		if(plane.Raycast(ray, out distance)) // point touches the floor
		{
			Vector3 target = ray.GetPoint(distance);
			return target;
		}
		// For use when setting a 0, 0 touch area
		else
		{
			// Raycast delegation of points around the 0, 0
			Plane frontPlane = new Plane (new Vector3 (1, 0, 0), new Vector3(1000, 0, 0));
			float frontDistance;
			if(frontPlane.Raycast(ray, out frontDistance)) // point touches the floor
			{
				Vector3 target = ray.GetPoint(frontDistance);
				return new Vector3(target.x, 0, target.z);
			}
		}
		
		Debug.Log ("Error with raycast");
		// A zero vector here is averaged into the sweep position, which pulls sweepDirection
		// toward the origin.
		return Vector3.zero;
	}

	private Vector3 GetMouseToIceSurface()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Only when there is a rock to aim from
		if(currentRock != null)
		{		
			Vector3 rockPositionSameY = new Vector3 (currentRock.transform.localPosition.x, 0, currentRock.transform.localPosition.z);
			
			// Normal aiming
			Plane plane = new Plane (Vector3.up, Vector3.zero);
			float distance;
			if(plane.Raycast(ray, out distance)) // point touches the floor
			{
				Vector3 target = ray.GetPoint(distance);
				
				// Inside the band -2 < z < 2 the raw floor point is used. Outside it, the aim is
				// cut back to the first hit on the obstacle layers along a 20-unit ray from the
				// rock.
				if(target.z > -2 && target.z < 2) // -2 and 2 signify the POSSIBLE BOUNDARIES
				{
					return target;
				}
				else
				{					
					Vector3 direction = (target - rockPositionSameY).normalized;
					return GetAimTarget(rockPositionSameY, rockPositionSameY + direction * 20f);
				}
			}
			else
			{
				// For use when pivoting the camera around the x = 13
				Plane frontPlane = new Plane (new Vector3 (1, 0, 0), new Vector3(1000, 0, 0));
				float frontDistance;
				if(frontPlane.Raycast(ray, out frontDistance)) // point touches the floor
				{
					Vector3 target = ray.GetPoint(frontDistance);

					// Aim to hole when clicked highly far away past the boundaries
					Vector3 direction = (new Vector3(target.x, 0, target.z) - rockPositionSameY).normalized;
					return GetAimTarget(rockPositionSameY, rockPositionSameY + direction * 20f);
				}
			}
		}
		return Vector3.zero;
	}

	private Vector3 GetAimTarget (Vector3 p1, Vector3 p2)
	{
		Ray ray = new Ray (p1, (p2 - p1).normalized);
		RaycastHit hit;
		// Only layers 8 to 12 block the aim line. A new blocking layer must be added here, or the
		// guide line will pass through it.
		int mask =  1 << 8
			| 1 << 9
			| 1 << 10
			| 1 << 11
			| 1 << 12;
		
		if (Physics.Raycast (ray, out hit, float.PositiveInfinity, mask)) 
		{
			return hit.point;
		}

		return p2;
	}

	private float GetAngle(Vector3 source, Vector3 target)
	{		
		float zOffset = (target.z - source.z) * aimSensitivityZ;
		float xOffset = (target.x - source.x) * aimSensitivityX;
		
		float hypotenuse = Mathf.Sqrt (Mathf.Pow (zOffset, 2) + Mathf.Pow (xOffset, 2));
		
		// Angle in degrees measured from the scaled Z axis. Because both axes share the same
		// sensitivity, the scaling cancels out. If source equals target, the hypotenuse is 0 and
		// the result is NaN.
		float angle = Mathf.Rad2Deg * Mathf.Asin (xOffset / hypotenuse);

		return angle;
	}

	private void UpdateSweep()
	{
		// Data structure queue processing and updating sweepStrength
		Vector3 currentMousePosition = Input.mousePosition;
		// Rolling window of the last 20 frames of mouse movement, in pixels divided by 10. The
		// average becomes sweepStrength, so holding the pointer still drops it to 0 within 20
		// frames.
		sweepQueue.Add (Vector3.Distance(currentMousePosition, lastMousePosition) / (10));
		if (sweepQueue.Count > 20) 
		{
			sweepQueue.RemoveAt (0);
		}

		// Sweep positions use the same 20-frame window. Their average is the point the sweep
		// pushes away from.
		sweepPosition.Add (GetRaycastOnPlane ());
		if (sweepPosition.Count > 20) 
		{
			sweepPosition.RemoveAt (0);
		}

		float sum = 0;
		Vector3 pos = Vector3.zero;
		for (int i = 0; i < sweepQueue.Count; i++) 
		{
			sum += sweepQueue[i];
		}
		sweepStrength = sum / sweepQueue.Count;

		// Bound the sweepStrength
		if (sweepStrength > 10f) 
		{
			sweepStrength = 10f;
		}

		for (int i = 0; i < sweepPosition.Count; i++) 
		{
			pos += sweepPosition [i];
		}
		pos /= sweepPosition.Count;

		lastMousePosition = currentMousePosition;

		// Updates technical variables
		if (currentRock != null) 
		{
			sweepDirection = (currentRock.transform.localPosition - pos).normalized;
		} 
		else
		{
			sweepDirection = Vector3.zero;
		}

		gameGUIScript.SetScrubGradient (sweepStrength / 10f);

		// Updates graphics
		sweepParticles.transform.localPosition = currentRock.transform.localPosition + -sweepDirection * 0.5f;
	}

	private bool IsMouseOverAimingZone()
	{
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		Plane plane = new Plane (Vector3.up, Vector3.zero);
		float distance;
		if(plane.Raycast(ray, out distance)) // point touches the floor
		{
			Vector3 target = ray.GetPoint(distance);
			
			if(target.z > -2 && target.z < 2) // -2 and 2 signify the POSSIBLE BOUNDARIES
			{
				mouseStartAim = target;
				return true;
			}
		}
		return false;
	}

	private void Tutorial2Popup()
	{
		gameGUIScript.ShowTutorialScreen (2, null);
		Singleton<SettingsManager>.Instance.IsTutorial2Finished = true;
		Singleton<SettingsManager>.Instance.Save ();
	}

	// Program status updater
	private void Update()
	{
		if (multiplayerManager.IsInMultiplayerGame) 
		{
			multiplayerTime -= Time.deltaTime;
			if(multiplayerTime <= 0)
			{
				multiplayerTime = 0;
				// When the timer hits 0 the level ends unholed. LevelFinished sets LEVELEND
				// itself, so each later frame at 0 returns from it at once.
				LevelFinished(false);
			}
			gameGUIScript.TimeText.GetComponent<TextMesh>().text = multiplayerTime.ToString("0");
			if (multiplayerManager.OtherPlayerLeft && !gameGUIScript.RageQuitScreen.activeSelf) 
			{
				gameStatus = GameStatus.JALDEZA_GAMESTATUS_LEVELEND;
				gameGUIScript.ShowRageQuitScreen();
			}
		}

		if(gameStatus == GameStatus.JALDEZA_GAMESTATUS_CAMERAPANNING)
		{
			if(!gameGUIScript.IsPanning)
			{
				gameStatus = GameStatus.JALDEZA_GAMESTATUS_AIMING;

				if (!Singleton<SettingsManager>.Instance.IsTutorial1Finished) 
				{
					gameGUIScript.ShowTutorialScreen (1, Tutorial2Popup);
					Singleton<SettingsManager>.Instance.IsTutorial1Finished = true;
					Singleton<SettingsManager>.Instance.Save ();
				}
				else if (!Singleton<SettingsManager>.Instance.IsTutorial4Finished &&
				    GameObject.FindGameObjectsWithTag("Obstacle").Length != 0) 
				{
					gameGUIScript.ShowTutorialScreen (4, null);
					Singleton<SettingsManager>.Instance.IsTutorial4Finished = true;
					Singleton<SettingsManager>.Instance.Save ();
				}
			}
		}
		else if(!isPaused)
		{
			// Custom physics interpolations
			CustomPhysics ();

			if(gameGUIScript.CheckMinimapTouch())
			{
				if(currentRock != null)
				{
					mainCamera.transform.localPosition = currentRock.transform.localPosition + cameraOffset;
				}
			}
			else if(gameStatus == GameStatus.JALDEZA_GAMESTATUS_AIMING)
			{
				if(Input.GetButtonDown("Fire1"))
				{
					if(IsMouseOverAimingZone())
					{
						isAiming = true;
						lineRenderer.enabled = true;
					}
				}

				// Check for aiming
				else if(isAiming && Input.GetButton("Fire1"))
				{
					// The aim angle comes only from the horizontal screen position, at 0.15
					// degrees per pixel from the centre, clamped to ±90. The drag distance sets
					// only the strength.
					aimRotation = Mathf.Clamp((Input.mousePosition.x - Screen.width * 0.5f) * 0.15f, 
					                          -90f, 
					                          90f);

					Vector3 mouseAimPosition = GetRaycastOnPlane();
					float z = mouseAimPosition.z - mouseStartAim.z;
					float x = mouseAimPosition.x - mouseStartAim.x;

					// Bounds hypotenuse value to make speed the strongest possible
					float hypotenuse = Mathf.Sqrt(Mathf.Pow (z, 2) + Mathf.Pow (x, 2));
					if (hypotenuse > 3f)
					{
						hypotenuse = 3f;
					}
					if (hypotenuse < 0.5f)
					{
						hypotenuse = 0.5f;
					}

					// Drag length is clamped to 0.5 to 3 world units and mapped linearly onto the
					// minStrength to maxStrength range. For example, a length of 1.75 gives 4000 +
					// 0.5 × 1000 = 4500.
					shootStrength = minStrength + ((hypotenuse - 0.5f) / 2.5f * (maxStrength - minStrength));
					gameGUIScript.SetAimStrengthGradient((hypotenuse - 0.5f) / 2.5f);
					Vector3 direction = new Vector3 (Mathf.Cos (Mathf.Deg2Rad * aimRotation), 0, Mathf.Sin (-Mathf.Deg2Rad * aimRotation));

					// Custom aiming projectile while dragging, updates aim line in Update method
					if (currentRock != null)
					{
						Vector3 target = GetAimTarget (new Vector3 (currentRock.transform.localPosition.x, 
						                                               0, 
						                                               currentRock.transform.localPosition.z), 
						                              new Vector3 (currentRock.transform.localPosition.x, 
						             0, 
						             currentRock.transform.localPosition.z) + direction * 20f);

						lineRenderer.SetPosition (0, new Vector3 (currentRock.transform.localPosition.x, 
						                                          0, 
						                                          currentRock.transform.localPosition.z));

						lineRenderer.SetPosition (1, new Vector3 (target.x, 
						                                          0, 
						                                          target.z));

						gameGUIScript.SetMinimapZoom (target);
					}
				}

				// Check for release
				else if(isAiming && Input.GetButtonUp("Fire1"))
				{
					isAiming = false;

					// A release at the minimum drag length is not counted as a shot. No force is
					// applied and no shot is used.
					if(shootStrength != minStrength)
					{
						// Throw the rock along the aim line
						float sinAngle = Mathf.Sin(Mathf.Deg2Rad * aimRotation);
						float cosAngle = Mathf.Cos(Mathf.Deg2Rad * aimRotation);
						
						initialForce = new Vector3(cosAngle * shootStrength * weightShootStrengthMultiplier, 
						                           0, 
						                           -sinAngle * shootStrength * weightShootStrengthMultiplier);
						currentRock.rigidbody.AddForce(initialForce);

						// Setting a small velocity after AddForce stops the stopped-rock checks
						// from firing in the same frame, before physics has applied the force. The
						// spin scales with strength, for example 4.5 at strength 4500.
						currentRock.rigidbody.velocity = new Vector3 (0.1f, 0, 0);
						currentRock.rigidbody.angularVelocity = new Vector3 (0, 0.001f * shootStrength, 0);
						gameGUIScript.SetAimStrengthGradient(0.0f);

						shotsRemaining--;
						lastMousePosition = Input.mousePosition;
						gameStatus = GameStatus.JALDEZA_GAMESTATUS_SHOOT;

						if (!Singleton<SettingsManager>.Instance.IsTutorial5Finished) 
						{
							gameGUIScript.ShowTutorialScreen (5, null);
							Singleton<SettingsManager>.Instance.IsTutorial5Finished = true;
							Singleton<SettingsManager>.Instance.Save ();
						}
					}

					lineRenderer.enabled = false;
				}
			}
			else if(gameStatus == GameStatus.JALDEZA_GAMESTATUS_SHOOT)
			{
				// Shooting state
				
				if(currentRock != null)
				{
					// Camera
					mainCamera.transform.localPosition = currentRock.transform.localPosition + cameraOffset;

					// Past x = 13.7 the rock counts as over the far end. This is only acted on
					// once the rocks stop, as a failed level.
					if(currentRock.transform.localPosition.x > 13.7)
					{
						isGameOver = true;
					}

					UpdateSweep ();
				}
			}
			else if(gameStatus == GameStatus.JALDEZA_GAMESTATUS_BOMBHITDELAY)
			{
				delayTime -= Time.deltaTime;
				if(delayTime <= 0)
				{
					if(multiplayerManager.IsInMultiplayerGame)
					{
						LevelFinished(false);
					}
					else
					{
						gameStatus = GameStatus.JALDEZA_GAMESTATUS_LEVELEND;
						gameGUIScript.ShowHitBombScreen ();
					}
				}
			}

			// current rock is stopped if within a timeframe of 1 second
			if (currentRock != null &&
			    gameStatus == GameStatus.JALDEZA_GAMESTATUS_SHOOT) 
			{
				// The timer starts the first frame the rock is still and starts over if the rock
				// moves again, so the 1-second limit counts one unbroken stop.
				if (currentRock.GetComponent<Rigidbody>().velocity.magnitude < 0.001f) 
				{
					if (!rockStoppedTimerActive) 
					{
						rockStoppedTimerActive = true;
						rockStoppedTimer = 0.0f;
					} 
					else
					{
						rockStoppedTimer += Time.deltaTime;
					}
				} 
				else
				{
					rockStoppedTimerActive = false;
				}
			} // rock stopped timer

			// game checks for level finished / ended here
			if(gameStatus == GameStatus.JALDEZA_GAMESTATUS_SHOOT)
			{
				// for when the rock falls into the hole, level is finish: check at each update to let not the slightest moment of level finishing go uncaught
				if(IsAllRocksStopped() || rockStoppedTimer >= 1.0f)
				{
					rockStoppedTimerActive = false;
					rockStoppedTimer = 0.0f;

					// Level finished: the rock went over the far end or was lost to a wall
					if(currentRock == null || isGameOver)
					{
						LevelFinished(false);
					}
					// Do another round
					else if(shotsRemaining != 0)
					{
						SetupNewRound();
					}
					// Level failed
					else
					{
						if(multiplayerManager.IsInMultiplayerGame)
						{						
							LevelFinished(false);
						}
						else
						{
							gameStatus = GameStatus.JALDEZA_GAMESTATUS_LEVELEND;
							gameGUIScript.ShowLevelFailedScreen();
						}
					}
				}
			} // check if level is finish or round played is up
			// Stores the velocity vector of the active rock for use in CustomPhysics
			if(currentRock != null)
			{
				velocity = currentRock.GetComponent<Rigidbody>().velocity;
			}
			gameGUIScript.UpdateScore(score);
		}
	}

	public GameObject CurrentRock
	{
		get{ return currentRock;}
	}

	public uint Score
	{
		get{ return score;}
		set{ score = value;}
	}

	internal GameStatus GameStatus
	{
		get { return gameStatus; }
	}

	internal int ShotsRemaining
	{
		get { return shotsRemaining; }
	}

	internal Vector3 TargetCameraPosition
	{
		get { return currentRock.transform.localPosition + cameraOffset; }
	}

	internal bool IsPaused
	{
		get { return isPaused; }
	}

	internal int GoldCollected
	{
		get { return goldCollected; }
	}

	internal LevelManager LevelManager
	{
		get { return levelManager; }
	}
}
