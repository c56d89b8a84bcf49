/*
 * Shows a flag in a material chosen by LevelManager.CurrentLevel and lifts it once per round.
 * Awake records the starting local position. MoveUp stops any running tween, snaps back to that
 * position, waits briefly, then moves up 8 units linearly. Reset restores the position and clears
 * isLifted so MoveUp can lift again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlagScript : MonoBehaviour 
{
	public Material[] flagMaterial;
	
	Vector3 originalPosition;
	
	bool isLifted;
	
	// Use this for initialization
	void Awake () 
	{
		originalPosition = gameObject.transform.localPosition;
		
		isLifted = false;
	}
	
	public void SetFlagMaterial()
	{
		int level = LevelManager.CurrentLevel;
		// Levels past the array's end fall back to the first material if one exists, e.g. level 5
		// with three materials uses index 0.
		if (level < flagMaterial.Length)
		{
			renderer.material = flagMaterial[level];
		}
		else if (flagMaterial.Length > 0 && flagMaterial[0] != null)
		{
			renderer.material = flagMaterial[0];
		}
	}
	
	internal void Reset ()
	{
		gameObject.transform.localPosition = originalPosition;
		
		isLifted = false;
	}
	
	internal IEnumerator MoveUp()
	{	
		if(!isLifted)
		{
			// stop here, start here
			iTween.Stop(gameObject);
			gameObject.transform.localPosition = originalPosition;
			
			// Starts the new tween on a later frame, after the stop and the snap back.
			yield return new WaitForSeconds(0.0001f);
		
			iTween.MoveBy(gameObject,iTween.Hash("y",8f,"easetype",iTween.EaseType.linear));
			isLifted = true;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
