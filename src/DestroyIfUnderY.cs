using UnityEngine;

/// <summary>
/// Removes its object once it falls below mYMin in world space.
/// </summary>
public class DestroyIfUnderY : MonoBehaviour {
	public float mYMin;
	// Update is called once per frame
	void Update () {
		if (transform.position.y < mYMin) {
			Destroy (gameObject);
		}
	}
}
