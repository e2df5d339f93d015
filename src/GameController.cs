/*
 * Runs the game scene. It resets shared static counters, builds a score board and a board
 * background sized to the screen, and steps through an intro, play, pause and game-over flow. Most
 * steps are chained by method name through Invoke and iTween onComplete, and the box cover's open
 * and close events drive resuming and game-over results. Play advances in MoveBlockToBoard, which
 * hands the waiting block to Board and makes the next one. When Board refuses a block, the game
 * ends, high scores are updated and the score is reported to the leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	public static float paddingRatio = 0.02f;

	public static float scoreBoardRatio = 0.2f;

	/// <summary>
	/// A fraction of screen height kept free for a banner. BoardMenu reserves it twice, while this
	/// scene subtracts it once when sizing the board.
	/// </summary>
	public static float bannerAdsRatio = 0.075f;

	private Bounds cameraBounds;

	public GameState gameState;

	public GameData gameData;

	public static GameController sharedInstance;

	public static float screenWidth;

	public static float screenHeight;



	public GameObject board;

	private Board boardMono;



	public GameObject scoreBoardPrefab;

	public GameObject scoreBoardFollowingPrefab;

	public GameObject scoreBoardTutorialPrefab;

	public static GameMode gameMode = GameMode.Master;



	private BoxActionGame boxAction;



	private GameObject scoreBoard;

	private GameObject scoreBoardPanel;

	private ScoreBoardPanel scoreBoardPanelMono;

	public GameObject boardBgr;

	/// <summary>
	/// The block waiting on the score board for its turn. It is null before the first one is made
	/// and after Reset.
	/// </summary>
	private GameObject readyBlock;

	private Bounds scoreBoardBounds;

	private Vector3 scoreBoardPos;

	private Vector3 boardPos;

	public Text textGameOver;

	public GameObject testBody;

	public enum GameControlMode
	{
		Domino,
		Finger,
	}

	public Text textButtonControlMode;

	private int scores = 0;

	private int numWhiteTiles = 0;

	public static bool tutorialMode = false;

	public int iBlockTutorial;

	public enum GameState
	{
		Playing,
		Pause,
		GameOver
	}

	public enum GameMode
	{
		Classic,
		Following,
		Master,
	}

	public void CloseBoardAndToGameScene()
	{
		board.SetActive(false);
		// Used as the tutorial's pause action. It hides the board, slides the score board away,
		// closes the empty cover, drops the board, and then NewGame reloads GameScene.
		HideScoreBoard("CloseEmptyCoverAndToGameScene");
	}

	private void CloseEmptyCoverAndToGameScene()
	{
		float time = boxAction.CloseCoverOnly();
		Invoke("DropBoardAndNewGame", time + 0.1f);
	}

	private void DropBoardAndNewGame()
	{
		DropBoard("NewGame");
	}

	private void NewGame()
	{
		// Clearing the tutorial flag and forcing Classic means that leaving the tutorial this way
		// always starts a classic game.
		tutorialMode = false;
		gameMode = GameMode.Classic;
		Application.LoadLevel("GameScene");
	}

	void Start()
	{
		Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen( "game_scene", "game_scene" );
		// The static counters on Board and Block outlive scene reloads, so they are reset here
		// before anything reads them.
		Board.numWhiteTiles = 4;
		Block.currentBlockIndex = -1;
		Block.currentWhiteNum = 0;
		sharedInstance = this;
		gameData = GameData.getSharedGamedata();

		// Following is checked first, so a tutorial started in Following mode still gets the
		// Following panel.
		if (gameMode == GameMode.Following)
		{
			scoreBoardPanel = Instantiate(scoreBoardFollowingPrefab) as GameObject;
		} 
		else if (tutorialMode)
		{
			scoreBoardPanel = Instantiate(scoreBoardTutorialPrefab) as GameObject;
		}
		else
		{
			scoreBoardPanel = Instantiate(scoreBoardPrefab) as GameObject;
		}
		scoreBoardPanelMono = scoreBoardPanel.GetComponent<ScoreBoardPanel>();


		if (tutorialMode)
		{
			scoreBoardPanelMono.buttonPause.onClick.AddListener(()=>{
				CloseBoardAndToGameScene();
			});
		}
		else
		{
			scoreBoardPanelMono.buttonPause.onClick.AddListener(()=>{
				PauseGame();
			});
		}

		scoreBoard = scoreBoardPanelMono.scoreBoard;

		Board.nCol = gameData.boardSize;


		cameraBounds = Utilities.OrthographicBounds();
		screenWidth = cameraBounds.size.x;
		screenHeight = cameraBounds.size.y;

		scoreBoardBounds = scoreBoardPanel.GetComponent<SpriteRenderer>().bounds;
		// The panel is only ever scaled down, to at most 85% of screen width. A 12-unit panel on a
		// 10-unit screen gets scale 8.5 / 12 ≈ 0.71, while a 6-unit panel keeps scale 1.
		float desireWidth = Mathf.Min(screenWidth * 0.85f, scoreBoardBounds.size.x);
		float scale = desireWidth / scoreBoardBounds.size.x;
		scoreBoardPanel.transform.localScale = Vector3.one * scale;
		float paddingY = paddingRatio * screenHeight;
		scoreBoardPos = new Vector3(0, screenHeight / 2 - paddingY - scoreBoardBounds.size.y * scale / 2);
		scoreBoardPanel.transform.position = scoreBoardPos;

		// Loads one background prefab per column count from Resources by name, such as Game/Board6
		// for six columns.
		GameObject boardBgrPrefab = Resources.Load<GameObject>("Game/Board" + Board.nCol);
		boardBgr = Instantiate(boardBgrPrefab) as GameObject;


		boxAction = boardBgr.GetComponent<BoxActionGame>();
		boxAction.OnBoxDidClosed += OnBoxDidClose;
		boxAction.OnBoxDidOpen += OnBoxDidOpen;
		boxAction.OnBoxWillOpen += OnBoxWillOpen;

		boardBgr.GetComponent<SpriteRenderer>().sortingLayerName = "Board Bgr";
		Bounds boardBgrBounds = boardBgr.GetComponent<SpriteRenderer>().bounds;
		// The board fills whatever height is left. With screenHeight 10, paddingY 0.2, banner 0.75
		// and a scaled score board 2 high, desireHeight is 10 - 0.2 - 0.75 - 2 = 7.05.
		float desireHeight = screenHeight - paddingY - screenHeight * bannerAdsRatio - scoreBoardBounds.size.y * scale;
		float scaleBoard = desireHeight / boardBgrBounds.size.y;
		boardBgr.transform.localScale = Vector3.one * scaleBoard;
		// Places the board's top edge paddingY below the score board's bottom edge; MoveBoard
		// sends the board here after the intro.
		boardPos = new Vector3(0, scoreBoardPanel.transform.position.y - scoreBoardBounds.size.y * scale / 2 - paddingY - boardBgrBounds.size.y * scaleBoard / 2);
		boardBgr.transform.position = boardPos;


		boardMono = board.GetComponent<Board>();

		// Reset(false) only clears counters and labels; the board is not rebuilt and no drop
		// follows.
		Reset(false);



		boxAction.InitItemsPos();
		RunIntro();
	}

	private void RunIntro()
	{
		Rigidbody2D rb2d = boardBgr.GetComponent<Rigidbody2D>();
		// The body is made Static for the intro so that physics does not move it; DropBoard turns
		// it Dynamic again.
		rb2d.bodyType = RigidbodyType2D.Static;

		boxAction.canvasGameOver.gameObject.SetActive(false);
		boxAction.canvasGameOverFollowing.gameObject.SetActive(false);
		boxAction.canvasGamePause.gameObject.SetActive(false);

		board.SetActive(true);

		ShowBoard();
	}

	private void ShowBoard()
	{
		boardBgr.transform.position = Vector3.zero - new Vector3(0, screenHeight);
		iTween.MoveTo(boardBgr,iTween.Hash("position", Vector3.zero, "time", 0.5f,  "oncompletetarget", gameObject, "easeType", iTween.EaseType.easeInOutCubic, "onComplete", "OpenInitCover"));
	}

	private void OpenInitCover()
	{
		float time = boxAction.OpenCover();
		// Waits for the cover's reported opening time plus 0.1 s before moving the board into
		// place.
		Invoke("MoveBoard", time + 0.1f);
	}

	private void MoveBoard()
	{
		iTween.MoveTo(boardBgr,iTween.Hash("position", boardPos, "time", 0.5f, "easeType", iTween.EaseType.easeOutBack));
		ShowScoreBoard("StartGame");
	}

	private void ShowScoreBoard(string callback)
	{
		scoreBoardPanel.SetActive(true);
		scoreBoardPanel.transform.position = new Vector3(0, screenHeight / 2 + scoreBoardBounds.size.y / 2);
		iTween.MoveTo(scoreBoardPanel,iTween.Hash("position", scoreBoardPos, "time", 0.5f, "easeType", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "onComplete", callback));
	}

	private void StartGame()
	{
		BoardBgr boardBgrMono = boardBgr.GetComponent<BoardBgr>();
		RectTransform boardRect = board.GetComponent<RectTransform>();
		RectTransform boardObjectRect = boardBgrMono.boardObject.GetComponent<RectTransform>();
		// Sets the play area's rect from the world-space corners of the background's board object,
		// so that it matches the drawn frame. The collider then takes the same size.
		boardRect.offsetMax = boardBgrMono.boardObject.transform.TransformPoint(boardObjectRect.rect.max);
		boardRect.offsetMin = boardBgrMono.boardObject.transform.TransformPoint(boardObjectRect.rect.min);

		BoxCollider boardCollider = board.GetComponent<BoxCollider>();
		boardCollider.size = new Vector2(boardRect.rect.size.x, boardRect.rect.size.y);

		boardMono.InitBoard(0);

		MoveBlockToBoard();
	}

	private void HideScoreBoard(string callback)
	{
		// Stops any entry tween on the waiting block and snaps the block to its slot, so it moves
		// with the panel.
		if (readyBlock)
		{
			iTween.Stop(readyBlock);
			readyBlock.transform.localPosition = Vector3.zero;
		}

		// After game over, the slide takes 1 s instead of 0.5 s.
		float time = gameState == GameState.GameOver ? 2 : 1;

		scoreBoardPanel.SetActive(true);
		scoreBoardPanel.transform.position = scoreBoardPos;
		iTween.MoveTo(scoreBoardPanel,iTween.Hash(
			"position"		, new Vector3(0, screenHeight / 2 + scoreBoardBounds.size.y / 2),
			"time"			, 0.5f * time,
			"easeType"		, iTween.EaseType.easeInOutBack,
			"oncompletetarget", gameObject,
			"onComplete"	, callback));
	}

	/// <summary>
	/// Empty target for ShowScoreBoard when nothing should follow the slide.
	/// </summary>
	private void DoNothing()
	{

	}

	private void OnBoxDidClose()
	{
		board.SetActive(false);
		// At game over, the count-ups start first, and the interstitial and result buttons follow:
		// after 1 s in Following, and after 2 s otherwise so that both counters have run.
		if (gameState == GameState.GameOver)
		{
			if (gameMode == GameMode.Following)
			{
				RunAniationNumWhites();
				Invoke("ShowInterstitial", 1);
			}
			else
			{
				RunAniationMoves();
				Invoke("RunAniationPoints", 1);
				Invoke("ShowInterstitial", 2);
			}
		}
	}

	private void RunAniationPoints()
	{
		AudioManager.StopSoundLoop();
		AudioManager.PlaySoundLoop(AudioManager.Instance().pointsRun);
		float timeCount = 0.5f;
		// Counts the score label from 0 up to the final score over 0.5 s. The looping sound is
		// stopped in ShowInterstitial.
		StartCoroutine(Utilities.CoroutineIncreasePoint(boxAction.canvasGameOver.textScore, timeCount, 0, scores));
	}

	private void RunAniationNumWhites()
	{
		float timeCount = 0.5f;
		StartCoroutine(Utilities.CoroutineIncreasePoint(boxAction.canvasGameOverFollowing.textWhiteCount, timeCount, 0, numWhiteTiles));		
	}

	private void RunAniationMoves()
	{
		AudioManager.StopSoundLoop();
		AudioManager.PlaySoundLoop(AudioManager.Instance().pointsRun);
		float timeCount = 0.5f;
		StartCoroutine(Utilities.CoroutineIncreasePoint(boxAction.canvasGameOver.textBlockCount, timeCount, 0, Block.currentBlockIndex));
	}


	private void ShowInterstitial()
	{
		AudioManager.StopSoundLoop();
		// Looks up the Admob object by name each time, so it must exist whenever ads are enabled.
		if (gameData.isAdmobEnable)
		{
			GameObject admob = GameObject.Find("Admob"); 
			admob.GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
		}

		if (gameMode == GameMode.Following)
		{
			boxAction.canvasGameOverFollowing.ShowButtons();
		}
		else
		{
			boxAction.canvasGameOver.ShowButtons();
		}

	}

	private void OnBoxDidOpen()
	{
		if (gameState == GameState.Pause)
		{
			// Resumes play: the board was reactivated in OnBoxWillOpen, and the score board slides
			// back with no follow-up.
			gameState = GameState.Playing;
			ShowScoreBoard("DoNothing");
		}
	}

	private void OnBoxWillOpen()
	{
		if (gameState == GameState.Pause)
		{
			board.SetActive(true);
		}
	}

	void Update()
	{
	}

	public void UpdateScore(int scoreToAdd)
	{
		// Following ignores score updates. Otherwise the label counts from the old total to the
		// new one; for example, 40 plus 15 runs from 40 to 55.
		if (gameMode == GameMode.Classic || gameMode == GameMode.Master)
		{
			int _currentScore = scores;
			scores += scoreToAdd;
			float timeCount = 0.5f;
			StartCoroutine(Utilities.CoroutineIncreasePoint(scoreBoardPanelMono.textScore, timeCount, _currentScore, scores));
		}
	}

	public void UpdateCurrentNumWhite(int numWhite)
	{
		numWhiteTiles = numWhite;
		scoreBoardPanelMono.textCurrentNumWhite.text = numWhite.ToString();

		if (readyBlock)
		{
			readyBlock.GetComponent<Block>().UpdateTextNumWhite();
		}
	}

	public void NewGameWithNumColumn(int numColumn)
	{
		Board.nCol = numColumn;
		gameData.boardSize = numColumn;
		Application.LoadLevel("GameScene");
	}


	public void Reset(bool resetBoard)
	{
		scores = 0;
		numWhiteTiles = Board.numWhiteTiles = 4;
		Block.currentBlockIndex = -1;

		if (resetBoard)
		{
			boardMono.Reset();
		}

		boardMono.didRestartGame = true;

		if (readyBlock)
		{
			Destroy(readyBlock);			
		}
		readyBlock = null;

		if (gameMode == GameMode.Following)
		{
			// Best values are stored per board size at index boardSize - 4, so size 4 reads
			// element 0 and size 6 reads element 2.
			scoreBoardPanelMono.textBestNumWhite.text = gameData.bestWhiteCountFollowing[gameData.boardSize - 4].ToString();
			scoreBoardPanelMono.textCurrentNumWhite.text = numWhiteTiles.ToString();
		}
		else if (gameMode == GameMode.Master)
		{
			scoreBoardPanelMono.textScore.text = scores.ToString();
			scoreBoardPanelMono.textBestScore.text = gameData.bestScoreMaster[gameData.boardSize - 4].ToString();

			scoreBoardPanelMono.textBlockCount.text = "0";
			scoreBoardPanelMono.textBestBlockCount.text = gameData.bestCountMaster[gameData.boardSize - 4].ToString();
		}
		else
		{
			scoreBoardPanelMono.textScore.text = scores.ToString();
			scoreBoardPanelMono.textBestScore.text = gameData.bestScoreClassic[gameData.boardSize - 4].ToString();

			scoreBoardPanelMono.textBlockCount.text = "0";
			scoreBoardPanelMono.textBestBlockCount.text = gameData.bestCountClassic[gameData.boardSize - 4].ToString();
		}
		gameState = GameState.Playing;

		// Rebuilding the board also drops it and reruns the intro once the drop finishes.
		if (resetBoard)
		{
			DropBoard("RunIntro");
		}
	}

	public void GoToHome()
	{
		DropBoard("ToHomeScene");
	}

	public void DropBoard(string callback)
	{
		boxAction.HideBackButtonNoAnim();

		Rigidbody2D rb2d = boardBgr.GetComponent<Rigidbody2D>();
		rb2d.bodyType = RigidbodyType2D.Dynamic;
		rb2d.AddForce(new Vector2(0, 800));

		// The callback is a method name, invoked 0.8 s after the upward push has started moving
		// the board.
		Invoke(callback, 0.8f);
	}

	public void ToHomeScene()
	{
		Application.LoadLevel("MenuScene");
	}

	public void PauseGame()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent( "game_click_pause" );
		// A second pause while already paused is ignored, so the score board is not hidden twice.
		if (gameState == GameState.Pause) 
		{
			return;
		}
		else
		{
			gameState = GameState.Pause;
			HideScoreBoard("ShowPauseMenu");
		}
	}

	public void ShowPauseMenu()
	{
		boxAction.canvasGameOver.gameObject.SetActive(false);
		boxAction.canvasGameOverFollowing.gameObject.SetActive(false);
		boxAction.canvasGamePause.gameObject.SetActive(true);
		boxAction.CloseCover();
	}

	public void MoveBlockToBoard()
	{
		if (tutorialMode)
		{
			// In tutorial, every turn makes a fresh block and sends it straight to Board without
			// checking whether it fitted, so this path never ends the game.
			readyBlock = scoreBoard.GetComponent<ScoreBoard>().RandomNewBlock(false);
			boardMono.MoveBlockToBoard(readyBlock);
			return;
		}
		
		if (readyBlock == null)
		{
			readyBlock = scoreBoard.GetComponent<ScoreBoard>().RandomNewBlock(false);
		}

		bool moveable = boardMono.MoveBlockToBoard(readyBlock);
		if (moveable)
		{
			if (gameMode == GameMode.Classic || gameMode ==  GameMode.Master)
			{
				scoreBoardPanelMono.textBlockCount.text = Block.currentBlockIndex.ToString();
			}

			// The next block slides in only when the game is not paused. It is then scaled to fit
			// the slot; a 100x100 block in a 200x100 slot gets min(2, 1) = 1.
			readyBlock = scoreBoard.GetComponent<ScoreBoard>().RandomNewBlock(gameState != GameState.Pause);
			Rect readyBlockRect = readyBlock.GetComponent<RectTransform>().rect;
			Rect scoreBoardRect = scoreBoard.GetComponent<RectTransform>().rect;
			float scale = Mathf.Min(scoreBoardRect.size.x / readyBlockRect.size.x, scoreBoardRect.size.y / readyBlockRect.size.y);
			readyBlock.transform.localScale = Vector3.one * scale;
		}
		else
		{
			gameState = GameState.GameOver;
			HideScoreBoard("GameOver");
		}
	}

	public void GameOver()
	{
		Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen( "game_over", "game_over" );
		int currentScore = 0;
		if (gameMode == GameMode.Following)
		{
			boxAction.canvasGameOverFollowing.HideButtons();
			boxAction.canvasGameOverFollowing.textWhiteCount.text = "0";
			boxAction.canvasGamePause.gameObject.SetActive(false);
			boxAction.canvasGameOver.gameObject.SetActive(false);
			boxAction.canvasGameOverFollowing.gameObject.SetActive(true);
			currentScore = numWhiteTiles;
		}
		else
		{
			boxAction.canvasGameOver.HideButtons();
			boxAction.canvasGameOver.textScore.text = "0";
			boxAction.canvasGameOver.textBlockCount.text = "0";
			boxAction.canvasGamePause.gameObject.SetActive(false);
			boxAction.canvasGameOverFollowing.gameObject.SetActive(false);
			boxAction.canvasGameOver.gameObject.SetActive(true);
			currentScore = scores;
		}

		// High-score lists are indexed by column count minus 4. The length check skips sizes
		// beyond the list, and the move record uses Block.currentBlockIndex.
		int index = Board.nCol - 4;
		int[] currentScores = GameData.GetHighScoreList(gameMode);
		if (index < currentScores.Length && currentScore > currentScores[index])
		{
			currentScores[index] = currentScore;
		}

		int[] currentMoveScores = GameData.GetMoveHighScoreList(gameMode);
		if (index < currentMoveScores.Length && Block.currentBlockIndex > currentMoveScores[index])
		{
			currentMoveScores[index] = Block.currentBlockIndex;
		}
			
		string leaderboardID = GameData.GetLeaderboardID(gameMode, gameData.boardSize);
		// The score is reported only when the player is signed in; a failed report is just not
		// logged.
		if (Social.localUser.authenticated)
		{
			Social.ReportScore(currentScore, leaderboardID, success => {
				if (success)
				{
					Debug.Log("Success");
				}
			});
		}
		// Closes the cover over the game-over canvas. When the box reports that it has closed,
		// OnBoxDidClose runs the count-ups.
		boxAction.CloseCoverOnly();
	}

	public void ToogleControlMode()
	{
	}

	public void Test()
	{
		boardMono.RandomExplosion(Vector3.zero, 0);
	}

}
