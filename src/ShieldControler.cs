/*
 * Drives one player's shield from the right stick each frame, snapping its aim to 45 degree steps
 * that also set facing and shield pose. While raised, each in-flight projectile near the player
 * and within mShieldCatchAngle of the aim is reflected if the shield went up less than
 * mTimeOutMaxForReflect seconds ago, else caught and stuck to the shield; RB fires caught arrows
 * back. Then, shield up or not, other owners' projectiles that reach the player hit it and are
 * destroyed. BreakShield drops the caught arrows and keeps the shield down for mShieldBreakTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ShieldControler : MonoBehaviour
{
    public Transform mShieldImpactPos;

    public Player mPlayer;
    public Transform mShieldTransform;
    public Transform mDisplay;
    public Transform mProjectileContainer;

    public GameObject mInstantiateOnShieldOut;
    public GameObject mInstantiateOnShieldHitAndStuck;
    public GameObject mInstantiateOnShieldHitAndDestroy;
    public GameObject mInstantiateOnShieldReflect;
    public GameObject mInstantiateOnShieldReflectDisplay;

    /// <summary>
    /// Time.time when the shield was last raised. Example: raised at 5.00, an arrow in range at
    /// 5.08 is reflected, while at 5.20 it can only be caught.
    /// </summary>
    float mTimeOut;
    public float mTimeOutMaxForReflect = 0.1f;
    public bool mIsOut;
    float mDeadZone = 0.85f;

    /// <summary>
    /// Catching needs the distance between mShieldCatchDistMin and mShieldCatchDistMax, reflecting
    /// only up to mReflectMaxDist, so with the defaults a reflect reaches 0.5 farther than a catch.
    /// </summary>
    public float mShieldCatchDistMin;
    public float mProjectileOutForce = 15;
    public float mProjectileReflectedForce = 20;
    public float mShieldCatchAngle = 45;
    public float mShieldCatchDistMax = 1f;

    public Vector2 mShieldDir;
    public float mCurShieldAngle;

    public float mReflectMaxDist = 1.5f;
    public int mMaxProjectilesCount = 5;
    List<Projectile> mCatchedProj = new List<Projectile>();
    public float mShieldBreakTime = 1f;
    private bool mIsBroken;
    private float mBrokenTimeRemaining;

    private bool mRTReleasedSinceLastFire = true;
    private float mRTFloor = 0.9f;
    private bool mRTPressed;

    private float mRandomDirOnFireAll = 10;

    /// <summary>
    /// When set, released arrows fly outward from the player through their stuck position instead
    /// of along the shield aim.
    /// </summary>
    private static bool SHOT_FROM_CATCHED_ANGLE = true;
    ShieldOffDisplay mOffShieldArrows;

    /// <summary>
    /// Update reads mPlayer from its first frame, so it has to be set here or in the inspector
    /// before then.
    /// </summary>
    public void Init(Player player)
    {
        mPlayer = player;
    }

    void Start()
    {
        mOffShieldArrows = GetComponentInChildren<ShieldOffDisplay>();
    }

    public void removeArrowFromCatched(Projectile p)
    {
        mCatchedProj.Remove(p);
    }

    void Update()
    {
        // The timer counts down in scaled time, and the shield can be raised again in the same
        // frame it repairs.
        if (mIsBroken)
        {
            mBrokenTimeRemaining -= Time.deltaTime;
            if (mBrokenTimeRemaining <= 0)
                RepairShield();
        }

        float inputX = Input.GetAxis("p" + mPlayer.mControlerId + "HR");
        float inputY = Input.GetAxis("p" + mPlayer.mControlerId + "VR");
        float sum = Mathf.Abs(inputX) + Mathf.Abs(inputY);

        // The dead zone tests |x|+|y|, so a diagonal reaches it with smaller per-axis values than
        // a straight push. A broken shield stays down, but arrows still reach the player below.
        if (!mIsBroken && sum >= mDeadZone)
        {
            // Only the raise transition calls setShieldOut, so mTimeOut marks the moment the
            // shield went up, not the current frame.
            if (!mIsOut)
                setShieldOut(true);

            mShieldDir = new Vector2(inputX, inputY);
            mCurShieldAngle = Mathf.Atan2(mShieldDir.y, mShieldDir.x) * Mathf.Rad2Deg;

            // With inputY above zero, Atan2 lies between 0 and 180, so the snap gives 0, 45, 90,
            // 135 or 180; otherwise the angle is negated, snapped and negated back. Example: stick
            // (0.6, 0.6) gives 45, and stick (0.5, -0.8) gives about -58, which becomes -45.
            if (inputY > 0)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (mCurShieldAngle >= i * 45 - 22.5f && mCurShieldAngle < i * 45 + 22.5f)
                    {
                        mCurShieldAngle = i * 45;
                    }
                }
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    if (-mCurShieldAngle >= i * 45 - 22.5f && -mCurShieldAngle < i * 45 + 22.5f)
                    {
                        mCurShieldAngle = -i * 45;
                    }
                }
            }
            
            // Aims to the right or left set the facing directly; straight up or down follow the
            // left stick's horizontal sign, where zero means left.
            bool isPlayerGoingRight = (mCurShieldAngle == 45 || mCurShieldAngle == 0 || mCurShieldAngle == -45);
            bool isPlayerGoingLeft = (mCurShieldAngle == 135 || mCurShieldAngle == 180 || mCurShieldAngle == -180 || mCurShieldAngle == -135);
            bool isPlayerGoingMiddle = !(isPlayerGoingLeft || isPlayerGoingRight);
            bool playerWillFaceRight = isPlayerGoingRight;
            if (isPlayerGoingMiddle)
                playerWillFaceRight = Input.GetAxis(InputHelper.GetAxisName(mPlayer.mControlerId, PadAxis.H)) > 0;
            
            mPlayer.mDisplayContainer.setRightFacing(playerWillFaceRight);
            
            
            // Pose 0 is horizontal, 1 diagonal up, 2 diagonal down, 3 straight up and 4 straight
            // down.
            if (mCurShieldAngle == 0 || Mathf.Abs(mCurShieldAngle) == 180)
                mPlayer.mDisplayContainer.setShieldState(0);
            else if (mCurShieldAngle == 135 || mCurShieldAngle == 45)
                mPlayer.mDisplayContainer.setShieldState(1);
            else if (mCurShieldAngle == -45 || mCurShieldAngle == -135)
                mPlayer.mDisplayContainer.setShieldState(2);
            else if (mCurShieldAngle == 90)
                mPlayer.mDisplayContainer.setShieldState(3);
            else if (mCurShieldAngle == -90)
                mPlayer.mDisplayContainer.setShieldState(4);


            mShieldTransform.rotation = Quaternion.Euler(new Vector3(0, 0, mCurShieldAngle));
            // The aim is read back from the rotated transform, so it is the snapped unit direction
            // rather than the raw stick.
            mShieldDir = mShieldTransform.right;
        }
        else
        {
            setShieldOut(false);
        }

        Vector2 posPlayerBeforeMove = transform.position;

        if (mIsOut)
        {
            for (int i = 0; i < Projectile.PROJECTILE_ACTIVE_POOL.Count; i++)
            {
                if (!Projectile.PROJECTILE_ACTIVE_POOL[i].canAffectPlayer(mPlayer))
                    continue;
                deflectOrCatch(posPlayerBeforeMove, Projectile.PROJECTILE_ACTIVE_POOL, i);
            }

            if (Input.GetButtonDown(InputHelper.GetButtonName(mPlayer.mControlerId, PadButton.RB)))
                launchAllProjectiles();


        }
        // The player's own arrows never hit here, and a hitting arrow is destroyed at once.
        for (int i = Projectile.PROJECTILE_ACTIVE_POOL.Count-1; i >= 0; i--)
        {
            if (!Projectile.PROJECTILE_ACTIVE_POOL[i].canAffectPlayer(mPlayer))
                continue;
            Projectile p = Projectile.PROJECTILE_ACTIVE_POOL[i];
            if (p.mOwner != mPlayer && mPlayer.isHitingPlayer(p.transform.position))
            {
                mPlayer.Hit(p);
                p.destroy();
            }
        }
    }

    /// <summary>
    /// Reflects or catches the projectile at index, returning true when it was handled; the
    /// player's own reflected arrows pass the shield untouched.
    /// </summary>
    bool deflectOrCatch(Vector2 _curPos, List<Projectile> projectileList, int index)
    {
        if (projectileList[index].mOwner == mPlayer && projectileList[index].isReflected())
            return true;

        Vector2 projPos = projectileList[index].mTrans.position;
        // The distance is from the player's position, not the shield's.
        float dist = Vector2.Distance(_curPos, projPos);
        bool deflectedOrCatched = false;
        bool reflectableArrow = (dist <= mReflectMaxDist);
        bool catchableArrow = (dist <= mShieldCatchDistMax && dist >= mShieldCatchDistMin);


        if (reflectableArrow || catchableArrow)
        {
            Vector2 dir = projPos - _curPos;
            float angleAround = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // DeltaAngle wraps to the range -180 to 180, so aim 180 and an arrow at -170 differ by
            // 10 degrees, inside the default 45.
            float angle = Mathf.DeltaAngle(mCurShieldAngle, angleAround);
            if (Mathf.Abs(angle) <= mShieldCatchAngle)
            {
                // Reflection needs the shield raised within the window and the arrow within
                // mReflectMaxDist; the arrow is reassigned to this player before launch, so Fire
                // colors its trail with this player's color.
                if ((Time.time - mTimeOut) <= mTimeOutMaxForReflect && reflectableArrow == true)
                {
                    ///on reflete le projectile en demandant au proj d'arrêter sa gravité si c'est un tir renvoyé
                    Instantiate(mInstantiateOnShieldReflect);
                    GameObject ins = Instantiate(mInstantiateOnShieldReflectDisplay, mShieldImpactPos.position,mShieldImpactPos.rotation);
                    ins.transform.SetParent(this.transform);
                    ins.GetComponent<ExplosionShaderAwesome>().setColor(mPlayer.getColor());
                    projectileList[index].mOwner = mPlayer;
                    launchProjectile(projectileList[index], true);
                    deflectedOrCatched = true;
                    EffectManager.getInstance().instanciateSlowEffect();
                    EffectManager.getInstance().startZoomEffect(transform.position);
                }
                else if (catchableArrow)
                {
                    // A reflected arrow arriving after the window is destroyed on its next Update
                    // and stuns this player for its stun delay, which grows with its reflection
                    // count.
                    if (projectileList[index].isReflected())
                    {
                        projectileList[index].postDestroy();
                        mPlayer.Stun(projectileList[index].getStunDelay());
                            
                    }
                    else
                    {
                        addProjectileToPool(projectileList[index]);
                    }

                    deflectedOrCatched = true;
                }
            }
        }

        return deflectedOrCatched;
    }

    /// <summary>
    /// The list is left untouched while looping, since removeFromList is false, then cleared, and
    /// the off-shield count drops to zero.
    /// </summary>
    public void launchAllProjectiles()
    {
        for (int i = 0; i < mCatchedProj.Count; i++)
        {
            launchProjectile(mCatchedProj[i], false, false, mRandomDirOnFireAll);
        }
        mCatchedProj.Clear();
        mOffShieldArrows.update(0);
    }

    public void launchOneProjectiles()
    {
        if (mCatchedProj.Count > 0)
        {
            launchProjectile(mCatchedProj[0], false, true);
        }
    }

    /// <summary>
    /// Reflected shots go along the snapped shield aim with mProjectileReflectedForce; released
    /// shots use mProjectileOutForce. Example with SHOT_FROM_CATCHED_ANGLE: player at (0, 0) and
    /// arrow stuck at (0.6, 0.8) send it along (0.6, 0.8).
    /// </summary>
    void launchProjectile(Projectile proj, bool _reflected, bool removeFromList = true, float randomDir = 0)
    {
        Vector2 dir = mShieldDir;
        dir.Normalize();

        if (!_reflected)
        {
            if (SHOT_FROM_CATCHED_ANGLE)
            {
                Vector2 player = transform.position;
                Vector2 projPos = proj.mTrans.position;
                dir = projPos - player;
                dir.Normalize();
            }

            proj.Fire(proj.mTrans.position, dir, mProjectileOutForce, _reflected);
        }
        else
        {
            proj.Fire(proj.mTrans.position, dir, mProjectileReflectedForce, _reflected);
        }

        if (removeFromList)
            removeArrowFromCatched(proj);
    }

    /// <summary>
    /// Example: with mMaxProjectilesCount 5 and five stuck, a sixth is destroyed; otherwise it
    /// sticks to mProjectileContainer, pointing outward from its center.
    /// </summary>
    public void addProjectileToPool(Projectile proj)
    {
        if (mCatchedProj.Count >= mMaxProjectilesCount)
        {
            proj.destroy();
            Instantiate(mInstantiateOnShieldHitAndDestroy);
        }
        else
        {
            Instantiate(mInstantiateOnShieldHitAndStuck);

            if (!mCatchedProj.Contains(proj))
                mCatchedProj.Add(proj);
            proj.Catched(mPlayer);
            proj.mTrans.SetParent(mProjectileContainer);

            Vector3 posProj = proj.mTrans.position;
            float angle = Mathf.Atan2(posProj.y - mProjectileContainer.position.y, proj.mTrans.position.x - mProjectileContainer.position.x) * Mathf.Rad2Deg;
            proj.mTrans.rotation = Quaternion.Euler(0f, 0f, angle);
            mOffShieldArrows.update(mCatchedProj.Count);
        }
    }

    /// <summary>
    /// Destroys every caught arrow and keeps the shield down until Update's timer calls
    /// RepairShield.
    /// </summary>
    public void BreakShield()
    {
        foreach(Projectile proj in mCatchedProj)
        {
            proj.destroy();
        }
        mCatchedProj.Clear();
        mOffShieldArrows.update(0);

        mIsBroken = true;
        mBrokenTimeRemaining = mShieldBreakTime;

        setShieldOut(false);
    }

    public void RepairShield()
    {
        mIsBroken = false;
    }

    /// <summary>
    /// Raising restamps mTimeOut on every call but plays the raise effect only on the transition;
    /// lowering swaps the shield for the off-shield arrows showing the caught count.
    /// </summary>
    public void setShieldOut(bool isOut)
    {
        if (isOut)
        {
            mTimeOut = Time.time;
            mDisplay.gameObject.SetActive(true);
            mProjectileContainer.gameObject.SetActive(true);
            

            if (!mIsOut)
                Instantiate(mInstantiateOnShieldOut);

            mOffShieldArrows.hide();
        }
        else
        {
            mDisplay.gameObject.SetActive(false);
            mProjectileContainer.gameObject.SetActive(false);
            mOffShieldArrows.show();
        }
        mIsOut = isOut;
    }
}
