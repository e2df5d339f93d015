/*
 * Static helpers for screen geometry, building colours, and per-frame coroutines that count a
 * number up in a Text, fade a Text or Image out, or spin an object. The coroutines advance by
 * Time.deltaTime and yield once per frame, so callers must start them with StartCoroutine on an
 * active MonoBehaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Globalization;

public class Utilities : MonoBehaviour {

	/// <summary>
	/// The rectangle is twice orthographicSize tall and that height times the aspect ratio wide,
	/// centred on the main camera. For example, size 5 on a 1920x1080 screen gives 10 by about
	/// 17.78.
	/// </summary>
	public static Bounds OrthographicBounds() {
		float screenAspect = (float)Screen.width / (float)Screen.height;
		float cameraHeight = Camera.main.orthographicSize * 2;
		Bounds bounds = new Bounds(
			Camera.main.transform.position,
			new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
		return bounds;
	}

	public static bool CheckOutOfScreen(Vector3 pos) {
		// Points exactly on an edge count as outside, and the screen is taken as centred on the
		// origin.
		return pos.y <= -GameController.screenHeight / 2 || pos.y >= GameController.screenHeight / 2
			|| pos.x <= -GameController.screenWidth / 2 || pos.x >= GameController.screenWidth / 2;
	}

	public static Color getColorFromRGB(int red, int green, int blue) {
		return new Color (red / 255f, green / 255f, blue / 255f);
	}

	public static Color getColorFromRGBA(int red, int green, int blue, int alpha) {
		return new Color (red / 255f, green / 255f, blue / 255f, alpha / 255f);
	}

	/// <summary>
	/// Each RGB channel is multiplied by 0.7, so (1, 0.5, 0) becomes (0.7, 0.35, 0), and the
	/// three-argument constructor sets alpha to 1.
	/// </summary>
	public static Color getLighterColor(Color color) {
		return new Color (color.r * 0.7f, color.g * 0.7f, color.b * 0.7f);
	}

	/// <summary>
	/// After the prefixes are stripped, at least six hex digits are needed or Substring throws.
	/// Eight digits add alpha, and otherwise alpha stays 255, so "#FF8000" gives (255, 128, 0,
	/// 255).
	/// </summary>
	public static Color hexToColor(string hex) {
		hex = hex.Replace("0x", "");//in case the string is formatted 0xFFFFFF
		hex = hex.Replace("#", "");//in case the string is formatted #FFFFFF
		
		byte alpha = 255;

		byte r = byte.Parse (hex.Substring (0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse (hex.Substring (2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse (hex.Substring (4, 2), NumberStyles.HexNumber);

		if (hex.Length == 8)
			alpha = byte.Parse (hex.Substring (6, 2), NumberStyles.HexNumber);
		// Color32 converts implicitly to Color by dividing each byte by 255.
		return new Color32(r, g, b, alpha);
	}

	public static IEnumerator CoroutineIncreasePoint(Text text, float duration, int fromValue, int toValue) {
		float currentTime = 0;
		while (currentTime < duration) {
			// Counting 0 to 100 over 2 seconds shows 25 at 0.5 seconds.
			int points = Mathf.RoundToInt (Mathf.Lerp (fromValue, toValue, currentTime / duration));
			text.text = points.ToString();
			currentTime += Time.deltaTime;
			yield return null;
		}
		// The loop ends before the fraction reaches 1, so the exact target is written here, and a
		// duration of 0 or less writes it at once.
		text.text = toValue.ToString();
		yield break;
	}

	public static IEnumerator CoroutineFadeOutText(Text text, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		
		float duration = 1; //fadeout in 1 second
		float currentTime = 0; //time of current fade out
		while (currentTime < duration) {
			float alpha = Mathf.Lerp(1.0f, 0, currentTime / duration);
			text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
			currentTime += Time.deltaTime;
			yield return null;
		}
		yield break;	
	}

	public static IEnumerator CoroutineFadeOutImage(Image image, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		
		float duration = 1; //fadeout in 1 second
		float currentTime = 0; //time of current fade out
		while (currentTime < duration) {
			float alpha = Mathf.Lerp(1.0f, 0, currentTime / duration);
			image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
			currentTime += Time.deltaTime;
			yield return null;
		}
		yield break;	
	}

	public static IEnumerator CoroutineRotateForever(GameObject gameObject) {
		float duration = 5; //rotate 360 in 5 second
		float currentTime = 0; //time of current rotate
		while (true) {
			// The angle falls from 360 toward 0 about the z axis, one full turn every 5 seconds,
			// and the loop never ends, so the caller must stop the coroutine.
			float rotation = Mathf.Lerp(360, 0, currentTime / duration);
			gameObject.transform.rotation = Quaternion.AngleAxis (rotation, Vector3.forward);
			currentTime += Time.deltaTime;
			// Lerp clamps its fraction, so a frame that overshoots shows angle 0 before the timer
			// wraps.
			if (currentTime > duration) {
				currentTime = 0;
			}
			yield return null;
		}
	}


}
