/*
 * Slides the pointer back and forth between the world positions of board cells (6, 0) and (6,
 * Board.nCol - 1), at 1.2 seconds per pass after a 0.1-second delay, and does nothing when no
 * pointer is assigned.
 */
using UnityEngine;

public class TutorialStepOne : MonoBehaviour {

	public GameObject pointer;

	// Use this for initialization
	void Start () {
		if (pointer == null) {
			return;
		}

		GameObject board = GameController.sharedInstance.board;
		Board boardScript = board.GetComponent<Board> ();
		pointer.transform.position = board.transform.TransformPoint (boardScript.GridToPixel (6, 0));
		iTween.MoveTo (pointer, iTween.Hash ("position", board.transform.TransformPoint (boardScript.GridToPixel (6, Board.nCol - 1)), 
		                                    "time", 1.2f, "delay", 0.1f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
	}

	// Update is called once per frame
	void Update () {
	
	}
}
