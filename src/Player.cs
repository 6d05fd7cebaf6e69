/*
 * Acts as the hub of one player character. Init stores the pad number, id and colour, finds the
 * sibling components and hands itself to each of them, and the other methods forward hits, heals
 * and display calls to those components. It also tracks stun time and the dead state, and allows
 * revival after mTimeBeforeRez seconds.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	public int mControlerId;
	public int mId;

    private bool mIsDead;
    public float mTimeDead;
	public float mTimeBeforeRez = 10f;


	public CharControler mCharControler;
	public ShieldControler mShieldControler;
	public SpriteRenderer mDisplay;
	public PlayerFloorTrigger mFloorTrigger;
	public LifeControler mLifeControler;
	public PlayerHitbox mDamageHitbox;

	public ParticleSystem mParticleSystemStunned;

	public PlayerDisplay mDisplayContainer;
	public GameObject mDeadSprite;

	public GameObject mInstantiateOnDeath;

    public void setMaterial(Material mat)
    {
        mDisplayContainer.setMaterial(mat);
    }

	public void removeArrowFromCatched(Projectile p)
	{
		mShieldControler.removeArrowFromCatched (p);
	}

	public void Heal(int points)
	{
		mLifeControler.Heal (points);
	}


	private Color mColor;

	public string mColorName;

	public void Init(int padId, int id, Color col, string name)
	{
		mColorName = name;
		setColor(col);
		mId = id;
		mControlerId = padId;

		mCharControler = GetComponent<CharControler> ();
		mShieldControler = GetComponent<ShieldControler> ();
		mLifeControler = GetComponent<LifeControler> ();
		// Replaces any stun particle system set in the inspector with the first one found on this
		// object or its children.
		mParticleSystemStunned = GetComponentInChildren<ParticleSystem> ();


		mDamageHitbox.Init (this);
		mCharControler.Init (this);
		mShieldControler.Init (this);
		mFloorTrigger.Init (this);
		mLifeControler.Init (this);
		mDisplayContainer.Init (this);
		mDeadSprite.SetActive (false);
		// Detached from the player so it stays visible when setDead deactivates the player object.
		mDeadSprite.transform.SetParent (null);
	}


    void FixedUpdate()
    {
    }

	public float mTimeRemainingBeingStunned;
	// Update is called once per frame
	void Update () {
		if (mTimeRemainingBeingStunned > 0f) {
			mTimeRemainingBeingStunned-= Time.deltaTime;
			// Clamped so a later Stun adds to zero, not to a negative leftover.
			if (mTimeRemainingBeingStunned < 0f) {
				mTimeRemainingBeingStunned = 0f;
			}
		}
	}

	public Color getColor(){
		return mColor;
	}

	void Awake()
	{
	}

	public void setColor(Color col)
	{
		mDisplay.color = col;
		mColor = col;
	}

	//Called by projectile to compute damage
	public void Hit(Projectile p)
	{
		mLifeControler.Hit (p);
	}

	public void Hit(int damage)
	{
		mLifeControler.Hit (damage);
	}

	public void Stun(float delay)
	{
		// Stuns stack: two 1 s stuns give 2 s.
		mTimeRemainingBeingStunned+= delay;
		mParticleSystemStunned.Play ();
	}

	public void setDead(){

        // The death effect spawns only on the first call, not when an already dead player is set
        // dead again.
        if (!isPlayerDead()) {
            Instantiate(mInstantiateOnDeath, transform.position, Quaternion.identity);
        }

        mTimeDead = Time.time;
		mIsDead = true;
		gameObject.SetActive (false);
		mDeadSprite.SetActive (true);
		mDeadSprite.transform.SetParent (null);
		mDeadSprite.transform.position = transform.position;
	}

	public bool isPlayerDead()
	{
		return mIsDead;
	}


	public bool canBeRevived()
	{
		// Example: a player who died at 30 s with the default 10 s delay can be revived only after
		// 40 s.
		return ((Time.time - mTimeDead) > mTimeBeforeRez);
	}

	public void reviveIfIsDead()
	{
		mIsDead = false;
		gameObject.SetActive (true);
		// Revival costs the player their points: the count is set to 0 and shown on the health
		// bar.
		mLifeControler.mNbPoints = 0;
		mLifeControler.resetLife ();
		mLifeControler.mHealthBar.setScoreText (mLifeControler.mNbPoints);
		mDeadSprite.SetActive (false);
	}


	/// <summary>
	/// Tests a point against an axis-aligned box the size of the hitbox capsule, centred on the
	/// hitbox transform; edges are exclusive. For example, width 1 at x 2 accepts x in (1.5, 2.5).
	/// </summary>
	public bool isHitingPlayer(Vector3 position)
	{
		Vector3 pos =mDamageHitbox.transform.position;
		CapsuleCollider2D coll = mDamageHitbox.GetComponent<CapsuleCollider2D> ();

		float height = coll.size.y;

		float width = coll.size.x;

		bool isInX = position.x > pos.x - (width/2f) && position.x < pos.x + (width/2f);

		bool isInY = position.y > pos.y - (height/2f) && position.y < pos.y + (height/2f);

		return (isInX && isInY);
	}
}
