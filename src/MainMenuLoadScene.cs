using UnityEngine;

public class MainMenuLoadScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The tutorial runs on first launch only; setting the key makes every later launch go
		// straight to the menu scene.
		if (!PlayerPrefs.HasKey ("did_show_tutorial"))
		{
			GameController.tutorialMode = true;
			Application.LoadLevel("GameScene");
			PlayerPrefs.SetInt("did_show_tutorial",1);
		} else {
			Application.LoadLevel("MenuScene");
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
