/*
 * Drives one rock: it paints the top red for the player's rock, and it picks the bottom material
 * and weight from ItemManager's current design. A rock that is not MainGame's current rock earns
 * points with a floating popup when it hits a Rock or Gold object. Sparks appear for rock-on-rock
 * hits and for the current rock striking a Wall or Box.
 */
using System;
using UnityEngine;

public class RockScript : MonoBehaviour 
{
	private MainGame mainGame;
	
	/// <summary>
	/// One shared scene effect, moved to each contact point before emitting.
	/// </summary>
	private GameObject sparks;
	
	public GameObject popupText;
	public int particleEmitAmount;
	
	public Material defaultSkin;
	public Material tronSkin;
	public Material offroadSkin;
	public Material metalSkin;
	
	public Material topRedSkin;
	
	RockWeight weight;
	
	// Use this for initialization
	void Start () 
	{
		mainGame = GameObject.Find("Scripts").GetComponent<MainGame>();
		
		sparks = GameObject.Find("SparkParticleEffect");
	}
	
	internal void SetAsPlayerRock ()
	{
		// set it to red/top
		gameObject.transform.FindChild("RockTop").renderer.material = topRedSkin;
	}
	
	internal void SetRockColour ()
	{
		// A design outside these cases leaves the material and weight unchanged.
		switch (Singleton<ItemManager>.Instance.CurrentRockDesign)
		{
		case RockDesign.ROCKCOLOUR_NORMAL:
			
			// set to grey
			gameObject.transform.FindChild("RockBottom").renderer.material = defaultSkin;
			
			weight = RockWeight.ROCKWEIGHT_MEDIUM;
			break;
		case RockDesign.ROCKCOLOUR_TRON:
			
			// set to neon blue
			gameObject.transform.FindChild("RockBottom").renderer.material = tronSkin;
			
			weight = RockWeight.ROCKWEIGHT_LIGHT;
			break;
		case RockDesign.ROCKCOLOUR_METAL:
			
			// set to greyish blue
			gameObject.transform.FindChild("RockBottom").renderer.material = metalSkin;
			
			weight = RockWeight.ROCKWEIGHT_HEAVY;
			break;
		case RockDesign.ROCKCOLOUR_OFFROAD:
			
			// set to green yonder
			gameObject.transform.FindChild("RockBottom").renderer.material = offroadSkin;
			
			weight = RockWeight.ROCKWEIGHT_MEDIUM;
			break;
		}
	}
	
	
	
	void OnCollisionEnter(Collision collision) 
	{
		// Only the first contact point is used for position and for the other object's tag.
		ContactPoint contact = collision.contacts[0];
		
		// Contacts with objects on layer 10 are ignored entirely.
		if (contact.otherCollider.gameObject.layer != 10 )
		{
			// Skips hits before Start has found MainGame or while there is no current rock.
			if( mainGame != null && mainGame.CurrentRock != null)
			{
				
				string otherTag = contact.otherCollider.gameObject.tag;
				
				// Both rocks in a collision get this call; only the one that is not current adds
				// score, so points are not counted twice for the current rock.
				if( this.gameObject != mainGame.CurrentRock )
				{
					// rock hit by non-current player rock
					if(otherTag.Equals("Rock"))
					{
						// update score for this rock
						CreateScorePopup(GameSettings.ROCK_HIT_ROCK_SCORE);
						
						// update score
						mainGame.Score += GameSettings.ROCK_HIT_ROCK_SCORE;
						
						// do particle effect
						if (sparks != null)
						{
							sparks.transform.position = contact.point;
						
							sparks.particleSystem.Emit(particleEmitAmount);
						}
					}
					else if (otherTag.Equals("Gold"))
					{
						// do more score
						CreateScorePopup(GameSettings.ROCK_HIT_GOLD_SCORE);
						
						mainGame.Score += GameSettings.ROCK_HIT_GOLD_SCORE;
					}
				
				}
				else
				{
					// The current rock scores nothing from contacts; it only shows sparks on walls
					// and boxes.
					if(otherTag.Equals("Wall") || otherTag.Equals("Box"))
					{
						// do particle effect
						if (sparks != null)
						{
							sparks.transform.position = contact.point;
						
							sparks.particleSystem.Emit(particleEmitAmount);
						}
						
					}
				}
			}
		}
		
	}
	
	
	internal void CreateScorePopup (uint score)
	{
		// create score var
		Vector3 textPos = new Vector3 (gameObject.transform.position.x,gameObject.transform.position.y + 1,gameObject.transform.position.z);
		// Points from the camera toward the text, so LookRotation aligns the popup with the
		// camera's line of sight.
		Vector3 targetPos = textPos - Camera.main.transform.position;
		Quaternion textRot = Quaternion.LookRotation (targetPos) * Quaternion.Euler (180, 180, 180);
		
		GameObject popup = (GameObject) Instantiate (popupText, textPos, textRot);			
		
		popup.GetComponent<TextMesh>().text = score.ToString();
	}
	
	
	public void CollidedWithWall()
	{
		mainGame.RockCollidedWithWall(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	/// <summary>
	/// Holds the value last set by SetRockColour.
	/// </summary>
	internal RockWeight Weight 
	{
		get { return weight; }
	}
	
}
