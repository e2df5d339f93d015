/*
 * Holds the Following game-over white-count text and shows or hides its button group.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameOverFollowing : MonoBehaviour
{
	public Text textWhiteCount;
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
