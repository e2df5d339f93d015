/// <summary>
/// A single lazily created instance, reached through getSharedGamedata, holds the play settings and
/// the best records, and every static lookup here reads that instance. Records are kept per mode in
/// three-slot arrays, and the leaderboard ID is built from the lower-cased mode name and the board
/// size.
/// </summary>
public class GameData
{
	private static GameData sharedGameData;

	public int boardSize = 4;
	public GameController.GameMode gameMode = GameController.GameMode.Master;
	public GameController.GameControlMode controlMode = GameController.GameControlMode.Domino;

	public bool isSoundOff = false;
	public bool isMusicOff = false;
	public bool isAdmobEnable = true;

	// one slot per board size: 4, 5 and 6 columns
	public int[] bestScoreClassic = new int[3];
	public int[] bestCountClassic = new int[3];
	public int[] bestScoreMaster = new int[3];
	public int[] bestCountMaster = new int[3];
	public int[] bestWhiteCountFollowing = new int[3];

	public static GameData getSharedGamedata()
	{
		if (sharedGameData == null)
		{
			sharedGameData = new GameData();
		}
		return sharedGameData;
	}

	public static int[] GetHighScoreList(GameController.GameMode mode)
	{
		GameData gameData = getSharedGamedata();
		// Returns the stored array itself, so writing into it updates the record; any mode other
		// than Classic or Master gets the Following array.
		return mode == GameController.GameMode.Classic ? gameData.bestScoreClassic
			: mode == GameController.GameMode.Master ? gameData.bestScoreMaster : gameData.bestWhiteCountFollowing;
	}

	// Following counts whites only: it has no move list
	public static int[] GetMoveHighScoreList(GameController.GameMode mode)
	{
		GameData gameData = getSharedGamedata();
		// Other modes get a new empty array that is never stored.
		return mode == GameController.GameMode.Classic ? gameData.bestCountClassic
			: mode == GameController.GameMode.Master ? gameData.bestCountMaster : new int[0];
	}

	public static string GetLeaderboardID(GameController.GameMode mode, int boardSize)
	{
		// For Master on a 5-column board this gives dominofit.master.5x12.
		return "dominofit." + GetGameModeString(mode).ToLower() + "." + boardSize + "x12";
	}

	public static string GetGameModeString(GameController.GameMode mode)
	{
		return mode.ToString();
	}
}
