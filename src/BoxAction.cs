/*
 * Slides a cover panel off the screen and back with iTween, and slides a back button in or out
 * beside it. InitItemsPos must run before any open or close, because it records the closed cover
 * position and the button rest position that both animations return to. Opening raises
 * OnBoxWillOpen at once and OnBoxDidOpen when the tween ends, and closing raises OnBoxDidClosed
 * when the tween ends. The open and close methods return the tween duration so callers can time
 * follow-up work, and subclasses override the virtual steps to change which back-button motion
 * plays.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public delegate void BoxDidOpenedEvent();
public delegate void BoxDidClosedEvent();
public delegate void BoxWillOpenEvent();

public class BoxAction : MonoBehaviour {
	
	public GameObject coverObject;
	public GameObject canvasBackButton;

	public Button buttonBack;

	private Vector3 buttonBackOriginalLocalPos;

	//event
	public event BoxDidClosedEvent OnBoxDidClosed;
	public event BoxDidOpenedEvent OnBoxDidOpen;
	public event BoxWillOpenEvent OnBoxWillOpen;

	private Vector3 coverClosePos;
	
	// Use this for initialization
	protected virtual void Start () {
		// In this class the back button closes the cover, and a subclass's Start replaces this
		// wiring.
		buttonBack.onClick.AddListener (() => {
			CloseCover ();
		});

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void InitItemsPos() {
		coverClosePos = coverObject.transform.position;
		buttonBackOriginalLocalPos = buttonBack.transform.localPosition;
	}
	#region Open close game Box
	public float OpenCoverOnly() {
		SendWillOpenEvent ();
		AudioManager.PlaySound (AudioManager.Instance().flashScreen);

		float duration = 0.3f;
		Bounds cameraBounds = Utilities.OrthographicBounds ();
		
		RectTransform transform = coverObject.GetComponent<RectTransform> ();
		
		// The target y is half the camera height plus half the scaled cover height. For example, a
		// camera 10 units tall and a cover 4 tall at scale 1 give y 7, so a camera centred at y 0
		// sees the cover span 5 to 9, just above its top edge.
		Vector3 positionOnyScreen = new Vector3 (coverClosePos.x, (cameraBounds.size.y + transform.rect.size.y * this.transform.localScale.y) / 2);
		Hashtable parameters = new Hashtable ();
		parameters.Add ("position", positionOnyScreen);
		parameters.Add ("time", duration);
		parameters.Add ("onCompleteTarget", this.gameObject);
		// iTween calls onComplete by method name on onCompleteTarget, so renaming the callback
		// breaks it without a compile error.
		parameters.Add ("onComplete", "OpenCoverFinsished");
		iTween.MoveTo (coverObject, parameters);

		return duration;
	}

	public void OpenCoverFinsished() {
		// The cover is hidden once it is off screen, and CloseCoverOnly reactivates it before
		// sliding it back.
		coverObject.SetActive (false);

		SendOpenedEvent ();
	}
	
	public virtual float OpenCover() {
		float time = OpenCoverOnly ();

		ShowBackButton ();
		
		return time;
	}

	public float CloseCoverOnly() {
		AudioManager.PlaySound (AudioManager.Instance().flashScreen);

		float duration = 0.3f;

		Hashtable parameters = new Hashtable ();
		parameters.Add ("position", coverClosePos);
		parameters.Add ("time", duration);
		parameters.Add ("onCompleteTarget", this.gameObject);
		parameters.Add ("onComplete", "CloseCoverFinsished");

		coverObject.SetActive (true);
		
		iTween.MoveTo (coverObject, parameters);

		return duration;
	}
	
	public virtual void CloseCover () {
		CloseCoverOnly ();	
	

		HideBackButton ();
	}

	protected virtual void CloseCoverFinsished() {

		canvasBackButton.gameObject.SetActive (false);
		SendClosedEvent ();
	}
	#endregion
	
	#region did open close an item event

	protected void SendClosedEvent() {
		OnBoxDidClosed ();
	}
	
	protected void SendOpenedEvent() {
		OnBoxDidOpen ();
	}

	protected void SendWillOpenEvent() {
		OnBoxWillOpen ();
	}
	#endregion

	#region back button
	public void ShowBackButton() {	
		//reset position
		buttonBack.transform.localPosition = buttonBackOriginalLocalPos;
		canvasBackButton.gameObject.SetActive(true);

		RectTransform transform = canvasBackButton.GetComponent<RectTransform>();

		// The button slides over one second to the canvas's left edge, at x equal to minus half
		// the canvas width in local space, keeping its rest y.
		iTween.MoveTo(buttonBack.gameObject, canvasBackButton.transform.TransformPoint(new Vector3(-transform.rect.size.x / 2, buttonBackOriginalLocalPos.y)), 1);
	}

	public void HideBackButton() {
		// The button slides back to its rest position, and the canvas stays active until
		// CloseCoverFinsished hides it.
		iTween.MoveTo(buttonBack.gameObject, canvasBackButton.transform.TransformPoint(buttonBackOriginalLocalPos), 1);
	}

	public void HideBackButtonNoAnim(){
		canvasBackButton.gameObject.SetActive (false);
		buttonBack.transform.localPosition = buttonBackOriginalLocalPos;
	}
	#endregion
}
