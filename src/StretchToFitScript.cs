using UnityEngine;

public class StretchToFitScript : MonoBehaviour
{
	void Start ()
	{
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            // Scales the sprite to cover the whole screen, whatever its aspect ratio.
            Vector3 spriteSize = spriteRenderer.sprite.bounds.size;
            transform.localScale = new Vector3(Singleton<ResolutionManager>.Instance.Width / spriteSize.x,
                                               2f * Singleton<ResolutionManager>.Instance.Top / spriteSize.y, 1f);
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
	}
}
