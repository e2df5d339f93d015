using UnityEngine;
using UnityEngine.UI;

public class ScoreLabel : MonoBehaviour
{
	public Text textNumScore;

	public Canvas canvas;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Floating labels destroy themselves once they leave the view.
		if (Utilities.CheckOutOfScreen(transform.position))
		{
			Destroy(gameObject);
		}
	}
}
