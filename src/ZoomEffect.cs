/*
 * Sits on the camera and zooms its orthographic size from the value captured in Start toward
 * mDestSize. start begins the zoom, and calls while a zoom runs are ignored. The timer counts up
 * to mEffectDuration, then back down at double speed, zooming out again.
 */
using UnityEngine;

public class ZoomEffect : MonoBehaviour {
	public float mDestSize = 0;
	private float mStartCameraSize = 0;
	private Vector3 mCamPosAtStart = Vector3.zero;
	private Vector3 mDestPosition;
	private bool mStarted = false;
	public float mEffectDuration = 0;
	private float mEffectLifeTime = 0;

	private Camera mCam;
	// Use this for initialization
	void Start () {
		mCam = GetComponent<Camera> ();
		mStartCameraSize = mCam.orthographicSize;
		mCamPosAtStart = mCam.transform.position;
	}

	public void start(Vector3 position){
		if (mStarted) {
			return;	
		}
		mStarted = true;
		mEffectLifeTime = 0;
		mDestPosition = new Vector3 (position.x, this.transform.position.y, transform.position.z);
	}

	// Update is called once per frame
	void Update () {
		if (mStarted) {
			mEffectLifeTime += Time.unscaledDeltaTime;
			// Unscaled time keeps the zoom at real speed while SlowEffect has slowed the game.
			mCam.orthographicSize = Mathf.Lerp(mStartCameraSize, mDestSize, mEffectLifeTime / mEffectDuration);
			if (mEffectLifeTime >= mEffectDuration) {
				mStarted = false;
			}
		} else {
			// Zooming back out takes half the time: 1 s in returns in 0.5 s.
			mEffectLifeTime -= Time.unscaledDeltaTime*2;
			if (mEffectLifeTime <= 0) {
				mEffectLifeTime = 0;
			}

			mCam.orthographicSize = Mathf.Lerp(mStartCameraSize, mDestSize, mEffectLifeTime / mEffectDuration);

		}
	}
}
