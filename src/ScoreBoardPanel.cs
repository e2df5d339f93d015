/*
 * Holds inspector-set references to the score board's labels, block slot and pause button, which
 * GameController fills and wires.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoardPanel : MonoBehaviour 
{
	public Text textBlockCount;

	public Text textBestBlockCount;

	public Text textScore;

	public Text textBestScore;

	public Text textCurrentNumWhite;
	
	public Text textBestNumWhite;

	public GameObject scoreBoard;

	public Button buttonPause;

	void Start () 
	{
	}

	void Update () 
	{
	}
}
