/*
 * Holds the game-over score and block-count texts and shows or hides its button group.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameOver : MonoBehaviour
{
	public Text textScore;
	public Text textBlockCount;
	public GameObject buttons;

	public void ShowButtons()
	{
		buttons.SetActive(true);
	}

	public void HideButtons()
	{
		buttons.SetActive(false);
	}
}
