/*
 * Fires a volley from every transform in mTransforms, each along its right axis with mForceMult
 * force; with mAutoFire set, volleys begin after mStartDelay seconds and repeat every mFireDelay
 * seconds.
 */
using UnityEngine;

public class ArrowWave : MonoBehaviour
{
    public Transform[] mTransforms;
    public float mForceMult = 40.0f;

    public GameObject mProjectilePrefab;

    float mLifeTime;
    public float mStartDelay = 120;
    public float mFireDelay = 2;
    float mLAstFireTime;

    public bool mAutoFire;


    void Update()
    {
        if (!mAutoFire)
        {
            return;
        }
        mLifeTime += Time.deltaTime;
        if (mLifeTime < mStartDelay)
        {
            return;
        }

        // The last fire time starts at 0, so the first volley comes on the first frame past the
        // start delay once Time.time reaches mFireDelay.
        if (mLAstFireTime + mFireDelay <= Time.time)
        {
            FireArrow();
            mLAstFireTime = Time.time;
        }
    }

    public void FireArrow()
    {
        for (int i = 0; i < mTransforms.Length; i++)
        {
            GameObject newBullet = GameObject.Instantiate(mProjectilePrefab, mTransforms[i].position, mTransforms[i].rotation);
            newBullet.GetComponent<Projectile>().Fire(mTransforms[i].position, mTransforms[i].right, mForceMult, false);
        }
    }
}
