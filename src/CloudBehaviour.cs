/*
 * Moves a clickable cloud along Manager's wind each frame and destroys it once it passes the left
 * or top boundary. A click made while Manager is off cooldown stops the cloud and starts the
 * cooldown. It then launches a rainbow that dashes onto the cloud, adds a point after a pause, and
 * fades the cloud out before destroying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudBehaviour : MonoBehaviour {
	private Transform thisTrans;
	private Manager manage;

	private float moveSpeed;
	private bool alive;
	[SerializeField] private GameObject rainbow;

	private Vector2 boundaries;
	private SpriteRenderer thisSprite;

	private float stunTime = 0.4f;
	private float fadeTime = 0.8f;

	[SerializeField] private bool big;

	void Start () {
		manage = GameObject.FindWithTag("Manager").GetComponent<Manager>();
		// Speed is drawn once per cloud, and big clouds are scaled by Manager's penalty factor.
		moveSpeed = manage.GetCloudMoveSpeed(big);
		boundaries = manage.GetCloudBoundaries();
		
		alive = true;
		thisTrans = gameObject.transform;
		thisSprite = gameObject.GetComponent<SpriteRenderer>();

	}

	void Update () {
		if(alive) {
			Vector2 pos = thisTrans.position; 
			// Wind is re-read every frame, so a weather shift changes every live cloud's motion.
			pos += manage.GetWindDir() * manage.GetWindSpeed() * moveSpeed * Time.deltaTime;
			thisTrans.position = pos;
		}

		// Only leftward and upward exits are tested, which matches the directions ShiftLoop picks.
		if(thisTrans.position.x < boundaries.x || thisTrans.position.y > boundaries.y) {
			Destroy(gameObject);
		}

	}

	public void OnMouseDown() {
		if(alive && !manage.OnCooldown()) {
			alive = false;
			manage.SetCooldown();
			StartCoroutine(CloudBusted());
		}
	}

	private IEnumerator CloudBusted() {
		// The rainbow spawns 30 units away, turned so its right axis points away from the cloud.
		Vector3 randOffset = 30.0f * Random.insideUnitCircle.normalized;
		Quaternion spawnRot = Quaternion.identity;
		spawnRot.SetFromToRotation(Vector3.right, randOffset.normalized);
		GameObject rainbowObj = GameObject.Instantiate(rainbow, thisTrans.position + randOffset, spawnRot);
		rainbowObj.GetComponent<RainbowDash>().MoveToPos(thisTrans.position);

		yield return new WaitForSeconds(stunTime);
		manage.AddScore();

		float startTime = Time.time;
		// Big clouds fade in half the time, for example 0.4 s instead of 0.8 s.
		float tempFadeTime = big ? fadeTime * 0.5f : fadeTime;
		Color tempColor = thisSprite.color;
		while(Time.time - startTime < tempFadeTime) {
			yield return new WaitForEndOfFrame();
			tempColor.a = 1.0f - (Time.time - startTime)/tempFadeTime;
			thisSprite.color = tempColor;
		}
		yield return new WaitForEndOfFrame();
		// The loop ends on elapsed time, so the alpha of its last step can stay above zero.
		tempColor.a = 0.0f;
		thisSprite.color = tempColor;

		yield return new WaitForEndOfFrame();
		Destroy(gameObject);

		yield return null;
	}


}
