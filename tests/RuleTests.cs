using UnityEngine;
using Xunit;

// The rules that play rests on.
public class RuleTests : GameTest
{
	[Fact]
	public void EqualDotsBreakUnequalStayTilesAboveFallAndChainsScoreMore()
	{
		StartGame("ButtonClassic", 0);
		Assert.Equal("55", Domino());
		// A double five breaks at once, giving two labels of 100 and an empty board.
		Run("tap 540 900");
		Assert.Equal(new[] { "+100", "+100" }, ScoreLabels(1.5f));
		Assert.Equal("", Tiles());

		for (int drop = 1; drop <= 6; drop++) {
			// Six upright dominoes fill the twelve rows of column 1.
			Assert.Equal(1, Board.currentGridPos.y);
			Tap();
		}
		Assert.Equal(".5..\n.1..\n.0..\n.6..\n.4..\n.3..\n.1..\n.0..\n.6..\n.1..\n.3..\n.1..\n", Tiles());
		Assert.Equal("200", Text("TextScore"));

		// column 1 is full: the domino enters at the first column where it fits
		Assert.Equal("43", Domino());
		Assert.Equal(0, Board.currentGridPos.y);
		Run("tap 540 900");
		// the 3s break, the 1 above falls onto the other 1 and they break in the chain's second link
		Assert.Equal(new[] { "+100", "+100", "+700", "+700" }, ScoreLabels(2));
		Assert.Equal(".5..\n.1..\n.0..\n.6..\n.4..\n.3..\n.1..\n.0..\n46..\n", Tiles());
		// The score is 200 before, plus 100 + 100 + 700 + 700, giving 1800.
		Assert.Equal("1800", Text("TextScore"));
	}

	[Fact]
	public void ABestIsKeptOnlyWhenBeatenForItsBoardSize()
	{
		StartGame("ButtonClassic", 20, "Button5");
		Data.bestScoreClassic[0] = 7;
		Data.bestScoreClassic[1] = 1000000;
		PlayToGameOver();
		// Index 0 is four columns and 1 is five. Neither best was beaten, so both stay, and only
		// the played size gets a count.
		Assert.Equal(new[] { 7, 1000000, 0 }, Data.bestScoreClassic);
		Assert.Equal(new[] { 0, Block.currentBlockIndex, 0 }, Data.bestCountClassic);
		Assert.Equal(new[] { 0, 0, 0 }, Data.bestScoreMaster);
	}

	[Fact]
	public void TheTutorialSaysTryAgainOnAMissAtItsSecondAndThirdSteps()
	{
		FirstStart();
		Run("wait 2");
		Tap();
		// A drop at column 2 misses, and the step restarts with the same domino.
		DropAt(2, 0.5f);
		Assert.Contains("text TextTryAgain", Screen);
		Run("wait 1");
		Assert.Equal("15", Domino());
		Assert.Contains("TextStep2", Screen);

		Tap();
		DropAt(0);
		DropAt(0);
		DropAt(2, 0.5f);
		Assert.Contains("text TextTryAgain", Screen);
		Assert.Equal("", Tiles());
		Run("wait 1");
		Assert.Equal("01", Domino());
		Assert.Contains("TextStep3", Screen);
	}
}
