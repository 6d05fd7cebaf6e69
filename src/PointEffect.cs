/*
 * Makes a point marker rise by mYdelta over mLifeTime seconds while its renderers fade in from
 * transparent over mFadeTIme, then destroys it. For example, mLifeTime 1 and mYdelta 2 put it 1
 * unit above its start after 0.5 s. Mathf.Lerp clamps, so alpha stays 1 after mFadeTIme.
 */
using UnityEngine;

public class PointEffect : MonoBehaviour {

	//Renderers for fade
	public SpriteRenderer[] mRenderers;
	//For color
	public SpriteRenderer RendererFOrColor;

	public float mFadeTIme;
	public float mLifeTime;
	public float mYdelta;

	float mCurrentTime;

	Transform mTransform;
	Vector3 mStartPos;

	// Use this for initialization
	void Start () {
		mTransform = transform;
		mStartPos = mTransform.position;
		mCurrentTime = 0f;
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 endPos = mStartPos + new Vector3 (0f, mYdelta, 0f);
		transform.position = Vector3.Lerp (mStartPos, endPos, mCurrentTime / mLifeTime);

		for (int i = 0; i < mRenderers.Length; i++) {
			Color c = mRenderers [i].color;
			c.a = Mathf.Lerp(0f,1f,mCurrentTime/mFadeTIme);
			mRenderers [i].color = c;
		}

		mCurrentTime += Time.deltaTime;
		if (mCurrentTime >= mLifeTime) {
			Destroy(gameObject);
		}
	
	}

	public void setColor(Color color)
	{
		RendererFOrColor.color = color;
	}
}
