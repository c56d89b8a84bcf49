/*
* RockWeight.cs
* Includes the enum RockWeight
*/

internal enum RockWeight
{
	/// <summary>
	/// MEDIUM comes first, so it is 0 and the default, not LIGHT.
	/// </summary>
	ROCKWEIGHT_MEDIUM,
	ROCKWEIGHT_LIGHT,
	ROCKWEIGHT_HEAVY
}
