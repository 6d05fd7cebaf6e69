/*
 * Moves a 2D projectile that is launched by an impulse, turns to face its velocity, and can be
 * caught, hit or destroyed. Three static lists track it: Fire adds it to PROJECTILE_POOL and
 * PROJECTILE_ACTIVE_POOL and takes it out of PROJECTILE_HIT_POOL, Catched and Hit take it out of
 * the active list, and OnDestroy removes it from all three. ShieldControler scans the active list
 * each frame to reflect, catch or hit with these projectiles.
 */
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public Rigidbody2D mRB;
    public Transform mTrans;
    public TrailRenderer mTrail;
    Color mTrailBaseColor;
    public Sprite mSpriteHitStuck;
    public Sprite mSpriteHitNormal;
    public SpriteRenderer mDisplay;

    public int mDamage = 1;
    /// <summary>
    /// Gravity for an ordinary shot; a reflected shot gets mGravityScaleReflected, which is zero,
    /// so it flies straight.
    /// </summary>
    float mGravityScaleNormal = 0.5f;
    float mGravityScaleLaunchedFromShield = 0.25f;
    float mGravityScaleReflected = 0f;

    /// <summary>
    /// Set by Catched and cleared by Fire; while set, triggers are ignored and OnDestroy notifies
    /// the owner.
    /// </summary>
    bool mCatched;
    /// <summary>
    /// Set by destroy; Destroy only takes effect at the end of the frame, so this blocks triggers
    /// in between.
    /// </summary>
    public bool mIsDestroyed;
    bool mIsReflected;

    public Player mOwner;
    Player mPlayerCollidingWith;

    public float mLastTimeFired;
    float mTimeNotAffectingLauncher = 1f;
    /// <summary>
    /// Counts reflections: each reflected Fire adds one and nothing here resets it. It lengthens
    /// the trail and the stun.
    /// </summary>
    int mPowerArrowIndex;
    int _mPreviousAngle = -1;
    private bool mNeedToBeDestroyed;

    public float mStunBase;
    public float mStunAdd;


    public static List<Projectile> PROJECTILE_POOL = new List<Projectile>();
    public static List<Projectile> PROJECTILE_ACTIVE_POOL = new List<Projectile>();
    public static List<Projectile> PROJECTILE_HIT_POOL = new List<Projectile>();

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (mCatched || mIsDestroyed)
            return;

        if (collision.tag == "TARGET_HITBOX" && mOwner != null)
        {
            collision.GetComponent<Target>().Hit(this);
        }

        if (collision.tag == "FLOOR_TO_PROTECT" && mOwner != null)
        {
        }

        if (collision.tag == "BOMB" && mOwner != null)
        {
            Bomb bomb = collision.GetComponent<Bomb>();
            if (bomb != null)
                bomb.Explode(mOwner);
        }
    }


    void Awake()
    {
        mRB = GetComponent<Rigidbody2D>();
        mTrans = GetComponent<Transform>();
        mTrail = GetComponentInChildren<TrailRenderer>();
        if (mTrail!=null)
            mTrailBaseColor = mTrail.startColor;
    }

    void Update()
    {
        if(mNeedToBeDestroyed)
        {
            destroy();
            return;
        }

        // A caught projectile is parented to the shield container, which sets its rotation, so it
        // is not turned here.
        if (transform.parent != null)
            return;
        
        
        if (mRB.velocity.sqrMagnitude > 0)
        {
            //faire tourner le projo
            int angle = 180 + (int)Vector2.SignedAngle(Vector2.right, mRB.velocity);
            if (_mPreviousAngle < 0 || _mPreviousAngle != angle)
            {
                _mPreviousAngle = angle;
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            }
        }
    }
    
    /// <summary>
    /// Only reflected shots stun. Example: mStunBase 1, mStunAdd 0.5 and two reflections give 1 +
    /// 0.5 * 2 = 2 seconds.
    /// </summary>
    public float getStunDelay()
    {
        if (!mIsReflected)
            return 0;
        return mStunBase + mStunAdd * mPowerArrowIndex;
    }

    public bool isReflected()
    {
        return mIsReflected;
    }
    
    public void setSpriteHit()
    {
        mDisplay.sprite = mSpriteHitStuck;
    }

    /// <summary>
    /// Sticks the projectile to player p with lifetime and physics stopped; leaving the active list
    /// makes shields and hit checks skip it.
    /// </summary>
    public void Catched(Player p)
    {
        mDisplay.sprite = mSpriteHitStuck;
        GetComponent<DestroyAfterTime>().enabled = false;
        mOwner = p;
        mRB.simulated = false;
        mCatched = true;
        PROJECTILE_ACTIVE_POOL.Remove(this);
    }

    public void Hit(Player p)
    {
        GetComponent<DestroyAfterTime>().enabled = false;
        mRB.simulated = false;

        gameObject.SetActive(false);
        PROJECTILE_ACTIVE_POOL.Remove(this);

        if (!PROJECTILE_HIT_POOL.Contains(this))
            PROJECTILE_HIT_POOL.Add(this);

        mPlayerCollidingWith = p;
    }

    /// <summary>
    /// Re-arms the projectile for a new flight: normal sprite, five second lifetime, no parent,
    /// unit scale, physics on at posStart.
    /// </summary>
    public void Fire(Vector2 posStart, Vector2 direction, float force, bool reflected = false)
    {
        mDisplay.sprite = mSpriteHitNormal;
        gameObject.SetActive(true);
        mCatched = false;
        GetComponent<DestroyAfterTime>().mLifeTimeRemaining = 5;
        GetComponent<DestroyAfterTime>().enabled = true;

        transform.SetParent(null);
        transform.localScale = new Vector3(1f, 1f, 1f);

        mLastTimeFired = Time.time;
        mRB.simulated = true;
        mRB.position = posStart;
        // Velocity is zeroed first so the impulse alone sets the new speed, direction * force
        // divided by the body's mass, whatever it was doing before.
        mRB.velocity = new Vector2();
        mRB.AddForce(direction * force, ForceMode2D.Impulse);

        if (reflected)
        {
            mRB.gravityScale = mGravityScaleReflected;
            mPowerArrowIndex++;
            // The trail time grows by 0.15 seconds per reflection, e.g. 0.45 after three.
            if (mTrail != null)
            {
                mTrail.enabled = true;
                mTrail.time = 0.15f * mPowerArrowIndex;
                
            }
        }
        else
        {
            mRB.gravityScale = mGravityScaleNormal;
        }
        mIsReflected = reflected;

        if (mOwner != null)
        {
            mTrail.startColor = mOwner.getColor();
            mTrail.endColor = mOwner.getColor();
        }
        else
        {
            mTrail.startColor = mTrailBaseColor;
            mTrail.endColor = mTrailBaseColor;
        }
        

        if (!PROJECTILE_POOL.Contains(this))
            PROJECTILE_POOL.Add(this);
        if (!PROJECTILE_ACTIVE_POOL.Contains(this))
            PROJECTILE_ACTIVE_POOL.Add(this);

        PROJECTILE_HIT_POOL.Remove(this);
    }

    /// <summary>
    /// Only the owner is ever refused, and only within mTimeNotAffectingLauncher of the last Fire.
    /// Example: fired at 10.0, the owner is refused at 10.5 and affected from 11.0.
    /// </summary>
    public bool canAffectPlayer(Player p)
    {
        bool isOwner = p == mOwner;
        bool isFiredTooRecently = (Time.time - mLastTimeFired) < mTimeNotAffectingLauncher;
        if (isOwner)
        {
            if (isFiredTooRecently)
                return false;
        }
        
        return true;
    }

    public void postDestroy()
    {
        mNeedToBeDestroyed = true;
    }

    public void destroy()
    {
        mIsDestroyed = true;
        Destroy(gameObject);
    }

    /// <summary>
    /// A caught projectile first calls its owner's removeArrowFromCatched, then it leaves all three
    /// lists.
    /// </summary>
    private void OnDestroy()
    {
        if (mCatched && mOwner != null)
        {
            mOwner.removeArrowFromCatched(this);
        }

        PROJECTILE_POOL.Remove(this);
        PROJECTILE_ACTIVE_POOL.Remove(this);
        PROJECTILE_HIT_POOL.Remove(this);
    }
}
