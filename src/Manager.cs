/*
 * Holds the shared state that clouds query: wind direction and speed, the cloud speed range and
 * exit boundaries, the click cooldown, and the score. A background coroutine keeps blending the
 * wind toward a random new direction and speed, and scales the wind audio to match. Update toggles
 * pause on Escape by freezing timeScale and leaves the title screen on the first click. Resume,
 * About, ResetGame and GoHome drive the menus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Manager : MonoBehaviour {
	[SerializeField] private Vector2 windDir;
	[SerializeField] private float windSpeed;
	[SerializeField] private float cloudMinSpeed;
	[SerializeField] private float cloudMaxSpeed;
	[SerializeField] private float bigCloudSpeedPenalty;
	[SerializeField] private Vector2 cloudBoundaries;
	[SerializeField] private float shiftTime;
	[SerializeField] private Vector2 shiftRandBounds;
	[SerializeField] private float clickCooldown;
	private bool onCooldown;

	private TextMeshProUGUI scoreUI;
	private int score;

	private Coroutine shiftLoop;

	private SoundManager soundManage;

	private bool paused;
	private bool startState;
	private GameObject pauseCanvas;
	private GameObject titleCanvas;

	private GameObject infoPanel;
	private bool infoActive;

	void Start () {
		scoreUI = GameObject.FindWithTag("ScoreUI").GetComponent<TextMeshProUGUI>();
		soundManage = GameObject.FindWithTag("SoundObj").GetComponent<SoundManager>();
		pauseCanvas = GameObject.FindWithTag("PauseCanvas");
		titleCanvas = GameObject.FindWithTag("TitleCanvas");
		infoPanel = GameObject.FindWithTag("InfoPanel");
		infoPanel.SetActive(false);
		infoActive = false;
		pauseCanvas.SetActive(false);
		titleCanvas.SetActive(true);
		scoreUI.enabled = false;
		score = 0;
		shiftLoop = StartCoroutine(ShiftLoop());
		onCooldown = false;
		// Maps wind speed 1..5 to volume 0.4..1.0, so a speed of 3 gives 0.7. Lerp clamps values
		// outside that range.
		soundManage.SetWindVolume(Mathf.Lerp(0.4f, 1.0f, (windSpeed - 1.0f)/(5.0f - 1.0f)));
		paused = false;
		startState = true;

	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(paused) {
				Resume();
			} else {
				paused = true;
				pauseCanvas.SetActive(true);
				// Setting the cooldown flag makes clouds refuse clicks while the game is frozen.
				onCooldown = true;
				Time.timeScale = 0.0f;
			}
		}

		// start state
		if(Input.GetMouseButtonDown(0) && startState && !paused) {
			// The click that leaves the title also clears the cooldown. startState limits this to
			// the first click after Start or ResetGame.
			startState = false;
			onCooldown = false;
			titleCanvas.SetActive(false);
			scoreUI.enabled = true;
		}
	}

	public void OnMouseDown() {

	}

	public void Resume() {
		infoPanel.SetActive(false);
		infoActive = false;
		paused = false;
		onCooldown = false;
		pauseCanvas.SetActive(false);
		Time.timeScale = 1.0f;
	}

	public void About() {
		if(infoActive) {
			infoActive = false;
			infoPanel.SetActive(false);
		} else {
			infoActive = true;
			infoPanel.SetActive(true);
		}
		
	}

	public void ResetGame() {
		startState = true;
		Resume();
		ResetScore();
		scoreUI.enabled = false;
		// This is set after Resume has cleared it, so clouds cannot be busted on the title screen
		// until the next start click.
		onCooldown = true;
		titleCanvas.SetActive(true);
	}

	public void GoHome() {
		Application.Quit();
	}

	public Vector2 GetWindDir() {
		return windDir.normalized;
	}

	public float GetWindSpeed() {
		return windSpeed;
	}

	public void SetCooldown() {
		// A repeated call during cooldown does nothing. Otherwise it plays the dash sound and
		// clears the flag after clickCooldown seconds.
		if(!onCooldown) {
			onCooldown = true;
			soundManage.PlayDashSFX();
			StartCoroutine(ClickCooldownRoutine());
		}
	}
	
	public bool OnCooldown() {
		return onCooldown;
	}

	public float GetCloudMoveSpeed(bool big) {
		float moveSpeed = Random.Range(cloudMinSpeed, cloudMaxSpeed);
		if(big) moveSpeed *= bigCloudSpeedPenalty;
		return moveSpeed;
	}

	public Vector2 GetCloudBoundaries() {
		return cloudBoundaries;
	}

	public void AddScore() {
		score += 1;
		scoreUI.SetText(score.ToString());
	}

	public void ResetScore() {
		score = 0;
		scoreUI.SetText(score.ToString());
	}

	private IEnumerator ShiftLoop() {
		while(true) {
			// Each wait is followed by one full ShiftWeather before the next wait. Targets point
			// left (x from -4 to -1) and up (y from 1 to 4), with speed from 1 to 5.
			yield return new WaitForSeconds(Random.Range(shiftRandBounds.x, shiftRandBounds.y));
			yield return ShiftWeather(new Vector2(Random.Range(-4.0f, -1.0f), Random.Range(1.0f, 4.0f)), Random.Range(1.0f, 5.0f));
		}
	}

	private IEnumerator ShiftWeather(Vector2 newWindDir, float newWindSpeed) {
		Vector2 startDir = windDir;
		float startWind = windSpeed;
		float startT = Time.time;

		// Blends from the values held at shift start over shiftTime seconds. GetWindDir normalizes
		// the blended direction.
		while(Time.time - startT < shiftTime) {
			yield return new WaitForEndOfFrame();
			float t = (Time.time - startT) / shiftTime;
			windDir = Vector2.Lerp(startDir, newWindDir, t);
			windSpeed = Mathf.Lerp(startWind, newWindSpeed, t);
			soundManage.SetWindVolume(Mathf.Lerp(0.4f, 1.0f, (windSpeed - 1.0f)/(5.0f - 1.0f)));
		}

		// Snaps to the exact targets, because the last t inside the loop stays below 1.
		windDir = newWindDir;
		windSpeed = newWindSpeed;

		yield return null;
	}

	private IEnumerator ClickCooldownRoutine() {
		// WaitForSeconds uses scaled time, so the cooldown does not count down while paused.
		yield return new WaitForSeconds(clickCooldown);
		onCooldown = false;
		yield return null;
	}

	
}
