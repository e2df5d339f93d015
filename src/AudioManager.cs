/*
 * Holds the game's audio sources and clips on one scene object and gives static helpers to play
 * one-shot effects, loop a clip, and apply the sound and music settings from the shared game data.
 * Instance finds the object by the name "AudioManager" on first use and caches it, and AudioSource
 * caches its first source the same way. UpdateSettings runs at Start and again whenever a settings
 * change calls it, muting by setting each volume to 0 or 1.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	
	private static AudioManager sharedInstance;
	private static AudioSource sharedAudioSouce;
	private static AudioSource sharedAudioSouceBackground;

	public AudioSource audioSource;
	public AudioSource audioSource2;
	public AudioSource audioSourceLoop;
	public AudioSource audioSourceBackground;

	public AudioClip musicBackground;

	public AudioClip buttonClicked;
	public AudioClip flashScreen;

	public AudioClip dominoBroken1;
	public AudioClip dominoBroken2;
	public AudioClip dominoBroken3;
	public AudioClip dominoDrop;
	public AudioClip dragBlock;
	public AudioClip newBlock;

	public AudioClip pointsRun;
	
	/// <summary>
	/// The scene lookup runs only while the cache is null, so later calls are just a field read.
	/// </summary>
	public static AudioManager Instance() {
		if (sharedInstance == null) {
			GameObject obj = GameObject.Find("AudioManager");
			sharedInstance = obj.GetComponent<AudioManager>();
		}
		return sharedInstance;
	}
	
	public static AudioSource AudioSource() {
		if (sharedAudioSouce == null) {
			sharedAudioSouce = Instance().audioSource;
		}
		return sharedAudioSouce;
	}
	
	/// <summary>
	/// PlayOneShot lets overlapping clips share this source without cutting off ones already
	/// playing.
	/// </summary>
	public static void PlaySound(AudioClip clip) {
		AudioSource().PlayOneShot(clip);
	}

	public static void PlaySound2(AudioClip clip) {
		Instance().audioSource2.PlayOneShot(clip);
	}
	
	/// <summary>
	/// There is one loop source, so a new loop replaces the old clip and restarts from the
	/// beginning.
	/// </summary>
	public static void PlaySoundLoop(AudioClip clip) {
		Instance().audioSourceLoop.clip = clip;
		Instance().audioSourceLoop.Play();
	}
	
	public static void StopSoundLoop() {
		Instance().audioSourceLoop.Stop();
	}

	// Use this for initialization
	void Start () {
		Debug.Log(Application.persistentDataPath);
		UpdateSettings ();
	}
	
	/// <summary>
	/// The sound flag covers all three effect sources and the music flag covers only the background
	/// source.
	/// </summary>
	public static void UpdateSettings() {
		GameData gameData = GameData.getSharedGamedata ();
		if (gameData.isSoundOff) {
			Instance().audioSource.volume = 0;
			Instance().audioSource2.volume = 0;
			Instance().audioSourceLoop.volume = 0;
		} else {
			Instance().audioSource.volume = 1;
			Instance().audioSource2.volume = 1;
			Instance().audioSourceLoop.volume = 1;
		}
		
		if (gameData.isMusicOff) {
			Instance().audioSourceBackground.volume = 0;
		} else {
			Instance().audioSourceBackground.volume = 1;
		}
	}
	
	
	// Use this for initialization
	void Awake () {
		// Keeping the object across scene loads keeps the cached static references pointing at a
		// live object.
		DontDestroyOnLoad (this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
