/*
 * Floats an object around its parent's origin by setting its local position from a separate sine
 * wave on each axis every frame.
 */
using UnityEngine;

public class BalloonMvmt : MonoBehaviour
{
    float mPosX;
    float mPosY;
    public float mPosyAmp;
    public float mPosxAmp;
    public float mFrequencyX;
    public float mFrequencyY;

    public float mAmpVar;
    public float mFrequencyVar;

    private void Start()
    {
        // Each frequency and amplitude gets one random offset within plus or minus its variation,
        // so copies of the same prefab drift out of step.
        mFrequencyX = Random.Range(mFrequencyX + mFrequencyVar, mFrequencyX - mFrequencyVar);
        mFrequencyY = Random.Range(mFrequencyY + mFrequencyVar, mFrequencyY - mFrequencyVar);
        mPosyAmp = Random.Range(mPosyAmp + mAmpVar, mPosyAmp - mAmpVar);
        mPosxAmp = Random.Range(mPosxAmp + mAmpVar, mPosxAmp - mAmpVar);
    }

    void Update()
    {
        mPosX = mPosxAmp * Mathf.Sin(Time.time * mFrequencyX);
        mPosY = mPosyAmp * Mathf.Sin(Time.time * mFrequencyY);
        transform.localPosition = new Vector3(mPosX, mPosY, 0);
    }
}
