/*
 * Reverses the base box's back-button behaviour: the button reopens the cover, opening hides the
 * button, closing shows it, and a finished close only raises OnBoxDidClosed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxActionGame : BoxAction {

	public CanvasGameOver canvasGameOver;
	public CanvasGameOverFollowing canvasGameOverFollowing;
	public CanvasPause canvasGamePause;

	// Use this for initialization
	protected override void Start () {
		buttonBack.onClick.AddListener (() => {
			OpenCover ();
		});
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public override float OpenCover () {		
		float time = OpenCoverOnly ();

		HideBackButton ();
		
		return time;
	}	

	public override void CloseCover () {
		CloseCoverOnly ();	
		
		ShowBackButton ();
	}

	protected override void CloseCoverFinsished() {
		SendClosedEvent ();
	}
}
