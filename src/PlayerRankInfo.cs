/// <summary>
/// Carries one player's name, score and flag string for a ranking; the constructor sets all three,
/// and public setters allow later changes.
/// </summary>
public class PlayerRankInfo
{
	public string playerName { get; set; }

	public int playerScore { get; set; }

	public string playerFlag { get; set; }

	public PlayerRankInfo(string pName, int pScore, string pFlag)
	{
		playerName = pName;
		playerScore = pScore;
		playerFlag = pFlag;
	}
}
