using UnityEngine;

/// <summary>
/// The screen's edges in the 2D UI's world units. The UI camera keeps Unity's default orthographic
/// size of 5, so the screen is 10 units high and its width follows the aspect ratio.
/// </summary>
internal class ResolutionManager : Singleton<ResolutionManager>
{
	internal float Top
	{
		get { return 5f; }
	}

	internal float Width
	{
		get { return 2f * Top * Screen.width / Screen.height; }
	}

	internal float Left
	{
		get { return -Width / 2f; }
	}

	internal float Right
	{
		get { return Width / 2f; }
	}
}
