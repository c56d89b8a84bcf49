using System;
using UnityEngine;

public class MainCameraScript : MonoBehaviour 
{
	bool isShaking;
	float shakeDecay;
	float shakeIntensity;
	
	Vector3 originalPos;
	Quaternion originalRot;
	
	// Use this for initialization
	void Start () 
	{
		isShaking = false;
		
		originalPos = gameObject.transform.localPosition;
		
		originalRot = gameObject.transform.localRotation;
	}
	
	public void StopShaking()
	{
		if (isShaking)
		{
			// stop shake
			isShaking = false;
			
			transform.localPosition = originalPos;
			transform.localRotation = originalRot;
			
			shakeIntensity = 0;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (shakeIntensity > 0)
		{
			// Jitters each rotation component by up to 0.2 times the intensity; starting at 0.05
			// with decay 0.03 per second, the shake lasts about 1.7 s.
			transform.localRotation = new Quaternion(
				originalRot.x + UnityEngine.Random.Range (-shakeIntensity,shakeIntensity) * .2f,
				originalRot.y + UnityEngine.Random.Range (-shakeIntensity,shakeIntensity) * .2f,
				originalRot.z + UnityEngine.Random.Range (-shakeIntensity,shakeIntensity) * .2f,
				originalRot.w + UnityEngine.Random.Range (-shakeIntensity,shakeIntensity) * .2f);
			
			shakeIntensity -= shakeDecay * Time.deltaTime;
		}
		else if (isShaking) 
		{
			
			transform.localPosition = originalPos;
			transform.localRotation = originalRot;
			
			isShaking = false;
			
			shakeIntensity = 0;
		} 
	}
	
	public void DoShake()
	{
		// Position is recaptured on each shake. Rotation is recaptured when no shake is running,
		// as a running one has jittered it.
		originalPos = gameObject.transform.localPosition;
		if (!isShaking)
		{
			originalRot = gameObject.transform.localRotation;
		}
		
		shakeIntensity = 0.05f;
		shakeDecay = 0.03f;
		
		isShaking = true;
	}
}
