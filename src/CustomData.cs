/*
 * Holds an int and a float that Unity serializes as a component field.
 */
using UnityEngine;

[System.Serializable]
public class CustomData {
	public int a;
	public float health;
}
