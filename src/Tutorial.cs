/*
 * Steps through tutorial panels, shrinking the current one out and growing the next in with
 * iTween. A failed attempt shows a try-again panel for 1.2 seconds, then restores the step and
 * sends the block back to the board. Start publishes the instance in a static field.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public int iStep;
	public GameObject[] steps;

	public GameObject tryAgain;
	public GameObject congratulations;

	public static Tutorial shareInstance = null;

	// Use this for initialization
	void Start () {

		shareInstance = this;

		iStep = 0;
	}

	public void ToNextStep() {
		FadeOut (steps [iStep]);
		iStep++;
		// Past the last step, iStep equals steps.Length and no panel fades in.
		if (iStep < steps.Length) {
			FadeIn(steps[iStep]);
		}
	}

	public void ShowTryAgain() {
		tryAgain.gameObject.SetActive (true);
		steps [iStep].SetActive (false);
		// Invoke calls the method by name after 1.2 seconds.
		Invoke ("HideTryAgain", 1.2f);
	}

	void HideTryAgain() {
		tryAgain.gameObject.SetActive (false);
		FadeIn(steps[iStep]);
		GameController.sharedInstance.MoveBlockToBoard ();
	}

	public void ShowCongratulations() {
		AudioManager.PlaySound(AudioManager.Instance().pointsRun);
		FadeOut (steps [iStep]);
		FadeIn (congratulations);
	}

	void FadeOut(GameObject gameObject) {
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", Vector3.zero, "time", 0.2f, "easeType", iTween.EaseType.linear));
	}

	void FadeIn(GameObject gameObject) {
		gameObject.SetActive (true);
		// FadeOut leaves the scale at zero, so it is reset to one, and ScaleFrom then grows the
		// panel from zero back to this scale.
		gameObject.transform.localScale = Vector3.one;
		iTween.ScaleFrom (gameObject, iTween.Hash ("scale", Vector3.zero, "time", 0.2f, "easeType", iTween.EaseType.linear));
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void ButtonOKTutorial() {
		GameController.sharedInstance.CloseBoardAndToGameScene ();
	}
}
