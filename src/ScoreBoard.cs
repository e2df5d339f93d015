/*
 * Creates the next block as a child of the score board. It initialises the block for tutorial or
 * normal play, hides its value in Master or tutorial mode, and can animate it in from the top of
 * the screen.
 */
using UnityEngine;

public class ScoreBoard : MonoBehaviour
{
	public GameObject blockPrefab;

	public AudioSource audioSource;

	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public GameObject RandomNewBlock(bool animation)
	{
		if (!GameData.getSharedGamedata().isSoundOff)
		{
			audioSource.Play();
		}

		GameObject next = Instantiate(blockPrefab) as GameObject;
		next.transform.SetParent(transform);
		if (GameController.tutorialMode)
		{
			next.GetComponent<Block>().InitBlockTutorial();
		}
		else
		{
			next.GetComponent<Block>().InitBlock(null);
		}
		
		if (GameController.gameMode == GameController.GameMode.Master || GameController.tutorialMode)
		{
			next.GetComponent<Block>().SetToQuestionStatus();				
		}

		if (animation)
		{
			Bounds bounds = Utilities.OrthographicBounds();
			Vector3 futurePos = next.transform.position;
			// The block starts just above the top edge, half its own height beyond it, and tweens
			// to this transform's origin in 1 s.
			futurePos.y = bounds.size.y / 2 + next.GetComponent<Block>().blockHeight / 2;
			next.transform.position = futurePos;

			iTween.MoveTo(next, transform.TransformPoint(Vector3.zero), 1);
		}

		return next;
	}

}
