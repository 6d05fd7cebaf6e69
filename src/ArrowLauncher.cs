/*
 * Aims and fires projectiles from a turret at the nearest living player in range, on a timer that
 * shortens as the launcher ages. Each Update counts down any speed-up and picks the closest player
 * within sMaxDistanceFire. It then turns the turret, either spinning freely or slerping toward
 * that player, and drains the fire delay. Once the delay runs out below a height limit, it resets
 * the delay and spawns a projectile along the turret's facing. A balloon found in Start is tinted
 * toward mAngryColor as the delay tightens.
 */
using UnityEngine;

public class ArrowLauncher : MonoBehaviour
{
    public Vector2 mRandomiseDelayAdd = new Vector2(-0.5f, 0.5f);
    public float mAngularVelocity;
    public bool mIsSpeededUp;
    public float mSpeedUpDurationRemainig;
    public GameObject mProjectilePrefab;
    public float sMaxDistanceFire = 10;
    public Vector2 mMinMaxDistancePrecision = new Vector2(3, 10);

    /// <summary>
    /// Static, so one value is shared by every launcher; it bounds both the random aim spread and
    /// the facing tolerance used when mTargetPlayer is false.
    /// </summary>
    public static float mAnglePrecisionLoss_Deg = 5;

    public bool mTargetPlayer = true;
    public float mIfNotTargetPlayerAngleToAllowFire = 10;
    private float mCurrentDelayBetweenFire = 2f;
    public float mMinDelayBetweenFire;
    public float mMaxDelayBetweenFire;
    public float mDelayToReachMaxFireDelay;
    public float mSpeedUpSpeedRatio = 5f;
    public float mAllowFireUnderYPos = 4;
    public float mLifeTime;

    SpriteRenderer mRenderer;

    public Color mAngryColor;
    Color mStartColor;
    Ballon mBallonDisplay;

    #region PublicMethod
    public void SpeedUp(float time)
    {
        mIsSpeededUp = true;
        mSpeedUpDurationRemainig = time;
    }

    void Start()
    {
        mLifeTime = 0;
        mCurrentDelayBetweenFire = mMinDelayBetweenFire;
        // The balloon is searched under this object's grandparent, and its starting color becomes
        // the origin of the anger tint.
        mBallonDisplay = transform.parent.transform.parent.GetComponentInChildren<Ballon>();
        mStartColor = mBallonDisplay.GetColor();
    }
    #endregion

    #region PrivateMethod

    private void resetFireDelay()
    {
        // Mathf.Lerp clamps its factor to 0..1, so the delay falls linearly from max to min over
        // mDelayToReachMaxFireDelay seconds of life, then stays at min; e.g. max 3, min 1 and a 60
        // s ramp give 2 s at 30 s of life.
        mCurrentDelayBetweenFire = Mathf.Lerp(mMaxDelayBetweenFire, mMinDelayBetweenFire, mLifeTime / mDelayToReachMaxFireDelay);
        if (mBallonDisplay != null)
        {
            mBallonDisplay.SetColor(Color.Lerp(mStartColor, mAngryColor, mLifeTime / mDelayToReachMaxFireDelay));
        }
    }

    void Update()
    {
        if (mIsSpeededUp)
        {
            mSpeedUpDurationRemainig -= Time.deltaTime;
            if (mSpeedUpDurationRemainig <= 0)
            {
                mIsSpeededUp = false;
            }
        }
        mLifeTime += Time.deltaTime;

        Vector2 directionTarget = Vector2.down;
        float AngleTarget = 0;

        if (PlayerManager.PLAYER_LIST.Count < 0)
        {
            return;
        }

        float sqrDistMax = sMaxDistanceFire * sMaxDistanceFire;
        Player nearestPlayer = null;
        // If no living player is in range, the squared distance stays at 1,000,000 and
        // nearestPlayer stays null.
        float distanceToPlayer = 1000;
        float sqrDistToPlayer = distanceToPlayer * distanceToPlayer;

        foreach (Player player in PlayerManager.PLAYER_LIST)
        {
            if (player.isPlayerDead() == true)
            {
                continue;
            }

            Vector2 distPlayerTurret = new Vector2(player.transform.position.x - transform.position.x, player.transform.position.y - transform.position.y);

            float sqrDist = distPlayerTurret.sqrMagnitude;

            if (sqrDist > sqrDistMax)
            {
                continue;
            }
            if (sqrDist < sqrDistToPlayer)
            {
                sqrDistToPlayer = sqrDist;
                nearestPlayer = player;
            }
        }
        distanceToPlayer = Mathf.Sqrt(sqrDistToPlayer);
        if (mTargetPlayer == false && mAngularVelocity > 0.0f)
        {
            transform.Rotate(0.0f, 0.0f, mAngularVelocity * Time.deltaTime);
        }
        else if (mTargetPlayer == true && mAngularVelocity > 0.0f && nearestPlayer != null)
        {
            directionTarget = new Vector2(nearestPlayer.transform.position.x - transform.position.x, nearestPlayer.transform.position.y - transform.position.y);
            // Each frame transform.right moves part of the way toward the player, in proportion to
            // mAngularVelocity times frame time, so the turret lags a moving target.
            transform.right = Vector3.Slerp(transform.right, directionTarget, mAngularVelocity * Time.deltaTime);
        }
        if (mIsSpeededUp)
        {
            mCurrentDelayBetweenFire = mCurrentDelayBetweenFire - Time.deltaTime * mSpeedUpSpeedRatio;
        }
        else
        {
            mCurrentDelayBetweenFire = mCurrentDelayBetweenFire - Time.deltaTime;
        }
        if (mCurrentDelayBetweenFire <= 0)
        {
            // Above the height limit the delay stays at zero or below, so the launcher fires on
            // the first frame it is back under the limit.
            if (transform.position.y <= mAllowFireUnderYPos)
            {
                // The delay is reset before the target check, so a frame with no player in range
                // still starts a full new wait.
                resetFireDelay();

                if (nearestPlayer == null)
                    return;

                if (mTargetPlayer)
                {
                    // Beyond the far bound the distance is clamped to it, so precisionMult works
                    // out as 0.
                    distanceToPlayer = Mathf.Min(distanceToPlayer, mMinMaxDistancePrecision.y);
                    float precisionMult = 1;

                    if (distanceToPlayer > mMinMaxDistancePrecision.x)
                    {
                        // Precision is 1 up to the near bound and falls linearly to 0 at the far
                        // bound; with bounds 3 and 10, a distance of 6.5 gives 3.5 / 7 = 0.5.
                        precisionMult = (mMinMaxDistancePrecision.y - distanceToPlayer) / (mMinMaxDistancePrecision.y - mMinMaxDistancePrecision.x);
                    }

                    // Values above 0.7 count as perfect aim and the rest are rescaled so 0.7 maps
                    // to 1; the 0.5 above becomes about 0.71.
                    if (precisionMult > 0.7f)
                    {
                        precisionMult = 1.0f;
                    }
                    else
                    {
                        precisionMult = precisionMult / 0.7f;
                    }

                    // A uniform angle in plus or minus mAnglePrecisionLoss_Deg, scaled by the
                    // imprecision; with 5 degrees and precision 0.71 the error stays within about
                    // 1.4 degrees.
                    float anglePrecisionLoss_DegSup = (UnityEngine.Random.value - 0.5f) * 2 * mAnglePrecisionLoss_Deg;
                    float anglePrecisionLoss_DegCurrent = anglePrecisionLoss_DegSup * (1 - precisionMult);

                    // The angle is kept as the negated z rotation; the cosine and negated sine
                    // below turn it back into the turret's right direction.
                    AngleTarget = -transform.eulerAngles.z;
                    AngleTarget += anglePrecisionLoss_DegCurrent;
                }
                else
                {
                    directionTarget = new Vector2(nearestPlayer.transform.position.x - transform.position.x,
                        nearestPlayer.transform.position.y - transform.position.y);
                    AngleTarget = Vector2.SignedAngle(directionTarget, Vector2.right);
                    float currentAngle = -transform.eulerAngles.z;
                    // DeltaAngle wraps the gap into -180..180, so headings on either side of 0/360
                    // compare correctly; a turret off by more than the tolerance skips the shot
                    // with its new delay already running.
                    float currentAngleDelta = Mathf.DeltaAngle(AngleTarget, currentAngle);

                    if (Mathf.Abs(currentAngleDelta) > mAnglePrecisionLoss_Deg)
                    {
                        return;
                    }
                    AngleTarget = currentAngle;
                }

                directionTarget.x = Mathf.Cos(Mathf.Deg2Rad * AngleTarget);
                directionTarget.y = -Mathf.Sin(Mathf.Deg2Rad * AngleTarget);

                GameObject newBullet = GameObject.Instantiate(mProjectilePrefab, transform.position, transform.rotation);
                Projectile projectile = newBullet.GetComponent<Projectile>();


                projectile.Fire(transform.position, directionTarget, 10, false);
                // Gravity scale is set after Fire, so shots drop only slightly.
                projectile.mRB.gravityScale = 0.1f;
            }
        }
    }
    #endregion
}
