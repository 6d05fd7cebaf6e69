/*
 * A per-player UI panel; Init must run before Update, which reads the player every frame. It eases
 * the material's "_life" value toward a target ratio, shows the score, and shows a respawn
 * countdown while the player is dead. Through statics it also records the highest score across all
 * bars, with that player's color and name.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {
	public static int sMaxScore=0;
	public static int sMaxNbPlayers=0;
	public RectTransform mBarFront;
	private bool mLerping = false;
	private float mTarget = 1;
	private float mLerpSpeed = 10;
	/// <summary>
	/// Starting at 0 while Start targets 1 makes the bar fill in when the scene opens.
	/// </summary>
	private float mCurValue = 0;
	private float mClampLimit = 0.01f;
	public Text mTextScore;
	public Text mTimeBeforeRez;
	public static Color sMaxScoreColor = Color.grey;
	public static string sMaxScoreColorName = "xxx";
	 
	private Player mPlayerAssociated;
	public  Image mImg;
	public void Init(Player pl){
		mPlayerAssociated = pl;
	}

	public void setColor(Color col){
		mImg.material.SetColor ("_color", col);
	}
		
	public void setTarget(float ratio){
		mTarget = ratio;
		mLerping = true;
	}

	// Use this for initialization
	void Start () {
		setTarget (1.0f);
	}

	public void setScoreText(int nbPoints){
		// The comparison is strict, so a tie keeps the earlier record holder.
		if (nbPoints > HealthBar.sMaxScore) {
			HealthBar.sMaxScore  = nbPoints;
			sMaxScoreColor = mPlayerAssociated.getColor();
			sMaxScoreColorName = mPlayerAssociated.mColorName;
		}
		mTextScore.text = "Score: " + nbPoints;
	}
	
	// Update is called once per frame
	void Update () {
		if (mPlayerAssociated.isPlayerDead ()) {
			mTimeBeforeRez.color = new Color (mTimeBeforeRez.color.r, mTimeBeforeRez.color.g, mTimeBeforeRez.color.b, 1);
			if (!mTimeBeforeRez.gameObject.activeSelf) {
				mTimeBeforeRez.gameObject.SetActive (true);
			}
			if (Time.time - mPlayerAssociated.mTimeDead < mPlayerAssociated.mTimeBeforeRez) {
				// With a 5 s respawn time and death 1.3 s ago, 3.7 is shown as "4".
				mTimeBeforeRez.text = "Rez in : " + (mPlayerAssociated.mTimeBeforeRez - (Time.time - mPlayerAssociated.mTimeDead)).ToString ("0");
			} else {
				mTimeBeforeRez.text = "START TO REZ";	
			}
		} else {
			if (mTimeBeforeRez.gameObject.activeSelf) {
				mTimeBeforeRez.gameObject.SetActive (false);	
			}
		}
		if (mLerping) {
			mCurValue = Mathf.Lerp (mCurValue, mTarget, mLerpSpeed * Time.deltaTime);
			// Lerp only approaches the target, so it snaps within 0.01 and then stops writing the
			// material.
			if (Mathf.Abs (mCurValue - mTarget) < mClampLimit) {
				mCurValue = mTarget;
				mLerping = false;
			}
			mImg.material.SetFloat ("_life", mCurValue);
		}
	}


}
