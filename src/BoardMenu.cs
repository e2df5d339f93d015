/*
 * Drives the home menu board. It scales itself to fit between the banner areas, slides up from
 * below the screen, and shows board-size and game-mode choices inside a box whose cover opens and
 * closes through BoxAction. Choosing a size stores it, closes the cover and sets a flag; the close
 * event then reopens the cover on the mode menu, and the open event clears the flag. Choosing a
 * mode writes it to GameController's static fields and to the shared GameData, then throws the
 * board upward with physics and loads GameScene 0.8 s later.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardMenu : MonoBehaviour
{
	public BoxAction boxAction;

	public GameObject coverObject;
	public GameObject canvasMainMenu;

	public GameObject canvasSizeMenu;
	public GameObject canvasModeMenu;

	public Text textBoardSize;
	public Text textGameMode;

	/// <summary>
	/// Set by DidSelectSize so that the next close of the cover chains into the mode menu instead
	/// of leaving the box shut.
	/// </summary>
	private bool isOpenNewGameMenu = false;

	void Awake()
	{
		Application.targetFrameRate = 60;
	}

	// Use this for initialization
	void Start()
	{
		Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen("home","home");
		//set bounds
		Bounds orthoBound = Utilities.OrthographicBounds();
		// The menu fills the camera height minus two banner bands and a 5% margin. With
		// bannerAdsRatio 0.075 that is 1 - 0.15 - 0.05 = 0.8 of the visible height.
		float desireHeightScale = orthoBound.size.y * (1 - GameController.bannerAdsRatio * 2 - 0.05f);
		float scale = desireHeightScale / GetComponent<RectTransform>().rect.size.y;
		transform.localScale = Vector3.one * scale;




		RectTransform coverRect = coverObject.GetComponent<RectTransform>();
		RectTransform canvasMainMenuRect = canvasMainMenu.GetComponent<RectTransform>();
		// The main canvas gets offsets 100 times the cover's size and is then scaled by 0.01. Its
		// world size therefore matches the cover, while its own layout works in units 100 times
		// larger.
		canvasMainMenuRect.offsetMax = new Vector2(coverRect.rect.size.x / 2, coverRect.rect.size.y / 2) * 100;
		canvasMainMenuRect.offsetMin = new Vector2(-coverRect.rect.size.x / 2, -coverRect.rect.size.y / 2) * 100;
		canvasMainMenuRect.transform.localScale = Vector2.one * 0.01f;

		boxAction.InitItemsPos();

		boxAction.OnBoxDidClosed += OnBoxDidClose;
		boxAction.OnBoxDidOpen += OnBoxDidOpen;
		boxAction.OnBoxWillOpen += OnBoxWillOpen;


		// Starts one full screen height below centre so that the tween slides the menu up into
		// view. iTween then sends OpenInitCover to this object by name, so that method name must
		// stay as written.
		transform.position = Vector3.zero - new Vector3(0, orthoBound.size.y);
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 0.5f,  "oncompletetarget", gameObject, "onComplete", "OpenInitCover", "easeType", iTween.EaseType.easeInOutCubic));

		UpdateTextBoardSize();
		UpdateTextGameMode();
	}
	
	// Update is called once per frame
	void Update()
	{
	}


	private void UpdateTextBoardSize()
	{
		textBoardSize.text = GameData.getSharedGamedata().boardSize + "x12";
	}

	private void UpdateTextGameMode()
	{
		textGameMode.text = GameData.GetGameModeString(GameData.getSharedGamedata().gameMode);
	}


	private void OnBoxDidClose()
	{
		Debug.Log("Did close");
		// Both option canvases are hidden whenever the cover shuts. If a size was just picked, the
		// mode menu opens straight away.
		canvasModeMenu.SetActive(false);
		canvasSizeMenu.SetActive(false);
		if (isOpenNewGameMenu)
		{
			ShowModeOptions();
		}
	}

	private void OnBoxDidOpen()
	{
		if (isOpenNewGameMenu)
		{
			isOpenNewGameMenu = false;
		}
	}

	private void OnBoxWillOpen()
	{

	}

	public void ButtonRemoveAds()
	{
		GlobalServices.purchaser.BuyRemoveAds();
	}

	public void ButtonLeaderboards()
	{
		Social.ShowLeaderboardUI();
	}

	public void ShowBoardSizeOptions()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent( "home_click_board_size" );
		canvasSizeMenu.SetActive(true);
		canvasModeMenu.SetActive(false);
		boxAction.OpenCover();
	}

	public void DidSelectSize(int size)
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent( "home_click_choose_board_size" );
		GameData sharedGameData = GameData.getSharedGamedata();
		// The size goes into the shared GameData, which GameController.Start later copies into
		// Board.nCol.
		sharedGameData.boardSize = size;

		UpdateTextBoardSize();
		
		boxAction.CloseCover();
		isOpenNewGameMenu = true;
	}

	public void ShowModeOptions()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent( "home_click_choose_mode" );
		canvasSizeMenu.SetActive(false);
		canvasModeMenu.SetActive(true);
		boxAction.OpenCover();
	}

	public void DidSelectModeClassic() 
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent( "home_click_choose_classic" );
		GameData sharedGameData = GameData.getSharedGamedata();
		// Sets both the static mode, which GameController reads when the next scene starts, and
		// the stored mode. Tutorial is switched off so that the score board and block setup follow
		// the chosen mode.
		GameController.gameMode = GameController.GameMode.Classic;
		sharedGameData.gameMode = GameController.GameMode.Classic;
		GameController.tutorialMode = false;
		DropBoard(false);
	}

	public void DidSelectModeFollowing()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent( "home_click_choose_following" );
		GameData sharedGameData = GameData.getSharedGamedata();
		GameController.gameMode = GameController.GameMode.Following;
		sharedGameData.gameMode = GameController.GameMode.Following;
		GameController.tutorialMode = false;
		DropBoard(false);
	}

	public void DidSelectModeMaster()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent( "home_click_choose_master" );
		GameData sharedGameData = GameData.getSharedGamedata();
		GameController.gameMode = GameController.GameMode.Master;
		sharedGameData.gameMode = GameController.GameMode.Master;
		GameController.tutorialMode = false;
		DropBoard(false);
	}

	public void DidSelectModeTutorial()
	{
		// Tutorial leaves gameMode unchanged and keeps the cover visible while the board drops.
		GameController.tutorialMode = true;
		DropBoard(true);
	}

	public void DropBoard(bool showCover)
	{
		boxAction.HideBackButtonNoAnim();
		coverObject.SetActive(showCover);
		Rigidbody2D rb2d = GetComponent<Rigidbody2D>();
		// Making the body non-kinematic hands the board to physics. The upward force of 800 throws
		// it, and NewGame runs by name after 0.8 s to load GameScene.
		rb2d.isKinematic = false;
		rb2d.AddForce(new Vector2(0, 800));

		Invoke("NewGame", 0.8f);
	}

	private void NewGame()
	{
		Application.LoadLevel("GameScene");
	}
}
