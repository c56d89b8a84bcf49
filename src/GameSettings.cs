/// <summary>
/// Holds the points added for rock hits and hole finishes and the score thresholds for one to four
/// stars; all are mutable static fields, not constants.
/// </summary>
public static class GameSettings 
{
	public static uint ROCK_HIT_ROCK_SCORE =  500;
	public static uint ROCK_HIT_GOLD_SCORE = 1000;
	public static uint BLUEROCK_ENTER_HOLE_SCORE =  2000;
	
	public static uint HOLEINONE_SCORE = 10000;
	public static uint HOLEINTWO_SCORE = 5000;
	public static uint HOLEINTHREE_SCORE = 2500;
	
	public static int ONE_STAR_SCORE = 0; // even if you don't hit the hole
	public static int TWO_STAR_SCORE = 3001;
	public static int THREE_STAR_SCORE = 5001;
	public static int FOUR_STAR_SCORE = 10000;

}
