/// <summary>
/// Names three stages: the cargo ship, the bar and the spaceship.
/// </summary>
public enum StageType
{
	CURRENT_STAGE_CARGOSHIP,
	CURRENT_STAGE_BAR,
	CURRENT_STAGE_SPACESHIP
}
