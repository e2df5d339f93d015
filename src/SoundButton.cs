/*
 * Adds its own AudioSource and plays the shared click clip whenever any child Button is clicked,
 * checking the sound setting at click time.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour {

	private AudioSource audioSource;

	// Use this for initialization
	void Start () {
		audioSource = gameObject.AddComponent<AudioSource> ();

		Button[] buttons = GetComponentsInChildren<Button>();
		foreach (Button button in buttons) {
			button.onClick.AddListener(() => {
				if (!GameData.getSharedGamedata().isSoundOff) {
					audioSource.PlayOneShot(AudioManager.Instance().buttonClicked);
				}
			});
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
