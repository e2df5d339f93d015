using UnityEngine;

public class TutorialText : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Pulses without end between the starting scale and 1.01, half a second each way.
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", Vector3.one * 1.01f, 
		                                     "time", 0.5f, "easeType", iTween.EaseType.linear,"loopType",iTween.LoopType.pingPong));
	}

	// Update is called once per frame
	void Update () {
	
	}
}
