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

/// <summary>
/// Carries the number a button hands to its handlers, such as the tutorial number.
/// </summary>
public class ButtonPressEventArgs : System.EventArgs
{
	private int n;

	public ButtonPressEventArgs(int n)
	{
		this.n = n;
	}

	public int N
	{
		get { return n; }
	}
}

/// <summary>
/// A sprite button: a press shows the over sprite, and a release on the selected button does
/// DoAction, which raises ButtonPressEvent with EventArgs. Leaving the button drops the press.
/// </summary>
public class ButtonScript : MonoBehaviour
{
	public Sprite buttonDefaultSprite;
	public Sprite buttonOverSprite;
	public Sprite buttonToggledSprite;
	public Sprite ButtonToggledOverSprite;

	public event ButtonPressEvent ButtonPressEvent;

	protected bool isSelected;
	protected ButtonStatus buttonStatus;
	private ButtonPressEventArgs eventArgs;

	internal ButtonPressEventArgs EventArgs
	{
		get { return eventArgs; }
		set { eventArgs = value; }
	}

	internal ButtonStatus ButtonStatus
	{
		get { return buttonStatus; }
		set
		{
			buttonStatus = value;
			if (buttonStatus == ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED)
			{
				SetSprite(buttonToggledSprite);
			}
			else if (buttonStatus == ButtonStatus.BUTTONSTATUS_BUTTONDEFAULT)
			{
				SetSprite(buttonDefaultSprite);
			}
		}
	}

	private void SetSprite(Sprite sprite)
	{
		SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null && sprite != null)
		{
			spriteRenderer.sprite = sprite;
		}
	}

	/// <summary>
	/// Puts the button back to its resting state and raises the press event.
	/// </summary>
	internal virtual void DoAction()
	{
		Release();

		if (ButtonPressEvent != null)
		{
			ButtonPressEvent(this, eventArgs);
		}
	}

	private void Release()
	{
		isSelected = false;
		switch (buttonStatus)
		{
			case ButtonStatus.BUTTONSTATUS_BUTTONOVER:
				ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONDEFAULT;
				break;
			case ButtonStatus.BUTTONSTATUS_BUTTONTOGGLEDOVER:
				ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED;
				break;
		}
	}

	void OnMouseDown()
	{
		isSelected = true;
		switch (buttonStatus)
		{
			case ButtonStatus.BUTTONSTATUS_BUTTONDEFAULT:
				buttonStatus = ButtonStatus.BUTTONSTATUS_BUTTONOVER;
				SetSprite(buttonOverSprite);
				break;
			case ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED:
				buttonStatus = ButtonStatus.BUTTONSTATUS_BUTTONTOGGLEDOVER;
				SetSprite(ButtonToggledOverSprite);
				break;
		}
	}

	void OnMouseUp()
	{
		if (isSelected)
		{
			DoAction();
		}
	}

	void OnMouseExit()
	{
		Release();
	}
}
