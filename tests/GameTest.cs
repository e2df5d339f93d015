using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, in a data folder of its own, and drives it with the
// example's commands.
public class GameTest : IDisposable
{
	/// <summary>
	/// Each test gets a new folder, so no run sees another's saved data, and Dispose deletes it.
	/// </summary>
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "DominoFitTest-" + Guid.NewGuid());
	readonly TextWriter output = Console.Out;
	protected readonly StringWriter log = new StringWriter();
	protected Host host;

	public GameTest()
	{
		Console.SetOut(log);
		// Statics outlive a test. Clearing the shared GameData makes it load again from this
		// test's folder.
		typeof(GameData).GetField("sharedGameData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GameController.gameMode = GameController.GameMode.Master;
		GameController.tutorialMode = false;
	}

	public void Dispose()
	{
		Console.SetOut(output);
		// Flags a test may have set are put back for the next one.
		UnityPurchasing.paidStore = false;
		Social.localUser.authenticated = false;
		Directory.Delete(dataPath, true);
	}

	protected void FirstStart()
	{
		host = new Host(dataPath);
	}

	// a later start, after a first that showed the tutorial and left no flag in a new run
	protected void StartAtMenu()
	{
		FirstStart();
		GameController.tutorialMode = false;
		FirstStart();
	}

	protected void StartGame(string modeButton, int seed, string sizeButton = null)
	{
		StartAtMenu();
		if (sizeButton != null) {
			Run("click ButtonBoardSize", "wait 0.5", "click " + sizeButton, "wait 1");
		} else {
			Run("click ButtonMode", "wait 0.5");
		}
		// The seed is set after the menu clicks and before the mode, so one seed always deals the
		// same dominoes.
		UnityEngine.Random.InitState(seed);
		Run("click " + modeButton, "wait 3");
	}

	protected void Run(params string[] lines)
	{
		foreach (string line in lines) {
			host.Run(line);
		}
	}

	protected static GameController Game { get { return GameController.sharedInstance; } }
	protected static Board Board { get { return Game.board.GetComponent<Board>(); } }
	protected static GameData Data { get { return GameData.getSharedGamedata(); } }
	protected static string Screen { get { return Host.ScreenLines(); } }

	protected static string Text(string name)
	{
		return Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
	}

	protected static bool Shows(string buttonName)
	{
		return Object.FindObjectsOfType<Button>().Any(b => b.name == buttonName);
	}

	// the dots of the domino in play, bottom row first
	protected static string Domino()
	{
		Block block = Board.currentBlock.GetComponent<Block>();
		return string.Concat(block.matrix.Cast<GameObject>().Select(t => t.GetComponent<Tile>().numDots));
	}

	// the tiles on the board, a line a row from the top, "." for an empty cell
	protected static string Tiles()
	{
		// There are twelve rows. PixelToGrid gives the row in x and the column in y, and an unset
		// cell stays 0 and prints as '.'.
		char[,] grid = new char[12, Board.nCol];
		foreach (Tile tile in Object.FindObjectsOfType<Tile>().Where(t => t.transform.parent == Board.transform)) {
			Vector2 cell = Board.PixelToGrid(tile.transform.position);
			grid[(int)cell.x, (int)cell.y] = (char)('0' + tile.numDots);
		}
		return string.Concat(Enumerable.Range(0, 12).Reverse()
			.Select(r => new string(Enumerable.Range(0, Board.nCol).Select(c => grid[r, c] == 0 ? '.' : grid[r, c]).ToArray()))
			.Where(row => row.Trim('.') != "").Select(row => row + "\n"));
	}

	protected void Touch(TouchPhase phase, float x)
	{
		host.player.Frame(new Touch { position = new Vector2(x, 900), phase = phase });
	}

	protected void DropAt(int column, float seconds = 1.5f)
	{
		// Each column is tileWidth * 100 pixels from the one in play, measured from x 540.
		float x = 540 + (column - Board.currentGridPos.y) * Board.tileWidth * 100;
		Run("drag 540 900 " + x + " 900", "wait " + seconds);
	}

	// dominoes with a white go to the left, the others to the right
	protected void DropWhitesLeft()
	{
		// The right-hand column is nCol minus the domino's width, so the domino ends at the edge.
		DropAt(Domino().Contains('0') ? 0 : Board.nCol - Board.currentBlock.GetComponent<Block>().matrix.GetLength(1));
	}

	protected void Tap()
	{
		Run("tap 540 900", "wait 1.5");
	}

	protected void PlayToGameOver()
	{
		// The cap of 100 drops means a game that never ends still returns. The wait lets the
		// game-over screen appear.
		for (int drop = 0; drop < 100 && Game.gameState == GameController.GameState.Playing; drop++) {
			Tap();
		}
		Run("wait 5");
	}

	// each score label that shows while the game runs for the given time
	protected string[] ScoreLabels(float seconds)
	{
		List<ScoreLabel> labels = new List<ScoreLabel>();
		for (int frame = 0; frame < seconds * 60; frame++) {
			host.player.Frame();
			// Labels are gathered every frame because they may vanish. Except keeps each label
			// once, in the order first seen.
			labels.AddRange(Object.FindObjectsOfType<ScoreLabel>().Except(labels));
		}
		return labels.Select(l => l.textNumScore.text).ToArray();
	}
}
