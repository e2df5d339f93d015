/*
 * Builds the scenes and prefabs in code: the scenes table maps each scene name to a method that
 * creates its objects, and the resources table maps a resource path to a factory delegate or, for
 * the dot and menu images, a ready sprite. Scene builders and prefab factories fetch other prefabs
 * with Resources.Load under the same paths the resources table uses as keys. Most objects come
 * from the helpers at the end, which set parent, local position and size, and each builder then
 * stores the parts in the game components' fields and hooks button listeners to their methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// What the scene and prefab files hold: the objects, their components, the fields the inspector
// fills and the buttons' listeners, built in code. The player is handed both tables.
public class SceneTable
{
	/// <summary>
	/// Each of the three builders starts with CreateCamera, so every scene gets its own camera from
	/// here.
	/// </summary>
	public static Dictionary<string, Action> scenes = new Dictionary<string, Action>() {
		{ "LoadScene", LoadScene },
		{ "MenuScene", MenuScene },
		{ "GameScene", GameScene },
	};

	/// <summary>
	/// Built once, when SceneTable is first used. Prefab entries are Func&lt;GameObject&gt; and run
	/// only when called, so each call builds a fresh object tree, while the dot and menu sprites
	/// are made here straight away and shared.
	/// </summary>
	public static Dictionary<string, object> resources = BuildResources();

	static Dictionary<string, object> BuildResources()
	{
		Dictionary<string, object> table = new Dictionary<string, object>();
		for (int size = 4; size <= 6; size++)
		{
			// Copies the loop variable: a C# for loop shares one variable across iterations, so
			// lambdas capturing size would all see 7 once the loop ends.
			int nCol = size;
			// Gives the keys Game/Board4, Game/Board5 and Game/Board6.
			table["Game/Board" + nCol] = new Func<GameObject>(() => BoardBgrPrefab(nCol));
		}
		table["Game/ScoreBoard"] = new Func<GameObject>(() => ScoreBoardPanelPrefab(false));
		// Shares the ScoreBoard delegate, so the tutorial gets the same non-Following panel.
		table["Game/ScoreBoardTutorial"] = table["Game/ScoreBoard"];
		table["Game/ScoreBoardFollowing"] = new Func<GameObject>(() => ScoreBoardPanelPrefab(true));
		table["Game/ScoreLabel"] = new Func<GameObject>(ScoreLabelPrefab);
		table["Game/BrokenPiece1"] = new Func<GameObject>(() => BrokenPiecePrefab(1));
		table["Game/BrokenPiece2"] = new Func<GameObject>(() => BrokenPiecePrefab(2));
		table["Prefabs/Block"] = new Func<GameObject>(BlockPrefab);
		table["Prefabs/Tile"] = new Func<GameObject>(() => TilePrefab(false));
		table["Prefabs/Tile White"] = new Func<GameObject>(() => TilePrefab(true));
		// BlankSprite runs inside the lambda, so each call makes a new question sprite as well as
		// a new object.
		table["Prefabs/Question"] = new Func<GameObject>(() => CreateSprite("Question", null, BlankSprite("Dominos/question", 100, 100)).gameObject);
		table["Prefabs/Tutorial"] = new Func<GameObject>(TutorialPrefab);
		table["Prefab/CanvasDidRemoveAds"] = new Func<GameObject>(CanvasDidRemoveAdsPrefab);
		for (int numDots = 0; numDots <= 6; numDots++)
		{
			// Seven entries, dot_0 to dot_6, stored as Sprite rather than as a factory, so every
			// reader gets the same instance.
			table["Dominos/dot_" + numDots] = BlankSprite("Dominos/dot_" + numDots, 100, 100);
		}
		string[] menuImages = { "sound_on@2x", "sound_off@2x", "music_on@2x", "music_off@2x",
			"button_control_domino", "button_control_domino_hover", "button_control_finger", "button_control_finger_hover" };
		foreach (string image in menuImages)
		{
			table["Menu/" + image] = BlankSprite("Menu/" + image, 100, 100);
		}
		return table;
	}

	#region Scenes

	static void LoadScene()
	{
		CreateCamera();

		GameObject audioObject = new GameObject("AudioManager");
		AudioManager audioManager = audioObject.AddComponent<AudioManager>();
		// Four AudioSources share one object; the fourth, audioSourceBackground, is the one given
		// the music clip below.
		audioManager.audioSource = audioObject.AddComponent<AudioSource>();
		audioManager.audioSource2 = audioObject.AddComponent<AudioSource>();
		audioManager.audioSourceLoop = audioObject.AddComponent<AudioSource>();
		audioManager.audioSourceBackground = audioObject.AddComponent<AudioSource>();
		// Each clip is a one-second blank clip from CreateClip, named after its field.
		audioManager.musicBackground = CreateClip("musicBackground");
		audioManager.buttonClicked = CreateClip("buttonClicked");
		audioManager.flashScreen = CreateClip("flashScreen");
		audioManager.dominoBroken1 = CreateClip("dominoBroken1");
		audioManager.dominoBroken2 = CreateClip("dominoBroken2");
		audioManager.dominoBroken3 = CreateClip("dominoBroken3");
		audioManager.dominoDrop = CreateClip("dominoDrop");
		audioManager.dragBlock = CreateClip("dragBlock");
		audioManager.newBlock = CreateClip("newBlock");
		audioManager.pointsRun = CreateClip("pointsRun");
		audioManager.audioSourceBackground.clip = audioManager.musicBackground;
		// Music starts as soon as this scene is built; nothing here reads GameData.isMusicOff.
		audioManager.audioSourceBackground.Play();

		new GameObject("Admob").AddComponent<GoogleMobileAdsDemoScript>();

		GameObject services = new GameObject("Services");
		// Purchaser must be added first: adding GlobalServices to an active object runs its Awake
		// at once, and that Awake fetches the Purchaser with GetComponent, so the reverse order
		// would store null.
		services.AddComponent<Purchaser>();
		services.AddComponent<GlobalServices>();

		new GameObject("MainMenuLoadScene").AddComponent<MainMenuLoadScene>();
	}

	static void MenuScene()
	{
		CreateCamera();

		// The 5 by 9 unit box matches its 500 by 900 pixel sprite at a hundred pixels per unit; a
		// null parent puts it at the scene root.
		GameObject box = CreateObject("BoardMenu", null, 0, 0, 5, 9);
		box.AddComponent<SpriteRenderer>().sprite = BlankSprite("Menu/box", 500, 900);
		BoardMenu menu = box.AddComponent<BoardMenu>();
		BoxAction boxAction = box.AddComponent<BoxAction>();
		box.AddComponent<SoundButton>();
		// Kinematic, so gravity does not pull the menu box down.
		box.AddComponent<Rigidbody2D>().isKinematic = true;
		menu.boxAction = boxAction;

		// Created inactive, so the size buttons stay hidden until this canvas is activated.
		menu.canvasSizeMenu = CreateCanvas("CanvasSizeMenu", box, false);
		for (int size = 4; size <= 6; size++)
		{
			// Same per-iteration copy as in BuildResources, so each button passes its own size.
			int boardSize = size;
			// y = (5 - size) * 150 pixels: size 4 at 150, 5 at 0 and 6 at -150, which the canvas's
			// 0.01 scale turns into 1.5 unit steps.
			CreateButton("Button" + size, menu.canvasSizeMenu, 0, (5 - size) * 150, () => menu.DidSelectSize(boardSize));
		}

		menu.canvasModeMenu = CreateCanvas("CanvasModeMenu", box, false);
		// The four mode buttons are 150 pixels apart, from 225 down to -225.
		CreateButton("ButtonClassic", menu.canvasModeMenu, 0, 225, menu.DidSelectModeClassic);
		CreateButton("ButtonFollowing", menu.canvasModeMenu, 0, 75, menu.DidSelectModeFollowing);
		CreateButton("ButtonMaster", menu.canvasModeMenu, 0, -75, menu.DidSelectModeMaster);
		CreateButton("ButtonTutorial", menu.canvasModeMenu, 0, -225, menu.DidSelectModeTutorial);

		// The cover is a child of the box with the same 5 by 9 size, so it moves with the box.
		GameObject cover = CreateObject("Cover", box, 0, 0, 5, 9);
		cover.AddComponent<SpriteRenderer>().sprite = BlankSprite("Menu/cover", 500, 900);
		// BoardMenu and BoxAction hold the same cover object.
		menu.coverObject = boxAction.coverObject = cover;

		// Unlike the size and mode canvases, this holder is made by CreateObject, so it is active
		// from the start.
		menu.canvasMainMenu = CreateObject("CanvasMainMenu", cover, 0, 0, 0, 0);
		// Both texts start empty.
		menu.textBoardSize = CreateText("TextBoardSize", menu.canvasMainMenu, 0, 330, "");
		menu.textGameMode = CreateText("TextGameMode", menu.canvasMainMenu, 0, 250, "");
		CreateButton("ButtonBoardSize", menu.canvasMainMenu, 0, 120, menu.ShowBoardSizeOptions);
		CreateButton("ButtonMode", menu.canvasMainMenu, 0, 20, menu.ShowModeOptions);
		CreateButton("ButtonRemoveAds", menu.canvasMainMenu, 0, -80, menu.ButtonRemoveAds);
		CreateButton("ButtonLeaderboards", menu.canvasMainMenu, 0, -180, menu.ButtonLeaderboards);

		PanelSettings settings = menu.canvasMainMenu.AddComponent<PanelSettings>();
		// A null action means CreateButton adds no listener; the four settings buttons sit in a
		// row 100 pixels apart, from x -150 to 150.
		settings.buttonSound = CreateButton("ButtonSound", menu.canvasMainMenu, -150, -330, null);
		settings.buttonMusic = CreateButton("ButtonMusic", menu.canvasMainMenu, -50, -330, null);
		settings.buttonDomino = CreateButton("ButtonDomino", menu.canvasMainMenu, 50, -330, null);
		settings.buttonFinger = CreateButton("ButtonFinger", menu.canvasMainMenu, 150, -330, null);
		// CreateButton puts an Image on every button object, so each of these lookups finds one.
		settings.imgButtonSound = settings.buttonSound.GetComponent<Image>();
		settings.imgButtonMusic = settings.buttonMusic.GetComponent<Image>();
		settings.imgButtonDomino = settings.buttonDomino.GetComponent<Image>();
		settings.imgButtonFinger = settings.buttonFinger.GetComponent<Image>();

		// A null parent puts the back-button canvas at the scene root rather than under the box.
		CreateBackButton(boxAction, null);
	}

	static void GameScene()
	{
		CreateCamera();

		GameObject controllerObject = new GameObject("GameController");
		GameController controller = controllerObject.AddComponent<GameController>();
		// Loads the three score-board prefabs; ScoreBoardTutorial resolves to the same factory as
		// ScoreBoard.
		controller.scoreBoardPrefab = Resources.Load<GameObject>("Game/ScoreBoard");
		controller.scoreBoardFollowingPrefab = Resources.Load<GameObject>("Game/ScoreBoardFollowing");
		controller.scoreBoardTutorialPrefab = Resources.Load<GameObject>("Game/ScoreBoardTutorial");

		controller.board = CreateObject("Board", controllerObject, 0, 0, 0, 0);
		Board board = controller.board.AddComponent<Board>();
		// A BoxCollider at its default size; nothing here sizes it.
		controller.board.AddComponent<BoxCollider>();
		board.scoreLabelPrefab = Resources.Load<GameObject>("Game/ScoreLabel");
		board.brokenPiece1 = Resources.Load<GameObject>("Game/BrokenPiece1");
		board.brokenPiece2 = Resources.Load<GameObject>("Game/BrokenPiece2");
	}

	#endregion

	#region Prefabs

	static GameObject BoardBgrPrefab(int nCol)
	{
		// The frame is nCol + 0.4 by 12.4 units; for nCol 5 that is 5.4 by 12.4, which the 540 by
		// 1240 pixel sprite below fills at a hundred pixels per unit.
		GameObject boardBgr = CreateObject("BoardBgr", null, 0, 0, nCol + 0.4f, 12.4f);
		boardBgr.AddComponent<SpriteRenderer>().sprite = BlankSprite("Game/Board" + nCol, nCol * 100 + 40, 1240);
		BoardBgr boardBgrMono = boardBgr.AddComponent<BoardBgr>();
		BoxActionGame boxAction = boardBgr.AddComponent<BoxActionGame>();
		boardBgr.AddComponent<SoundButton>();
		boardBgr.AddComponent<Rigidbody2D>();

		// The play area is nCol by 12 units, leaving a 0.2 unit border on each side inside the
		// frame.
		boardBgrMono.boardObject = CreateObject("BoardObject", boardBgr, 0, 0, nCol, 12);
		GameObject cover = CreateObject("Cover", boardBgr, 0, 0, nCol + 0.4f, 12.4f);
		cover.AddComponent<SpriteRenderer>().sprite = BlankSprite("Game/Cover", nCol * 100 + 40, 1240);
		// BoardBgr and BoxActionGame hold the same cover, which matches the frame size.
		boardBgrMono.coverObject = boxAction.coverObject = cover;

		// Both game-over canvases and the pause canvas are children of the cover and are created
		// active.
		GameObject canvasGameOver = CreateCanvas("CanvasGameOver", cover, true);
		boxAction.canvasGameOver = canvasGameOver.AddComponent<CanvasGameOver>();
		// Positions are canvas pixels: block count at 300 and score at 100 sit 3 and 1 units above
		// the centre.
		boxAction.canvasGameOver.textBlockCount = CreateText("TextBlockCount", canvasGameOver, 0, 300, "0");
		boxAction.canvasGameOver.textScore = CreateText("TextScore", canvasGameOver, 0, 100, "0");
		// Passing true adds the three board-size buttons beside restart and home.
		boxAction.canvasGameOver.buttons = CreateGameButtons(canvasGameOver, true);

		GameObject canvasGameOverFollowing = CreateCanvas("CanvasGameOverFollowing", cover, true);
		boxAction.canvasGameOverFollowing = canvasGameOverFollowing.AddComponent<CanvasGameOverFollowing>();
		boxAction.canvasGameOverFollowing.textWhiteCount = CreateText("TextWhiteCount", canvasGameOverFollowing, 0, 200, "0");
		boxAction.canvasGameOverFollowing.buttons = CreateGameButtons(canvasGameOverFollowing, true);

		GameObject canvasPause = CreateCanvas("CanvasPause", cover, true);
		boxAction.canvasGamePause = canvasPause.AddComponent<CanvasPause>();
		// The pause canvas gets only restart and home, and its buttons object is not stored.
		CreateGameButtons(canvasPause, false);

		// Here the back-button canvas is parented to the frame, whereas the menu puts it at the
		// scene root.
		CreateBackButton(boxAction, boardBgr);
		return boardBgr;
	}

	static GameObject ScoreBoardPanelPrefab(bool following)
	{
		// 9 by 3 units, matching the 900 by 300 pixel sprite.
		GameObject panel = CreateObject("ScoreBoardPanel", null, 0, 0, 9, 3);
		panel.AddComponent<SpriteRenderer>().sprite = BlankSprite("Game/ScoreBoard", 900, 300);
		ScoreBoardPanel panelMono = panel.AddComponent<ScoreBoardPanel>();

		GameObject canvas = CreateCanvas("Canvas", panel, true);
		// A Following panel fills only the white-count texts, with the current count starting at
		// 4, and a standard panel only the score and block texts; the other fields stay unset on
		// ScoreBoardPanel.
		if (following)
		{
			panelMono.textCurrentNumWhite = CreateText("TextCurrentNumWhite", canvas, -300, 50, "4");
			panelMono.textBestNumWhite = CreateText("TextBestNumWhite", canvas, -300, -80, "0");
		}
		else
		{
			panelMono.textScore = CreateText("TextScore", canvas, -300, 50, "0");
			panelMono.textBestScore = CreateText("TextBestScore", canvas, -300, -80, "0");
			panelMono.textBlockCount = CreateText("TextBlockCount", canvas, 300, 50, "0");
			panelMono.textBestBlockCount = CreateText("TextBestBlockCount", canvas, 300, -80, "0");
		}
		// The pause button sits 3.8 units right of and 1.1 above the panel centre and gets no
		// listener here.
		panelMono.buttonPause = CreateButton("ButtonPause", canvas, 380, 110, null);

		// The next-block preview is 2.4 units square at the panel centre.
		GameObject nextBlock = CreateObject("NextBlock", panel, 0, 0, 2.4f, 2.4f);
		ScoreBoard scoreBoard = nextBlock.AddComponent<ScoreBoard>();
		scoreBoard.blockPrefab = Resources.Load<GameObject>("Prefabs/Block");
		scoreBoard.audioSource = nextBlock.AddComponent<AudioSource>();
		// Reads AudioManager.Instance() each time the factory runs, not when the resources table
		// is built.
		scoreBoard.audioSource.clip = AudioManager.Instance().newBlock;
		panelMono.scoreBoard = nextBlock;
		return panel;
	}

	static GameObject BlockPrefab()
	{
		// A zero-size object carrying only the Block component and a BoxCollider at its default
		// size.
		GameObject block = CreateObject("Block", null, 0, 0, 0, 0);
		block.AddComponent<Block>();
		block.AddComponent<BoxCollider>();
		return block;
	}

	static GameObject TilePrefab(bool white)
	{
		GameObject tile = CreateObject("Tile", null, 0, 0, 1, 1);
		// The root renderer gets no sprite here.
		tile.AddComponent<SpriteRenderer>();
		Tile tileMono = tile.AddComponent<Tile>();
		tileMono.questionPrefab = Resources.Load<GameObject>("Prefabs/Question");
		// Four layer renderers, all without sprites, each on its own child object made by
		// CreateSprite.
		tileMono.layerRendererShadow = CreateSprite("Shadow", tile, null);
		tileMono.layerRendererColor = CreateSprite("Color", tile, null);
		tileMono.layerRendererTransparent = CreateSprite("Transparent", tile, null);
		tileMono.layerRendererNumDots = CreateSprite("NumDots", tile, null);
		// Each layer field points at its renderer's own object, so toggling the object and
		// changing the renderer reach the same layer.
		tileMono.layerShadow = tileMono.layerRendererShadow.gameObject;
		tileMono.layerColor = tileMono.layerRendererColor.gameObject;
		tileMono.layerTransparent = tileMono.layerRendererTransparent.gameObject;
		tileMono.layerNumDots = tileMono.layerRendererNumDots.gameObject;
		// Only white tiles get the pattern layer and the number text; for plain tiles those fields
		// stay unset.
		if (white)
		{
			tileMono.layerRendererWhitePattern = CreateSprite("WhitePattern", tile, BlankSprite("Dominos/white_pattern", 100, 100));
			tileMono.layerWhitePattern = tileMono.layerRendererWhitePattern.gameObject;
			GameObject canvas = CreateCanvas("CanvasTextNumWhite", tile, true);
			// CreateCanvas only makes a scaled holder, so the Canvas component is added here.
			tileMono.canvasTextNumWhite = canvas.AddComponent<Canvas>();
			tileMono.textNumWhite = CreateText("TextNumWhite", canvas, 0, 0, "");
		}
		return tile;
	}

	static GameObject ScoreLabelPrefab()
	{
		// Made by CreateSprite with no sprite, so the root has a SpriteRenderer but no
		// RectTransform.
		GameObject label = CreateSprite("ScoreLabel", null, null).gameObject;
		ScoreLabel labelMono = label.AddComponent<ScoreLabel>();
		label.AddComponent<Rigidbody2D>();
		GameObject canvas = CreateCanvas("Canvas", label, true);
		labelMono.canvas = canvas.AddComponent<Canvas>();
		labelMono.textNumScore = CreateText("TextNumScore", canvas, 0, 0, "");
		return label;
	}

	static GameObject BrokenPiecePrefab(int number)
	{
		// number picks the art, broken_piece_1 or broken_piece_2, each 20 by 20 pixels, or 0.2
		// units.
		GameObject piece = CreateSprite("BrokenPiece", null, BlankSprite("Game/broken_piece_" + number, 20, 20)).gameObject;
		piece.AddComponent<BrokenPiece>();
		piece.AddComponent<Rigidbody2D>();
		return piece;
	}

	static GameObject TutorialPrefab()
	{
		GameObject tutorialObject = CreateObject("Tutorial", null, 0, 0, 0, 0);
		Tutorial tutorial = tutorialObject.AddComponent<Tutorial>();
		string[] texts = { "Drag the domino over a column and let it go",
			"Drop the 1 onto the other 1 to break them",
			"Four white tiles that touch break together" };
		// The steps array is sized from texts, so adding a text adds a step object.
		tutorial.steps = new GameObject[texts.Length];
		for (int i = 0; i < texts.Length; i++)
		{
			// Each step sits 4 units above the tutorial root.
			tutorial.steps[i] = CreateObject("Step" + (i + 1), tutorialObject, 0, 4, 0, 0);
			CreateText("TextStep" + (i + 1), tutorial.steps[i], 0, 0, texts[i]).gameObject.AddComponent<TutorialText>();
			// Only the first step starts active.
			tutorial.steps[i].SetActive(i == 0);
		}
		// Only step one gets TutorialStepOne and the 60 by 60 pixel pointer sprite.
		TutorialStepOne stepOne = tutorial.steps[0].AddComponent<TutorialStepOne>();
		stepOne.pointer = CreateSprite("Pointer", tutorial.steps[0], BlankSprite("Tutorial/pointer", 60, 60)).gameObject;

		tutorial.tryAgain = CreateText("TextTryAgain", tutorialObject, 0, 2, "Try again!").gameObject;
		// The try-again text and the congratulations group both start hidden.
		tutorial.tryAgain.SetActive(false);
		tutorial.congratulations = CreateObject("Congratulations", tutorialObject, 0, 2, 0, 0);
		CreateText("TextCongratulations", tutorial.congratulations, 0, 0, "Congratulations!");
		// The OK button, 1 unit below the congratulations text, calls Tutorial.ButtonOKTutorial.
		CreateButton("ButtonOK", tutorial.congratulations, 0, -1, tutorial.ButtonOKTutorial);
		tutorial.congratulations.SetActive(false);
		return tutorialObject;
	}

	static GameObject CanvasDidRemoveAdsPrefab()
	{
		// Built with CreateObject plus a Canvas component, so unlike a CreateCanvas result it is
		// active and keeps scale 1.
		GameObject canvas = CreateObject("CanvasDidRemoveAds", null, 0, 0, 0, 0);
		canvas.AddComponent<Canvas>();
		CreateText("TextDidRemoveAds", canvas, 0, 0, "Ads removed. Thank you!");
		return canvas;
	}

	#endregion

	#region Parts

	static void CreateCamera()
	{
		GameObject cameraObject = new GameObject("Main Camera");
		// With an orthographic camera, size 9.6 gives a view 19.2 units tall, or 1920 pixels at a
		// hundred per unit, the same height as the back-button canvas.
		cameraObject.AddComponent<Camera>().orthographicSize = 9.6f;
		// z -10 puts the camera in front of the objects at z 0, which it faces along +z.
		cameraObject.transform.position = new Vector3(0, 0, -10);
	}

	static GameObject CreateGameButtons(GameObject canvas, bool sizeButtons)
	{
		GameObject buttons = CreateObject("Buttons", canvas, 0, 0, 0, 0);
		// These listeners read GameController.sharedInstance when clicked, not when built, so the
		// buttons can be made before a controller exists.
		CreateButton("ButtonRestart", buttons, -100, -200, () => GameController.sharedInstance.Reset(true));
		CreateButton("ButtonHome", buttons, 100, -200, () => GameController.sharedInstance.GoToHome());
		// With sizeButtons false the loop test fails at once and no size buttons are made;
		// otherwise sizes 4, 5 and 6 sit at x -120, 0 and 120.
		for (int size = 4; sizeButtons && size <= 6; size++)
		{
			// Per-iteration copy, so each button starts a game with its own column count.
			int numColumn = size;
			CreateButton("Button" + size, buttons, (size - 5) * 120, -400, () => GameController.sharedInstance.NewGameWithNumColumn(numColumn));
		}
		return buttons;
	}

	static void CreateBackButton(BoxAction boxAction, GameObject parent)
	{
		// The canvas starts inactive.
		boxAction.canvasBackButton = CreateCanvas("CanvasBackButton", parent, false);
		// Overrides CreateObject's zero size with 920 by 1920 pixels, 9.2 by 19.2 units after the
		// canvas scale.
		boxAction.canvasBackButton.GetComponent<RectTransform>().sizeDelta = new Vector2(920, 1920);
		// No listener is added here.
		boxAction.buttonBack = CreateButton("ButtonBack", boxAction.canvasBackButton, -640, 860, null);
	}

	static GameObject CreateObject(string name, GameObject parent, float x, float y, float width, float height)
	{
		// Adding RectTransform at creation is what lets the sizeDelta line below find one; objects
		// from CreateSprite lack it.
		GameObject gameObject = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			// With worldPositionStays false the localPosition set next is relative to the parent,
			// so under a 0.01-scaled canvas x = 150 lands 1.5 units off.
			gameObject.transform.SetParent(parent.transform, false);
		}
		// z is 0 for every object built here.
		gameObject.transform.localPosition = new Vector3(x, y);
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		return gameObject;
	}

	// a canvas whose children are placed in pixels, a hundred to its parent's unit
	static GameObject CreateCanvas(string name, GameObject parent, bool active)
	{
		GameObject canvas = CreateObject(name, parent, 0, 0, 0, 0);
		canvas.transform.localScale = Vector3.one * 0.01f;
		// In Unity, components added later under an inactive canvas get no Awake until it becomes
		// active.
		canvas.SetActive(active);
		return canvas;
	}

	static Text CreateText(string name, GameObject parent, float x, float y, string text)
	{
		// Every text box is 200 by 60 in its parent's local units.
		Text label = CreateObject(name, parent, x, y, 200, 60).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button CreateButton(string name, GameObject parent, float x, float y, UnityAction action)
	{
		// Every button is 160 by 80 local units, with its Image added before the Button.
		GameObject buttonObject = CreateObject(name, parent, x, y, 160, 80);
		buttonObject.AddComponent<Image>();
		Button button = buttonObject.AddComponent<Button>();
		// A null action adds no listener; the pause, settings and back buttons are built that way.
		if (action != null)
		{
			button.onClick.AddListener(action);
		}
		return button;
	}

	static SpriteRenderer CreateSprite(string name, GameObject parent, Sprite sprite)
	{
		// A plain GameObject without RectTransform, unlike CreateObject, placed at the parent's
		// origin; a null sprite leaves an empty renderer.
		GameObject spriteObject = new GameObject(name);
		if (parent != null)
		{
			spriteObject.transform.SetParent(parent.transform, false);
		}
		SpriteRenderer renderer = spriteObject.AddComponent<SpriteRenderer>();
		renderer.sprite = sprite;
		return renderer;
	}

	// blank placeholder art, a hundred pixels to the unit
	static Sprite BlankSprite(string name, int width, int height)
	{
		// The rect covers the whole new texture and the pivot is its centre, so a 500 by 900
		// sprite spans 5 by 9 units around the object's position.
		Sprite sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	static AudioClip CreateClip(string name)
	{
		// 44100 samples at 44100 Hz on one channel make a one-second mono clip, not streamed, with
		// no sample data written.
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}

	#endregion
}
