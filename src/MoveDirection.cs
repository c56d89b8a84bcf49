/// <summary>
/// Specifies the direction a button moves.
/// </summary>
public enum MoveDirection
{
	/// <summary>
	/// UpDown is 0, so it is the default direction.
	/// </summary>
	UpDown,
	LeftRight
}
