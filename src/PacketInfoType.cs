/*
* PacketInfoType.cs
* Includes the enum PacketInfoType
*/

internal enum PacketInfoType
{
	/// <summary>
	/// If sent as an integer, Score is 0 and Finished 1; keep this order.
	/// </summary>
	Score,
	Finished
}
