/*
 * Drives a settings panel's sound, music and control-mode buttons: each click flips a value in the
 * shared game data and swaps the button sprite, loaded from Resources, to match. Sound changes go
 * through AudioManager.UpdateSettings, while music changes set the background source volume
 * directly. The domino and finger buttons are optional and are wired only when both are assigned.
 * A click on either one toggles the mode rather than selecting that button's own mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSettings : MonoBehaviour {
	
	public Image imgButtonSound;
	public Image imgButtonMusic;
	public Button buttonSound;
	public Button buttonMusic;

	public Image imgButtonDomino;
	public Image imgButtonFinger;
	public Button buttonDomino;
	public Button buttonFinger;
	
	// Use this for initialization
	void Start () {
		
		buttonSound.onClick.AddListener (() => {
			ButtonSoundToogled();
		});
		
		buttonMusic.onClick.AddListener (() => {
			ButtonMusicToogled ();
		});

		UpdateButtonSound ();
		UpdateButtonMusic ();

		// Unity's bool conversion on objects is false for unassigned or destroyed buttons, so
		// panels without control buttons skip this block.
		if (buttonDomino && buttonFinger) {
			buttonDomino.onClick.AddListener (() => {
				ButtonControlToogled();
			});
			
			buttonFinger.onClick.AddListener (() => {
				ButtonControlToogled ();
			});
			
			UpdateControlButtons();
		}

	}

	// Update is called once per frame
	void Update () {
		
	}
	
	void UpdateButtonSound() {
		GameData data = GameData.getSharedGamedata ();
		Image img = imgButtonSound;
		if (data.isSoundOff) {
			// Resources.Load paths are relative to a Resources folder and leave out the file
			// extension.
			img.sprite = Resources.Load<Sprite> ("Menu/sound_off@2x");
		} else {
			img.sprite = Resources.Load<Sprite> ("Menu/sound_on@2x");
		}
	}
	
	void UpdateButtonMusic() {
		GameData data = GameData.getSharedGamedata ();
		Image img = imgButtonMusic;
		if (data.isMusicOff) {
			img.sprite = Resources.Load<Sprite> ("Menu/music_off@2x");
		} else {
			img.sprite = Resources.Load<Sprite> ("Menu/music_on@2x");
		}
	}
	
	public void ButtonSoundToogled() {
		GameData data = GameData.getSharedGamedata ();
		data.isSoundOff = !data.isSoundOff;
		AudioManager.UpdateSettings ();
		UpdateButtonSound ();
	}
	
	public void ButtonMusicToogled() {
		GameData data = GameData.getSharedGamedata ();
		data.isMusicOff = !data.isMusicOff;
		
		// Only the background source changes here, which matches the music branch of
		// AudioManager.UpdateSettings and leaves the effect volumes as they are.
		if (data.isMusicOff) {
			AudioManager.Instance().audioSourceBackground.volume = 0;
		} else {
			AudioManager.Instance().audioSourceBackground.volume = 1;
		}
		UpdateButtonMusic ();
	}

	public void ButtonControlToogled() {
		GameData data = GameData.getSharedGamedata ();
		// Any mode other than Domino switches to Domino, so repeated clicks alternate between the
		// two modes.
		if (data.controlMode == GameController.GameControlMode.Domino) {
			data.controlMode = GameController.GameControlMode.Finger;
		} else {
			data.controlMode = GameController.GameControlMode.Domino;
		}
		
		UpdateControlButtons ();
	}

	void UpdateControlButtons() {
		GameData data = GameData.getSharedGamedata ();
		// The active mode's button gets the hover sprite and the other gets the plain one.
		if (data.controlMode == GameController.GameControlMode.Domino) {
			imgButtonDomino.sprite =  Resources.Load<Sprite> ("Menu/button_control_domino_hover");
			imgButtonFinger.sprite = Resources.Load<Sprite> ("Menu/button_control_finger");

		} else {
			imgButtonDomino.sprite =  Resources.Load<Sprite> ("Menu/button_control_domino");
			imgButtonFinger.sprite = Resources.Load<Sprite> ("Menu/button_control_finger_hover");
		}
	}

}
