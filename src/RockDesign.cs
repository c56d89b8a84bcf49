/*
* RockDesign.cs
* Includes the enum RockDesign
*/

internal enum RockDesign
{
	/// <summary>
	/// NORMAL is 0, the default design for an unset field.
	/// </summary>
	ROCKCOLOUR_NORMAL,
	ROCKCOLOUR_TRON,
	ROCKCOLOUR_OFFROAD,
	ROCKCOLOUR_METAL
}
