/*
 * Wraps two assigned audio sources so Manager can set the wind volume and play the dash sound.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	[SerializeField] private AudioSource wind;
	[SerializeField] private AudioSource dashSFX;

	void Start() {
		
	}

	void Update() {
		
	}

	public void SetWindVolume(float vol) {
		wind.volume = vol;
	}

	public void PlayDashSFX() {
		dashSFX.Play();
	}
}
