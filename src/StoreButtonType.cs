/// <summary>
/// Names three store button states: not owned, equip and equipped.
/// </summary>
public enum StoreButtonType
{
	NOT_OWNED,
	EQUIP,
	EQUIPPED
}
