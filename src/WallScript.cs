/*
 * Starts an endless linear back-and-forth iTween movement for walls marked as moving. The wall
 * moves along y for UpDown or along x for LeftRight, covering distance at speed. Initialize is not
 * a Unity message, so it must be called for the motion to start.
 */
using UnityEngine;

public class WallScript : MonoBehaviour
{
	public bool isMoving;
	
	// sideways - left to right
	public MoveDirection moveDirection = MoveDirection.LeftRight;
	public float distance;
	public float speed;
	
	internal void Initialize ()
	{
		if (isMoving)
		{
			// Any other MoveDirection value leaves the wall still.
			if (moveDirection == MoveDirection.UpDown)
			{
				// pingPong reverses at each end, so the wall travels distance and returns,
				// repeating.
				iTween.MoveBy(gameObject,iTween.Hash("y",distance,"speed",speed,
			                                     	"loopType",iTween.LoopType.pingPong,"easeType",iTween.EaseType.linear));
			}
			else if (moveDirection == MoveDirection.LeftRight)
			{
				iTween.MoveBy(gameObject,iTween.Hash("x",distance,"speed",speed,
			                                     	"loopType",iTween.LoopType.pingPong,"easeType",iTween.EaseType.linear));
				
			}
		}	
	}
	
}
