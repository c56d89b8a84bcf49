/*
* StoreMenu.cs
* Includes the enum StoreMenu
*/

internal enum StoreMenu
{
	/// <summary>
	/// WIEGHT is 0 and is the value of an unset StoreMenu.
	/// </summary>
	JALDEZA_STOREMENU_WIEGHT,
	JALDEZA_STOREMENU_BRUSHES,
	JALDEZA_STOREMENU_ROCKS,
	JALDEZA_STOREMENU_GOLD
}
