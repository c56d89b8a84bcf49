using System;
using UnityEngine;

public class NearFlagTriggerScript : MonoBehaviour 
{
	private MainGame mainGameScript;
	
	// Use this for initialization
	void Start () 
	{
		mainGameScript = GameObject.Find("Scripts").GetComponent<MainGame>();
	}
	
	void OnTriggerEnter(Collider collision) 
	{
		
		// has to be the current player's rock
		
		if (collision.gameObject.tag.Equals("Rock") && collision.gameObject == mainGameScript.CurrentRock)
		{
			mainGameScript.RockNearHole();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
