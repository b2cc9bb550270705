/*
 * Animates the rainbow a busted cloud spawns, and MoveToPos starts it. The rainbow slides to the
 * target over dashTime, holds for stunTime, fades its alpha to zero over fadeTime, and then
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RainbowDash : MonoBehaviour {

	private float dashTime = 0.2f;
	private float stunTime = 0.2f;
	private float fadeTime = 0.6f;

	private SpriteRenderer thisSprite;
	
	void Start () {
		thisSprite = gameObject.GetComponent<SpriteRenderer>();
	}

	void Update () {
		
	}

	public void MoveToPos(Vector3 targetPos) {
		StartCoroutine(Dash(targetPos));
	}

	private IEnumerator Dash(Vector3 targetPos) {
		float startTime = Time.time;
		Vector3 startPos = gameObject.transform.position; 
		while(Time.time - startTime < dashTime) {
			yield return new WaitForEndOfFrame();
			float t = (Time.time - startTime) / dashTime;
			gameObject.transform.position = Vector3.Lerp(startPos, targetPos, t);
		}
		// Total lifetime is about 0.2 + 0.2 + 0.6 = 1.0 seconds plus a few frames.
		yield return new WaitForSeconds(stunTime);

		startTime = Time.time;
		Color tempColor = thisSprite.color;
		while(Time.time - startTime < fadeTime) {
			yield return new WaitForEndOfFrame();
			tempColor.a = 1.0f - (Time.time - startTime)/fadeTime;
			thisSprite.color = tempColor;
		}
		yield return new WaitForEndOfFrame();
		tempColor.a = 0.0f;
		thisSprite.color = tempColor;

		yield return new WaitForEndOfFrame();
		Destroy(gameObject);

		yield return null;
	}
}
