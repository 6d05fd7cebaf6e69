/*
 * Counts its lifetime down each frame and destroys its object at zero.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
	public float mLifeTimeRemaining = 5.0f;

	void Update () {
		mLifeTimeRemaining -= Time.deltaTime;
		if (mLifeTimeRemaining <= 0) {
			Destroy (gameObject);
		}
	}
}
