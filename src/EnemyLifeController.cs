/*
 * Holds an enemy's hit points, and LIST registers every instance from Awake until OnDestroy. An
 * arrow entering the trigger deals damage. At zero HP the enemy is reported to the launcher, may
 * drop a bonus, credits its killer with a point and an effect, fires mOnDestroyed, and destroys
 * its parent object.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections.Generic;

public class EnemyLifeController : MonoBehaviour {

	public static List<EnemyLifeController> LIST = new List<EnemyLifeController>();

	public int mHPMax = 5;
	public int mHPCur;

	public Collider2D mCollider;
	public UnityEvent mOnDestroyed;
	public Transform mArrowParentHit;
	public bool mIsDestroyed;
	public Transform mCenter;
	public GameObject mPointObject;

	void Awake () {
		LIST.Add( this );
		mHPCur = mHPMax;
		mCollider = GetComponent<Collider2D> ();
		// The collider is forced into a trigger so arrows raise OnTriggerEnter2D.
		mCollider.isTrigger = true;
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "ARROW") {
			if (mIsDestroyed) {
				return;	
			}
			Projectile p = collision.GetComponentInParent<Projectile> ();
			if (p.mIsDestroyed) {
				return;	
			}
			if (p.mOwner != null) {
				// Only projectiles with an owner deal damage. Reflected ones deal double and are
				// not consumed here, while normal ones are destroyed.
				if (p.isReflected ()) {
					loseLife (p.mDamage * 2, p.mOwner);
				} else {
					loseLife (p.mDamage, p.mOwner);// mOwner is null while player is destroyed, so not crash.
					p.destroy ();
				}
			}
		}
	}

	public void loseLife(int lifeCount, Player damageOrigin){
		mHPCur -= lifeCount;
		if (mHPCur <= 0) {
			// Set before the teardown, so arrows arriving before the destroy takes effect are
			// ignored by the check above.
			mIsDestroyed = true;
			if (EnemyLauncher.getInstance () != null) {
				EnemyLauncher.getInstance ().removeEnemiesFromList (gameObject.transform.parent.gameObject);
			}
			BonusLifeManager.TryDropBonus (gameObject);
			if (damageOrigin != null) {
				damageOrigin.mLifeControler.AddPoint(1);
				EffectManager.getInstance ().instanciatePointEffect(this.transform.position, damageOrigin.getColor ());
			}
			mOnDestroyed.Invoke ();
			Destroy (gameObject.transform.parent.gameObject);
		}
	}

	void OnDestroy(){
		LIST.Remove (this);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
