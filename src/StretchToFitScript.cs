using UnityEngine;

public class StretchToFitScript : MonoBehaviour
{
	void Start ()
	{
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
	}
}
