/*
 * Reads commands from standard input and turns them into game frames through one Host. The
 * constructor builds the Player, loads the first scene and runs one second of frames. Run splits
 * each line into a command name and numeric arguments. Touches go to Player.Frame one frame at a
 * time, a click calls a button's listeners and then runs one frame, and wait runs 60 frames per
 * second. ScreenLines reads the scene back for the screen command and for tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The host's part: hands the player the game's scenes and Resources, loads the first scene, runs
// frames, turns typed lines into touches and clicks, and prints what the screen shows.
public class Host
{
	/// <summary>
	/// Every frame, touched or not, is run through this player, so commands only change the game by
	/// calling its Frame.
	/// </summary>
	public readonly Player player;

	// how many words each command takes after its name
	static readonly Dictionary<string, int> argumentCounts = new Dictionary<string, int> { { "click", 1 }, { "tap", 2 }, { "drag", 4 }, { "wait", 1 } };

	public Host(string dataPath)
	{
		// The player must exist before LoadLevel, and the one-second wait after it runs 60 frames
		// so the first scene is in place before any command is read.
		player = new Player(SceneTable.scenes, SceneTable.resources, dataPath);
		Application.LoadLevel("LoadScene");
		Run("wait 1");
	}

	public void Run(string line)
	{
		// Repeated spaces give no empty words. A word that is not a number becomes 0, so "tap a b"
		// taps at 0,0.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, out float n) ? n : 0).ToArray();
		// Unknown commands get 0 from GetValueOrDefault, pass this check and reach the default
		// case. An empty line skips the check and falls to case null. For example, "drag 1 2" has
		// 2 arguments against the 4 needed and throws.
		if (words.Length > 0 && words.Length - 1 < argumentCounts.GetValueOrDefault(words[0])) {
			throw new ArgumentException(words[0] + " needs " + argumentCounts[words[0]] + " arguments");
		}
		switch (words.FirstOrDefault()) {
		case "click":
			// Buttons are matched by object name, and the first match wins if several share a
			// name.
			Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == words[1]);
			if (button == null) {
				throw new ArgumentException("no active button " + words[1]);
			}
			button.onClick.Invoke();
			// The frame lets what the listeners started take effect before the next command.
			player.Frame();
			break;
		case "tap":
			// A tap is two frames at the same point, with no Moved phase between them.
			Touch(TouchPhase.Began, numbers[0], numbers[1]);
			Touch(TouchPhase.Ended, numbers[0], numbers[1]);
			break;
		case "drag":
			Touch(TouchPhase.Began, numbers[0], numbers[1]);
			// The drag is split into four Moved frames at quarter steps, so it takes six frames in
			// all. For example, "drag 540 900 740 900" moves through x = 590, 640, 690 and 740.
			for (int i = 1; i <= 4; i++) {
				Touch(TouchPhase.Moved, numbers[0] + (numbers[2] - numbers[0]) * i / 4, numbers[1] + (numbers[3] - numbers[1]) * i / 4);
			}
			Touch(TouchPhase.Ended, numbers[2], numbers[3]);
			break;
		case "wait":
			// The count is round(seconds × 60), so "wait 0.5" runs 30 frames and a zero or
			// negative time runs none.
			for (int frame = 0; frame < Math.Round(numbers[0] * 60); frame++) {
				player.Frame();
			}
			break;
		case "screen":
			Console.Write(ScreenLines());
			break;
		case null:
			break;
		default:
			throw new ArgumentException("unknown command " + words[0]);
		}
	}

	void Touch(TouchPhase phase, float x, float y)
	{
		player.Frame(new Touch { position = new Vector2(x, y), phase = phase });
	}

	// each active Text, Button and shown sprite with its screen position, top to bottom
	public static string ScreenLines()
	{
		List<(Transform transform, string line)> items = new List<(Transform, string)>();
		items.AddRange(Object.FindObjectsOfType<Text>().Select(t => (t.transform, "text " + t.name + ": " + t.text)));
		items.AddRange(Object.FindObjectsOfType<Button>().Select(b => (b.transform, "button " + b.name)));
		items.AddRange(Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.sprite != null)
			.Select(s => (s.transform, "sprite " + s.sprite.name + (s.color.a < 1 ? " (shadow)" : ""))));
		items.AddRange(Object.FindObjectsOfType<Image>().Where(i => i.sprite != null).Select(i => (i.transform, "image " + i.name + ": " + i.sprite.name)));
		// Items scaled to zero width are dropped as hidden, and so is anything that projects
		// outside the screen. Rows are grouped by y rounded to whole pixels, so y = 900.3 and
		// 899.8 share a row and are ordered by x.
		return string.Concat(items.Where(i => i.transform.lossyScale.x != 0)
			.Select(i => (screen: Camera.main.WorldToScreenPoint(i.transform.position), i.line))
			.Where(i => i.screen.x >= 0 && i.screen.x <= Screen.width && i.screen.y >= 0 && i.screen.y <= Screen.height)
			.OrderByDescending(i => Math.Round(i.screen.y)).ThenBy(i => i.screen.x)
			.Select(i => string.Format("{0,5:0} {1,5:0}  {2}\n", i.screen.x, i.screen.y, i.line)));
	}

	static void Main()
	{
		// The Create option ensures the local application data folder exists; the DominoFit folder
		// under it is not created here.
		string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "DominoFit");
		Host host = new Host(dataPath);
		string line;
		// Only ArgumentException is caught and printed, so bad commands leave the loop running;
		// any other exception ends the program.
		while ((line = Console.ReadLine()) != null) {
			try {
				host.Run(line);
			} catch (ArgumentException e) {
				Console.WriteLine(e.Message);
			}
		}
	}
}
