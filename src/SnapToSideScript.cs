/*
 * At start, moves the object along x so that its renderer sits distance units in from the left or
 * right screen edge given by ResolutionManager, keeping y and z. Half the width is used because
 * the position is the renderer's centre: left -5, width 2 and distance 0.5 give x -3.5. Other side
 * values leave the position unchanged.
 */
using UnityEngine;

class SnapToSideScript : MonoBehaviour
{
    public SnapSide side;
    public float distance;

    // Use this for initialization
	void Start ()
	{
        float width = renderer.bounds.size.x;
	
        // Get the edges of the screen
        switch (side)
        {
            case SnapSide.Left:
                float left = Singleton<ResolutionManager>.Instance.Left;
                transform.localPosition = new Vector3(left + (width * 0.5f) + distance, transform.localPosition.y, transform.localPosition.z);
                break;
            case SnapSide.Right:
                float right = Singleton<ResolutionManager>.Instance.Right;
                transform.localPosition = new Vector3(right - (width * 0.5f) - distance, transform.localPosition.y, transform.localPosition.z);
                break;
        }

	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
