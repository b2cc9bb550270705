/*
 * Every spawnTick seconds, a percentage roll decides whether to spawn a cloud at a random point on
 * a line through this object. A second roll chooses between a big and a normal prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner: MonoBehaviour {
	 private Manager manage;
	[SerializeField] private GameObject[] bigClouds;
	[SerializeField] private GameObject[] clouds;
	[SerializeField] private Vector2 spawnSpan;
	[SerializeField] private float spawnChancePerTickPercentage;
	[SerializeField] private float bigCloudSpawnChancePercentage;
	[SerializeField] private float spawnTick;
	public CustomData uselessData;

	
	private Coroutine spawnLoop;

	void Start () {
		manage = GameObject.FindWithTag("Manager").GetComponent<Manager>();
		spawnLoop = StartCoroutine(SpawnLoop());
	}

	void Update () {
		
	}

	IEnumerator SpawnLoop() {
		// The line runs from position + spawnSpan to position - spawnSpan. For example, spawnSpan
		// (0,5) gives a vertical 10-unit line centred on the spawner.
		Vector3 offset = spawnSpan;
		while (true) {
			yield return new WaitForSeconds(spawnTick);
			if(Random.Range(0.0f, 100.0f) < spawnChancePerTickPercentage) {
				Vector3 spawnPos = Vector3.Lerp(transform.position + offset, transform.position - offset, Random.value);
				GameObject go;
				if(Random.Range(0.0f, 100.0f) < bigCloudSpawnChancePercentage) {
					// Integer Random.Range excludes the max, so the index covers the whole array.
					go = bigClouds[Random.Range(0, bigClouds.Length)];
				} else {
					go = clouds[Random.Range(0, clouds.Length)];
				}
				GameObject.Instantiate(go, spawnPos, Quaternion.identity);
			}
		}
	}
}
