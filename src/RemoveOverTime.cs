/*
 * Destroys its GameObject once more than 60 seconds have passed since Start.
 */
using UnityEngine;

public class RemoveOverTime : MonoBehaviour {
	float time;

	void Start () {
		time = Time.time;
	}
	
	void Update () {
		if (Time.time - time > 60f) {
			Destroy (this.gameObject);
		}
	}
}
