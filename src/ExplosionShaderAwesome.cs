/*
 * Grows its object from nothing to mMaxSize over mSizeUpTime seconds, fading a shader value to
 * zero over the final part, then destroys itself.
 */
using UnityEngine;

public class ExplosionShaderAwesome : MonoBehaviour {
	public float mCurPos = 0;
	public float mMaxSize = 10;
	public float mSizeUpTime = 0.4f;
	public float mRatioStartDecreaseShader = 0.5f;
	public float mShaderValueMax = 0.075f;
	public SpriteRenderer mRenderer;

	void Awake(){
		setShaderValue (mShaderValueMax);
	}
	public void setColor(Color col){
		mRenderer.material.SetColor ("_color", col);
	}

	void setShaderValue(float value){
		mRenderer.material.SetFloat ("_node_2159", value);
	}
	// Update is called once per frame
	void Update () {
		mCurPos += ((1.0f / mSizeUpTime) * Time.deltaTime);
		if (mCurPos >= 1) {
			mCurPos = 1;
			Destroy (gameObject);
		}
		transform.localScale = mCurPos*new Vector3 (mMaxSize, mMaxSize, 1);
		if (mCurPos > mRatioStartDecreaseShader) {
			// With mRatioStartDecreaseShader 0.5 and mCurPos 0.75, ratioForDec is 0.5, so a max of
			// 0.075 becomes 0.0375.
			float ratioForDec = (mCurPos - mRatioStartDecreaseShader) / (1 - mRatioStartDecreaseShader);
			setShaderValue (mShaderValueMax * (1f - ratioForDec));
		}
	}
}
