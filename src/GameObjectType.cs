/*
* GameObjectType.cs
* Includes the enum GameObjectType
*/

internal enum GameObjectType
{
	/// <summary>
	/// ROCK is 0, the default; members number from 0 in listed order.
	/// </summary>
	GAMEOBJECTTYPE_ROCK,
	GAMEOBJECTTYPE_GOLD,
	GAMEOBJECTTYPE_BOMB,
	GAMEOBJECTTYPE_BOX,
	GAMEOBJECTTYPE_BOXTRI
}
