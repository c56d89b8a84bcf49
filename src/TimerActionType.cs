/*
* TimerActionType.cs
* Includes the enum TimerActionType
*/

public enum TimerActionType
{
	/// <summary>
	/// DESTROY is 0 and is the value of an unset TimerActionType.
	/// </summary>
	TIMERACTION_DESTROY,
	TIMERACTION_HIDE,
	TIMERACTION_SLIDE
}
