/*
 * Starts at 10 HP, subtracts each projectile's damage, and sends the remaining fraction to its
 * health bar.
 */
using UnityEngine;
using UnityEngine.UI;
public class FloorToProtect : MonoBehaviour {
	private int mMaxHp = 10;
	private int mCurHp;
	public HealthBar mHealthBar;

	void Awake(){
		mCurHp = mMaxHp;
	}
	public void Hit(Projectile p){
		mCurHp -= p.mDamage;
		mHealthBar.setTarget ((float)mCurHp / (float)mMaxHp);
	}
}
