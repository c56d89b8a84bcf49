/// <summary>
/// Used to support Slide To Unlock menu items. Has no effect on other menus.
/// </summary>

public enum MenuState
{
	/// <summary>
	/// Waiting is 0 and is the value of an unset MenuState.
	/// </summary>
	MenuState_Waiting,
	MenuState_TrackingTouch,
	MenuState_Focusing
}
