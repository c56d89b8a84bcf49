/*
 * Extends ButtonScript with a store mode of not owned, equip or equipped, each choosing the sprite
 * shown at rest and while pressed. SetNotOwned, SetEquip and SetEquipped set the mode and sprite.
 * Only SetEquip leaves the button enabled, so the mouse handlers respond in equip mode or before
 * any Set call, as buttonEnabled starts true. A press marks the button selected and shows the
 * pressed sprite. A release while still selected runs DoAction, which runs the base action and
 * then restores the resting sprite. Leaving the collider clears the selection and restores it too.
 */
using UnityEngine;

public class StoreButtonScript : ButtonScript
{
    public Sprite equipSprite;
    public Sprite equipPressedSprite;
    public Sprite equippedSprite;
    
    /// <summary>
    /// Chooses the sprite for each state; its value before any Set call is the enum's default.
    /// </summary>
    StoreButtonType storeButtonType;
    bool buttonEnabled = true;

	void Start ()
	{
	}

    void OnMouseUp()
    {
        if (buttonEnabled)
        {
            // A release counts only if the pointer has not left since the press, because
            // OnMouseExit clears isSelected.
            if (isSelected)
            {
                DoAction();
            }
        }
    }
	
	void Update ()
	{
	
	}

    /// <summary>
    /// Also reached through ButtonScript when SlidingMenuGrid handles a tap; the sprite change
    /// follows the base action.
    /// </summary>
    internal override void DoAction()
    {
        base.DoAction();
        switch (storeButtonType)
        {
            case StoreButtonType.NOT_OWNED:
                gameObject.GetComponent<SpriteRenderer>().sprite = buttonDefaultSprite;
                break;
            case StoreButtonType.EQUIP:
                gameObject.GetComponent<SpriteRenderer>().sprite = equipSprite;
                break;
            case StoreButtonType.EQUIPPED:
                gameObject.GetComponent<SpriteRenderer>().sprite = equippedSprite;
                break;
        }
    }

    void OnMouseDown()
    {
        if (buttonEnabled)
        {
            isSelected = true;
            // Only the default and toggled statuses react; any other status leaves both the status
            // and the sprite as they are.
            switch (buttonStatus)
            {
                case global::ButtonStatus.BUTTONSTATUS_BUTTONDEFAULT:
                    buttonStatus = global::ButtonStatus.BUTTONSTATUS_BUTTONOVER;
                    switch (storeButtonType)
                    {
                        case StoreButtonType.NOT_OWNED:
                            gameObject.GetComponent<SpriteRenderer>().sprite = buttonOverSprite;
                            break;
                        case StoreButtonType.EQUIP:
                            gameObject.GetComponent<SpriteRenderer>().sprite = equipPressedSprite;
                            break;
                        case StoreButtonType.EQUIPPED:
                            gameObject.GetComponent<SpriteRenderer>().sprite = equippedSprite;
                            break;
                    }
                    break;
                // The toggled case ignores the store mode and keeps the current sprite if
                // ButtonToggledOverSprite is null.
                case global::ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED:
                    buttonStatus = global::ButtonStatus.BUTTONSTATUS_BUTTONTOGGLEDOVER;
                    if (ButtonToggledOverSprite != null)
                    {
                        gameObject.GetComponent<SpriteRenderer>().sprite = ButtonToggledOverSprite;
                    }
                    break;
            }
        }
    }
    
    void OnMouseOver()
    {
    }
	
	void OnMouseExit ()
	{
        if (buttonEnabled)
        {
            isSelected = false;
            switch (buttonStatus)
            {
                // Undoes the press: the resting sprite for the current mode comes back and the
                // status returns to default.
                case global::ButtonStatus.BUTTONSTATUS_BUTTONOVER:
                    buttonStatus = global::ButtonStatus.BUTTONSTATUS_BUTTONDEFAULT;
                    switch (storeButtonType)
                    {
                        case StoreButtonType.NOT_OWNED:
                            gameObject.GetComponent<SpriteRenderer>().sprite = buttonDefaultSprite;
                            break;
                        case StoreButtonType.EQUIP:
                            gameObject.GetComponent<SpriteRenderer>().sprite = equipSprite;
                            break;
                        case StoreButtonType.EQUIPPED:
                            gameObject.GetComponent<SpriteRenderer>().sprite = equippedSprite;
                            break;
                    }
                    break;
                case global::ButtonStatus.BUTTONSTATUS_BUTTONTOGGLEDOVER:
                    buttonStatus = global::ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED;
                    if (buttonToggledSprite != null)
                    {
                        gameObject.GetComponent<SpriteRenderer>().sprite = buttonToggledSprite;
                    }
                    break;
            }
        }
        
	}

    /// <summary>
    /// Disabling stops the mouse handlers; the sprite is still set directly here.
    /// </summary>
    internal void SetNotOwned()
    {
        buttonEnabled = false;
        storeButtonType = StoreButtonType.NOT_OWNED;
        gameObject.GetComponent<SpriteRenderer>().sprite = buttonDefaultSprite;
    }

    internal void SetEquip()
    {
        buttonEnabled = true;
        storeButtonType = StoreButtonType.EQUIP;
        gameObject.GetComponent<SpriteRenderer>().sprite = equipSprite;
    }

    internal void SetEquipped()
    {
        buttonEnabled = false;
        storeButtonType = StoreButtonType.EQUIPPED;
        gameObject.GetComponent<SpriteRenderer>().sprite = equippedSprite;
    }

    internal StoreButtonType StoreButtonType
    {
        get { return storeButtonType; }
    }
}
