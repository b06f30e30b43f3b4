/*
 * Holds the scene-wide UI and audio that other scripts reach through its singleton Instance.
 * Update runs the subtitle fade timer, toggles pause on Escape, and each frame pushes the pause
 * flag into Time.timeScale and into the visibility of the quit panel and pause button. Flak and
 * spring sounds are rate-limited by the time they last played. Fly-by and seagull sounds are
 * delayed through coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CentralGameManager : PersistentSingleton<CentralGameManager>
{
	[Header ("UI")]
	public GameObject QuitPanel;
	public GameObject PauseButton;
	public Text Subtitle;

	[Header ("Audio Sources")]
	public AudioSource Music;
	public AudioSource SFX;

	[Header ("Sound Effects")]
	public AudioClip Collect;
	public AudioClip Teleport;
	public AudioClip Fail;
	public AudioClip Spring;
	public AudioClip Dialogue;

	[Header ("Sound Effects for Flight game")]
	public AudioClip Crash;
	public AudioClip Seagull;
	public AudioClip Thunder;
	public AudioClip FlyBy;
	public AudioClip Flak;

	float _lastSpringTime;
	float _lastFlakTime;

	[Header ("Default Music for this scene - Do not apply this to the prefab!")]
	public AudioClip DefaultMusic;

	private bool isPaused = false;

	/// <summary>
	/// A negative value means no subtitle is showing. SetSubtitleText starts it at 0 and Update
	/// runs it up to 6 seconds.
	/// </summary>
	float subtitleTime = -1;

	public void SetSubtitleText (string text)
	{
		this.subtitleTime = 0f;
		this.Subtitle.text = text;
		// Starts transparent, and Update leaves it invisible for the first second.
		this.Subtitle.color = new Color (0, 0, 0, 0);
		this.Subtitle.gameObject.SetActive (true);
	}

	// Use this for initialization
	void Start ()
	{
		if (DefaultMusic) {
			Music.clip = DefaultMusic;
			Music.loop = true;
			Music.Play ();
		}
		QuitPanel.SetActive (false);
		if (Subtitle) {
			Subtitle.gameObject.SetActive (false);
		}
	}

	void Update ()
	{
		if (subtitleTime >= 0) {
			this.subtitleTime += Time.deltaTime;
			// Timeline: hidden from 0 to 1 s, fading in from 1 to 2 s, fully shown from 2 to 5 s,
			// fading out from 5 to 6 s. At 1.5 s alpha is 0.5.
			if (this.subtitleTime >= 1f && this.subtitleTime < 2f)
				this.Subtitle.color = new Color (1, 1, 1, this.subtitleTime - 1f);
			if (this.subtitleTime >= 2f && this.subtitleTime < 5f)
				this.Subtitle.color = Color.white;
			if (this.subtitleTime >= 5f && this.subtitleTime < 6f)
				this.Subtitle.color = new Color (1, 1, 1, 1 - (this.subtitleTime - 5f));
			if (this.subtitleTime >= 6f) {
				this.subtitleTime = -1f;
				this.Subtitle.gameObject.SetActive (false);
			}
		}

		if (Input.GetKeyUp (KeyCode.Escape))
			isPaused = !isPaused;

		// Applied every frame, so Pause and UnPause only need to flip the flag.
		Time.timeScale = isPaused ? 0 : 1;
		QuitPanel.SetActive (isPaused);
		PauseButton.SetActive (!isPaused);

		if (isPaused) {
			// While paused, N resumes and Y reports the level to analytics before loading the
			// title screen.
			if (Input.GetKeyUp (KeyCode.N))
				isPaused = false;
			if (Input.GetKeyUp (KeyCode.Y)) {
				AnalyticsManager.FinishLevel (true);
				Application.LoadLevel ((int)GameLevels.Title);
			}
		}
	}

	public void Pause ()
	{
		isPaused = true;
	}

	public void UnPause ()
	{
		isPaused = false;
	}

	public void QuitToMenu ()
	{
		AnalyticsManager.FinishLevel (true);
		Application.LoadLevel ((int)GameLevels.Title);
	}

	public void PlayCollect ()
	{
		SFX.PlayOneShot (Collect);
	}

	public void PlayTeleport ()
	{
		SFX.PlayOneShot (Teleport);
	}

	public void PlayFail ()
	{
		SFX.PlayOneShot (Fail);
	}

	public void PlayCrash ()
	{
		SFX.PlayOneShot (Crash);
	}

	public void PlayFlyBy ()
	{
		StartCoroutine (PlayFlyByDelay ());
	}

	IEnumerator PlayFlyByDelay ()
	{
		// WaitForSeconds uses scaled time, so this delay stalls while the game is paused.
		yield return new WaitForSeconds (1.5f);
		SFX.PlayOneShot (FlyBy);
	}

	public void PlayFlak ()
	{
		// Requests within 0.4 s of the last flak sound are dropped.
		if (_lastFlakTime + .4f > Time.time)
			return;

		_lastFlakTime = Time.time;
		SFX.PlayOneShot (Flak);
	}


	public void PlaySeagull ()
	{
		StartCoroutine (PlaySeagullRandom ());
	}

	IEnumerator PlaySeagullRandom ()
	{
		// The integer Range excludes its maximum, so the delay is 1, 2 or 3 seconds.
		yield return new WaitForSeconds (Random.Range (1, 4));
		SFX.PlayOneShot (Seagull);
	}

	public void PlayThunder ()
	{
		SFX.PlayOneShot (Thunder);
	}

	internal void PlaySpring ()
	{
		// Spring sounds are limited to one per second.
		if (_lastSpringTime + 1 > Time.time)
			return;

		_lastSpringTime = Time.time;
		SFX.PlayOneShot (Spring);
	}

	internal void PlayDialogue ()
	{
		SFX.PlayOneShot (Dialogue);
	}
}
