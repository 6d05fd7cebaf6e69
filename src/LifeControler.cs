/*
 * Holds a player's hit points, score and blink after a hit. Init links the player and fetches its
 * health bar from UIManager; Update uses the player and every hit uses the bar, so Init must run
 * first. A hit subtracts damage unless the player is invulnerable, updates the bar, and either
 * kills the player or starts 1.5 s of invulnerability.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class LifeControler : MonoBehaviour
{
	public int mHPMax = 5;
	public int mHPCur = 0;
	private const float DELAY_INVULNERABILITY_WHEN_HIT=1.5f;
	public float mDelayInvulnerability=0;
	private Player mPlayer;
	public HealthBar mHealthBar;
	public GameObject mInstantiateOnHit=null;
	public GameObject mInstantiateOnHeal=null;
	public int mNbPoints=500;

	void Awake(){
		mHPCur = mHPMax;
	}

	void Update(){
		if (mDelayInvulnerability > 0) {
			mDelayInvulnerability -= Time.deltaTime;
			if (mDelayInvulnerability < 0) {
				mDelayInvulnerability = 0;
				mPlayer.mDisplayContainer.SetMainColor (Color.white);
			} else {
				// The blink repeats every 0.1875 s. With 1.0 s left, 1/0.1875 is 5.33, leaving
				// 0.33: the first half of a cycle, fading from the player color toward translucent
				// white.
				float ratio =  (mDelayInvulnerability/0.1875f);
				ratio = ratio % 1;
				Color translucentWhite= Color.white;
				translucentWhite.a=0.3f;
				if (ratio > 0.5f) {
					mPlayer.mDisplayContainer.SetMainColor (Color.Lerp (translucentWhite, Color.white, (ratio-0.5f) * 2f));
				} else {
					mPlayer.mDisplayContainer.SetMainColor (Color.Lerp (mPlayer.getColor(), translucentWhite, ratio *2f));
				}
			}
		}
	}
	public void Init(Player p){
		mPlayer = p;
		mHealthBar=UIManager.INSTANCE.setupPlayerHealthbar (p);
		// Replaces the field's initial 500 with 0.
		mNbPoints = 0;
		mHealthBar.setScoreText (mNbPoints);
		mHealthBar.Init (mPlayer);
	}

	public void AddPoint(int nbPoints){
		mNbPoints += nbPoints;
		mHealthBar.setScoreText (mNbPoints);
	}

	public void Hit(Projectile p){
		// Damage is ignored while invulnerable, but the projectile is destroyed either way. A
		// killing blow gives the shooter 2 points.
		if (mDelayInvulnerability == 0) {
			mHPCur -= p.mDamage;
			mHealthBar.setTarget ((float)mHPCur / (float)mHPMax);
			if (mHPCur <= 0) {
				mPlayer.setDead ();
				if (p.mOwner != null) {
					p.mOwner.mLifeControler.AddPoint(2);
				}
			} else {
				mDelayInvulnerability = DELAY_INVULNERABILITY_WHEN_HIT;
				Instantiate (mInstantiateOnHit);
			}
		}
		p.destroy ();
	}

	/// <summary>
	/// Unlike the projectile overload, this spawns no hit object and awards no points.
	/// </summary>
	public void Hit(int damage){
		if (mDelayInvulnerability == 0) {
			mHPCur -= damage;
			mHealthBar.setTarget ((float)mHPCur / (float)mHPMax);
			if (mHPCur <= 0) {
				mPlayer.setDead ();
			} else {
				mDelayInvulnerability = DELAY_INVULNERABILITY_WHEN_HIT;
			}
		}
	}

	public void Heal(int point){
		mHPCur += point;
		// Clamped, so 4 HP plus 3 with a max of 5 gives 5.
		if (mHPCur > mHPMax) {
			mHPCur = mHPMax;
		}
		mHealthBar.setTarget ((float)mHPCur / (float)mHPMax);
		if (mInstantiateOnHeal != null) {
			Instantiate (mInstantiateOnHeal, transform.position, Quaternion.identity);
		}
	}

	public void resetLife(){
		mHPCur = mHPMax;
		mPlayer.mDisplayContainer.SetMainColor (Color.white);
		mHealthBar.setTarget ((float)mHPCur / (float)mHPMax);
	}
}
