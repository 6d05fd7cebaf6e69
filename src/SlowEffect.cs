/*
 * Runs the game at 0.2 speed from Start, restores it after mEffectDuration real seconds, and
 * destroys itself.
 */
using UnityEngine;

public class SlowEffect : MonoBehaviour {
	public float mEffectDuration = 0;
	private float mLifeTime = 0;
	// Use this for initialization
	void Start () {
		Time.timeScale = 0.2f;
	}
	void Update () {
		mLifeTime += Time.unscaledDeltaTime;
		if (mLifeTime >= mEffectDuration) {
			Time.timeScale = 1;
			Destroy (gameObject);
		}
	}
}
