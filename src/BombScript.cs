/*
 * Makes a bomb react to the rock that MainGame reports as current. Entering its trigger starts the
 * bomb flashing between two materials in Update, and leaving stops the flashing and restores the
 * plain material. A solid collision reports the hit to MainGame, spawns the explosion effect and
 * destroys the bomb.
 */
using System;
using UnityEngine;

public class BombScript : MonoBehaviour {
	
	private MainGame mainGameScript;
	
	public GameObject explosion;
	
	public Material bombMaterial;
	public Material bombFlashMaterial;
	
	// flashing
	private bool isFlashing;
	private float flashDelta;
	private bool flashTexture;
	
	// Use this for initialization
	void Start () 
	{
		// Requires a scene object named Scripts with a MainGame component, looked up once in
		// Start.
		mainGameScript = GameObject.Find("Scripts").GetComponent<MainGame>();
		
		isFlashing = false;
		flashDelta = 0;
		flashTexture = false;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag.Equals("Rock"))
		{
			// Other rocks pass through or bounce off without effect; only the current rock
			// triggers the explosion.
			if (collision.gameObject == mainGameScript.CurrentRock)
			{
				// notify
				mainGameScript.RockHitBomb(gameObject, collision.gameObject);
				
				// explosion particle effect
				if (explosion != null)
					Instantiate(explosion, gameObject.transform.position, Quaternion.Euler(new Vector3(90, 0.1f, 0)));
				
				// destroy this
				Destroy(gameObject);
			}
		}
	}
	
	void OnTriggerEnter(Collider collision) 
	{
		if (collision.gameObject.tag.Equals("Rock"))
		{
			if (collision.gameObject == mainGameScript.CurrentRock)
			{
				isFlashing = true;
			}
		}
	}
	
	void OnTriggerExit(Collider collision)
	{
		if (collision.gameObject.tag.Equals("Rock"))
		{
			if (collision.gameObject == mainGameScript.CurrentRock)
			{
				isFlashing = false;
				// Flashing can stop on a flash frame, so the plain material is set again here.
				renderer.material = bombMaterial;
			}
		}
	}
	
	void SetTexture()
	{
		if (flashTexture)
			renderer.material = bombFlashMaterial;
		else
			renderer.material = bombMaterial;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isFlashing)
		{
			flashDelta += Time.deltaTime;
			
			// Toggles every quarter second; subtracting instead of zeroing keeps the overshoot,
			// e.g. three frames of 0.1 reach 0.3, toggle, and carry 0.05.
			if (flashDelta > 0.25f)
			{
				flashDelta -= 0.25f;
				flashTexture = !flashTexture;
				
				SetTexture();				
			}
		}
	}
}
