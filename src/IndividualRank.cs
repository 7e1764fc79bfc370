/// <summary>
/// One row of a leaderboard.
/// </summary>
public class IndividualRank
{
	public int Rank;
	public string Name;
	public int Score;
	public string ProfilePic;
}
