/*
 * Each test builds a fresh game through GameTest's start helpers, drives it with the example
 * host's click, tap, drag and wait commands, and then checks several things. These are the game's
 * static state and saved data, the text and sprites that ScreenLines reports, and the lines that
 * the stubbed services write to the captured console log. The random seed is set just before a
 * mode button is clicked, so the domino sequence, and with it every expected tile layout, follows
 * from the seed passed to StartGame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

// One test for each thing the player can do.
public class GameplayTests : GameTest
{
	[Fact]
	public void FirstStartOpensTheTutorialLaterStartsTheMenu()
	{
		// The two seconds let the first start reach the tutorial.
		FirstStart();
		Run("wait 2");
		Assert.True(GameController.tutorialMode);
		Assert.Contains("TextStep1", Screen);

		// A second Host in the same data folder reads the saved data from the first, so it opens
		// the menu, whose scene holds no GameController.
		FirstStart();
		Assert.Contains("text TextBoardSize: 4x12", Screen);
		Assert.Empty(Object.FindObjectsOfType<GameController>());
	}

	[Fact]
	public void MenuBoardSizeUpdatesTheLabelAndOpensTheModesBackCloses()
	{
		StartAtMenu();
		Assert.Contains("text TextGameMode: Master", Screen);

		// Choosing a size at the size panel opens the mode buttons, which is why ButtonFollowing
		// shows before Back is clicked.
		Run("click ButtonBoardSize", "wait 0.5", "click Button6", "wait 1");
		Assert.True(Shows("ButtonFollowing"));

		Run("click ButtonBack", "wait 1");
		Assert.False(Shows("ButtonFollowing"));
		Assert.Equal("6x12", Text("TextBoardSize"));
	}

	[Theory]
	[InlineData("ButtonClassic", GameController.GameMode.Classic)]
	[InlineData("ButtonFollowing", GameController.GameMode.Following)]
	[InlineData("ButtonMaster", GameController.GameMode.Master)]
	public void MenuStartsAGameOfTheChosenModeAndSize(string modeButton, GameController.GameMode mode)
	{
		// All three modes start on a 5-column board chosen through the size panel, with seed 1.
		StartGame(modeButton, 1, "Button5");
		Assert.Equal(mode, GameController.gameMode);
		Assert.False(GameController.tutorialMode);
		Assert.Equal(5, Board.nCol);
		Assert.Contains("sprite Game/Board5", Screen);
		Assert.NotNull(Board.currentBlock);
	}

	[Fact]
	public void MenuTutorialStartsTheTutorial()
	{
		// With no size button, StartGame goes through ButtonMode, and the tutorial starts with its
		// own fixed first domino "14".
		StartGame("ButtonTutorial", 1);
		Assert.True(GameController.tutorialMode);
		Assert.Equal("14", Domino());
	}

	[Fact]
	public void SettingsTurnSoundMusicAndControlModeOnAndOff()
	{
		StartAtMenu();
		AudioManager audio = AudioManager.Instance();
		// No waits are given here: each click runs just one frame, and the toggles take effect
		// within it.
		Run("click ButtonSound", "click ButtonMusic", "click ButtonFinger");
		Assert.Equal(0, audio.audioSource.volume);
		Assert.Equal(0, audio.audioSourceBackground.volume);
		Assert.Equal(GameController.GameControlMode.Finger, Data.controlMode);
		Assert.Contains("image ButtonSound: Menu/sound_off@2x", Screen);
		Assert.Contains("image ButtonMusic: Menu/music_off@2x", Screen);
		Assert.Contains("image ButtonFinger: Menu/button_control_finger_hover", Screen);

		Run("click ButtonSound", "click ButtonMusic", "click ButtonDomino");
		Assert.Equal(1, audio.audioSource.volume);
		Assert.Equal(1, audio.audioSourceBackground.volume);
		Assert.Equal(GameController.GameControlMode.Domino, Data.controlMode);
		Assert.Contains("image ButtonSound: Menu/sound_on@2x", Screen);
	}

	[Fact]
	public void RemoveAdsAnswersTheStoreAndRestoreIsNotSupported()
	{
		StartAtMenu();
		// While paidStore is off the store declines the purchase, so ads stay on and the banner is
		// not destroyed.
		Run("click ButtonRemoveAds");
		Assert.Contains("PaymentDeclined", log.ToString());
		Assert.True(Data.isAdmobEnable);
		Assert.DoesNotContain("destroyed", log.ToString());

		UnityPurchasing.paidStore = true;
		Run("click ButtonRemoveAds");
		Assert.False(Data.isAdmobEnable);
		Assert.Contains("Ads: banner YOUR_BANNER_AD_UNIT_ID destroyed", log.ToString());
		Assert.Contains("text TextDidRemoveAds", Screen);

		// Buying again gets a DuplicateTransaction answer, which still shows TextDidRemoveAds, so
		// two of them are found.
		Run("click ButtonRemoveAds");
		Assert.Contains("DuplicateTransaction", log.ToString());
		Assert.Equal(2, Object.FindObjectsOfType<UnityEngine.UI.Text>().Count(t => t.name == "TextDidRemoveAds"));

		GlobalServices.purchaser.RestorePurchases();
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", log.ToString());
	}

	[Fact]
	public void LeaderboardsOpenAndASignedInPlayerGetsTheScore()
	{
		StartAtMenu();
		// Without a signed-in player the button only logs; the report after game over shows up
		// once authenticated is set.
		Run("click ButtonLeaderboards");
		Assert.Contains("Leaderboards: no player is signed in", log.ToString());

		Social.localUser.authenticated = true;
		Run("click ButtonMode", "wait 0.5", "click ButtonClassic", "wait 3");
		PlayToGameOver();
		Assert.Contains("reported to dominofit.classic.4x12", log.ToString());
	}

	[Fact]
	public void ClassicGameDragsDropsAndEndsWithTheBestKept()
	{
		// The shadow is a sprite with alpha below 1, and the scoreboard holds exactly one Block,
		// the next domino.
		StartGame("ButtonClassic", 0);
		Assert.Contains("(shadow)", Screen);
		Assert.Single(Object.FindObjectsOfType<ScoreBoard>()[0].GetComponentsInChildren<Block>());
		Tap();

		Assert.Equal("13", Domino());
		Touch(TouchPhase.Began, 540);
		// In domino control a drag of two tile widths (tileWidth × 100 pixels each) moves the
		// domino from its entry column 1 to column 3. The shadow clone follows it to three
		// decimals.
		Touch(TouchPhase.Moved, 540 + 2 * Board.tileWidth * 100);
		Assert.Equal(3, Board.currentGridPos.y);
		Assert.Equal(Board.currentBlock.transform.position.x, Board.currentBlockClone.transform.position.x, 3);
		Touch(TouchPhase.Ended, 540 + 2 * Board.tileWidth * 100);
		Run("wait 1.5");
		// Domino "13" lists its bottom dot first, so it lands upright in the last column: 3 over
		// 1.
		Assert.Equal("...3\n...1\n", Tiles());
		Assert.Equal("2", Text("TextBlockCount"));

		PlayToGameOver();
		int score = int.Parse(Text("TextScore"));
		// Index 0 of the best arrays belongs to the default 4x12 board. Nothing is reported
		// because no player is signed in.
		Assert.Equal(score, Data.bestScoreClassic[0]);
		Assert.Equal(Block.currentBlockIndex, Data.bestCountClassic[0]);
		Assert.Contains("text TextScore: " + score, Screen);
		Assert.Contains("text TextBlockCount: " + Block.currentBlockIndex, Screen);
		Assert.True(Shows("ButtonRestart"));
		Assert.DoesNotContain("reported", log.ToString());
	}

	[Fact]
	public void FingerControlJumpsToTheTouchedColumnThenFollows()
	{
		StartAtMenu();
		// The Finger setting is saved, so it holds after StartGame restarts the host through
		// StartAtMenu.
		Run("click ButtonFinger");
		StartGame("ButtonClassic", 1);
		Assert.Equal("03", Domino());
		// In finger control the touched column is taken directly rather than moved relative to the
		// domino. Here 1.5 tile widths left of 540 gives column 0 and 1.5 right gives column 2,
		// where the flat "03" covers columns 2 and 3.
		Touch(TouchPhase.Began, 540 - 1.5f * Board.tileWidth * 100);
		Assert.Equal(0, Board.currentGridPos.y);
		Touch(TouchPhase.Moved, 540 + 1.5f * Board.tileWidth * 100);
		Assert.Equal(2, Board.currentGridPos.y);
		Touch(TouchPhase.Ended, 540 + 1.5f * Board.tileWidth * 100);
		Run("wait 1.5");
		Assert.Equal("..03\n", Tiles());
	}

	[Fact]
	public void FollowingBreaksEveryWhiteRaisesTheCountAndKeepsTheBest()
	{
		StartGame("ButtonFollowing", 2);
		string before = "";
		// The loop stops at the first drop that raises the white count past 4, or after 30 drops.
		// At that point before still holds the board just ahead of that drop.
		for (int drop = 0; drop < 30 && Board.numWhiteTiles == 4; drop++) {
			before = Tiles();
			DropWhitesLeft();
		}
		// More than four whites before and none after means every white broke at once.
		Assert.True(before.Count(c => c == '0') > 4);
		Assert.DoesNotContain("0", Tiles());
		Assert.Equal("5", Text("TextCurrentNumWhite"));
		// Only tiles that carry a textNumWhite are checked, and each must show the new count of 5.
		Assert.All(Object.FindObjectsOfType<Tile>().Where(t => t.textNumWhite), t => Assert.Equal("5", t.textNumWhite.text));

		PlayToGameOver();
		Assert.Contains("text TextWhiteCount: " + Board.numWhiteTiles, Screen);
		Assert.Equal(Board.numWhiteTiles, Data.bestWhiteCountFollowing[0]);
	}

	[Fact]
	public void MasterHidesTheNextDominoAndEntersAtColumnTwoOnSixColumns()
	{
		StartGame("ButtonMaster", 1, "Button6");
		// On 6 columns a new domino enters at column 2.
		Assert.Equal(2, Board.currentGridPos.y);
		Block next = Object.FindObjectsOfType<ScoreBoard>()[0].GetComponentsInChildren<Block>()[0];
		// The next domino's dots are hidden behind the question sprite until it comes into play.
		Assert.All(next.matrix.Cast<GameObject>(), tile => Assert.False(tile.GetComponent<Tile>().layerNumDots.activeSelf));
		Assert.Contains("sprite Dominos/question", Screen);

		Tap();
		// The tap makes that same object the current block, and its dots then show.
		Assert.Same(next.gameObject, Board.currentBlock);
		Assert.All(next.matrix.Cast<GameObject>(), tile => Assert.True(tile.GetComponent<Tile>().layerNumDots.activeSelf));
	}

	[Fact]
	public void TutorialPlaysItsThreeStepsThenAClassicGame()
	{
		FirstStart();
		Run("wait 2");
		Assert.Equal("14", Domino());
		Tap();
		Assert.Contains("TextStep2", Screen);
		Assert.Equal("15", Domino());
		Tap();
		Assert.Contains("TextStep3", Screen);
		// The third step's three dominoes all go to column 0.
		foreach (string domino in new[] { "01", "00", "03" }) {
			Assert.Equal(domino, Domino());
			DropAt(0);
		}
		Run("wait 1");
		Assert.Contains("text TextCongratulations", Screen);

		Run("click ButtonOK", "wait 4");
		Assert.False(GameController.tutorialMode);
		Assert.Equal(GameController.GameMode.Classic, GameController.gameMode);
		Assert.Contains("text TextBestScore", Screen);

		Run("click ButtonPause", "wait 2", "click ButtonHome", "wait 2", "click ButtonMode", "wait 0.5", "click ButtonTutorial", "wait 3");
		Assert.True(GameController.tutorialMode);
		// Pausing during a replayed tutorial leaves it. After four seconds tutorialMode is off and
		// a domino other than the tutorial's "14" is in play.
		Run("click ButtonPause", "wait 4");
		Assert.False(GameController.tutorialMode);
		Assert.NotEqual("14", Domino());
	}

	[Fact]
	public void PauseClosesTheBoxBackResumesRestartAndHomeWork()
	{
		StartGame("ButtonClassic", 1);
		Tap();
		Run("click ButtonPause", "wait 2");
		// While paused the best-score text is hidden and the Cover sprite shows.
		Assert.Equal(GameController.GameState.Pause, Game.gameState);
		Assert.DoesNotContain("TextBestScore", Screen);
		Assert.Contains("sprite Game/Cover", Screen);
		Assert.True(Shows("ButtonRestart"));

		Run("click ButtonBack", "wait 2");
		Assert.Equal(GameController.GameState.Playing, Game.gameState);
		Assert.Contains("TextBestScore", Screen);
		Assert.DoesNotContain("sprite Game/Cover", Screen);
		// Resuming keeps the first dropped domino, seed 1's "03", at its entry columns 1 and 2.
		Assert.Equal(".03.\n", Tiles());

		Run("click ButtonPause", "wait 2", "click ButtonRestart", "wait 4");
		Assert.Equal(GameController.GameState.Playing, Game.gameState);
		Assert.Equal("", Tiles());
		Assert.Equal("0", Text("TextBlockCount"));

		Run("click ButtonPause", "wait 2", "click ButtonHome", "wait 2");
		Assert.True(Shows("ButtonBoardSize"));
	}

	[Fact]
	public void GameOverRestartsGoesHomeOrPlaysOnAnotherSize()
	{
		StartGame("ButtonClassic", 20);
		PlayToGameOver();
		Run("click ButtonRestart", "wait 4");
		Assert.Equal(GameController.GameState.Playing, Game.gameState);
		Assert.Equal("", Tiles());

		PlayToGameOver();
		// The game-over screen offers the size buttons, and Button5 starts a new game on 5
		// columns, which the menu label then reports as 5x12.
		Run("click Button5", "wait 3");
		Assert.Equal(5, Data.boardSize);
		Assert.Contains("sprite Game/Board5", Screen);

		PlayToGameOver();
		Run("click ButtonHome", "wait 2");
		Assert.Equal("5x12", Text("TextBoardSize"));
	}

	[Fact]
	public void AdsShowABannerAndAnInterstitialFromTheSecondGameOverUntilRemoved()
	{
		// Seed 20 is also used for the game-over tests; PlayToGameOver taps up to 100 drops until
		// play stops.
		StartGame("ButtonClassic", 20);
		Assert.Contains("Ads: banner YOUR_BANNER_AD_UNIT_ID shown", log.ToString());
		PlayToGameOver();
		Assert.Equal(0, Interstitials());
		Run("click ButtonRestart", "wait 4");
		PlayToGameOver();
		// The interstitial shows from the second game over on. After the purchase a third game
		// over shows none, so the count stays 1.
		Assert.Equal(1, Interstitials());

		UnityPurchasing.paidStore = true;
		GlobalServices.purchaser.BuyRemoveAds();
		Run("click ButtonRestart", "wait 4");
		PlayToGameOver();
		Assert.Equal(1, Interstitials());
	}

	[Fact]
	public void SoundsPlayOnDropsBreaksNewDominoesAndClicksNoneWithSoundOff()
	{
		StartAtMenu();
		Assert.DoesNotContain(0, PlayADrop());

		StartAtMenu();
		Run("click ButtonSound");
		// the click that turned the sound off is the last one heard
		Assert.Equal(new[] { 1, 0, 0, 0 }, PlayADrop());
	}

	// the clicks, new dominoes, drops and breaks heard from the menu through the first drop
	int[] PlayADrop()
	{
		// Seed 0 gives domino "55", whose equal dots break on the first tap, so one drop gives a
		// new domino, a drop and a break.
		UnityEngine.Random.InitState(0);
		Run("click ButtonMode", "wait 0.5");
		int clicks = Heard("buttonClicked");
		Run("click ButtonClassic", "wait 3");
		Tap();
		return new[] { clicks, Heard("newBlock"), Heard("dominoDrop"), Heard("dominoBroken1") };
	}

	[Fact]
	public void AnalyticsHearsScreensAndEvents()
	{
		StartGame("ButtonClassic", 1);
		Run("click ButtonPause");
		string[] lines = { "screen home", "event home_click_choose_mode", "event home_click_choose_classic", "screen game_scene", "event game_click_pause" };
		Assert.All(lines, line => Assert.Contains("Analytics: " + line, log.ToString()));
	}

	int Interstitials()
	{
		// Splitting on the line gives one more piece than there are occurrences, hence the minus
		// one.
		return log.ToString().Split("Ads: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown").Length - 1;
	}

	// what was played on the audio sources that can be heard
	static int Heard(string clip)
	{
		// Sources turned down to zero count nothing, whatever they played.
		return Object.FindObjectsOfType<AudioSource>().Where(s => s.volume > 0).Sum(s => s.played.Count(c => c.name == clip));
	}
}
