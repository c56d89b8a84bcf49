/*
* SnapSide.cs
* Includes the enum SnapSide
*/

internal enum SnapSide
{
	/// <summary>
	/// Left is 0 and Right 1; Left is the default side.
	/// </summary>
	Left,
	Right
}
