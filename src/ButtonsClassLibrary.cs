using UnityEngine;

public delegate void ButtonPressEvent(object sender, ButtonPressEventArgs args);

public enum ButtonStatus
{
	/// <summary>
	/// BUTTONDEFAULT is 0, so an unset ButtonStatus field reads as default.
	/// </summary>
	BUTTONSTATUS_BUTTONDEFAULT,
	BUTTONSTATUS_BUTTONOVER,
	BUTTONSTATUS_BUTTONTOGGLED,
	BUTTONSTATUS_BUTTONTOGGLEDOVER
}
