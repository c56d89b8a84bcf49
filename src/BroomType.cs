/*
* BroomType.cs
* Includes the enum BroomType
*/

internal enum BroomType
{
	/// <summary>
	/// Values are 0 to 3 by position, not the multiplier; X6 is 3.
	/// </summary>
	BROOMTYPE_X1,
	BROOMTYPE_X2,
	BROOMTYPE_X4,
	BROOMTYPE_X6
}
