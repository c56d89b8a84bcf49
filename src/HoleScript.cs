using System;
using UnityEngine;

public class HoleScript : MonoBehaviour 
{
	private MainGame mainGameScript;
	
	// Use this for initialization
	void Start () 
	{
		mainGameScript = GameObject.Find("Scripts").GetComponent<MainGame>();
	}

	void OnTriggerEnter(Collider collider) 
	{
		// Any rock entering the hole is reported, not only the current player's rock.
		if (collider.gameObject.tag.Equals("Rock"))
		{
			mainGameScript.RockEnterHole(collider.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
