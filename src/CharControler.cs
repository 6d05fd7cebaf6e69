/*
 * Moves one player's character with physics from that player's pad and the shared game state; Init
 * must run first, because Update and FixedUpdate both read mPlayer. Update only latches the jump
 * button into mJumPressed, and FixedUpdate reads that latch, since a button-down edge lasts one
 * rendered frame while physics steps may run zero or several times per frame. Each physics step is
 * skipped while the game is paused or the player is stunned. Otherwise it recomputes the grounded
 * flag and then takes one of two paths. With the shield out, stick input is ignored and airborne
 * drift continues from the last stored direction. Otherwise it sets the animation, moves the body,
 * decelerates it, handles jumps and applies fast-fall.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CharControler: MonoBehaviour
{
	private float mDeadZone = 0.50f;
	public float mSpeedMax = 10.0f;
	public float mSpeedMaxAir = 12.0f;
	public float mSpeedIncrease = 20.0f;
	public float mSpeedIncreaseAir = 12.0f;
	public float mJumpForce = 10;
	public float mVelocityDecrease = 1.0f;
	public float mGroundCheckRadius = 0.05f;
	private Player mPlayer = null;
	private Rigidbody2D mRB = null;
	public Transform[] mCasters = null;
	public LayerMask mGroundMask;
	private float mTimeJumpStarted;
	public bool mIsFloored;
	private bool mJumpButtonReleasedSinceJump = true;
	private float mSmallJumpDuration = 0.1f;
	private bool mCanJump = true;
	private float mPreviousAxisX;
	private float mPreviousAxisY;
	public Transform mPlayerFoot;
	private static int MAX_JUMP_COUNT = 2;
	public bool mJumPressed;
	private static float DELAY_BETWEEN_JUMPS;
	public int mCurrentJumpCount = 0;
	public float mLastJumpTime;
	 
	public GameObject mJumpSoundPrefab;

	public void Init(Player p){
		mPlayer = p;
		mRB = p.GetComponent<Rigidbody2D >();
		mCurrentJumpCount = 0;
	}
	/// <summary>
	/// The latch is cleared here only on release, and in FixedUpdate only when a jump fires.
	/// </summary>
	void Update () {
		if (Input.GetButtonDown(InputHelper.GetButtonName(mPlayer.mControlerId, PadButton.A)) || Input.GetButtonDown (InputHelper.GetButtonName (mPlayer.mControlerId, PadButton.LB))) {// bouton jump
			mJumPressed = true;
		} else if (Input.GetButtonUp(InputHelper.GetButtonName(mPlayer.mControlerId, PadButton.A)) || Input.GetButtonUp (InputHelper.GetButtonName (mPlayer.mControlerId, PadButton.LB))) {// bouton jump
			mJumPressed = false;
		}

	}
	private void FixedUpdate() {
		if (MojoGameManager.sGameManager.mGameState == MojoGameManager.EGameState.eGamePaused) {
			return;
		}
		if (mPlayer.mTimeRemainingBeingStunned > 0) {
			return;
		}
		// Landing resets the count, so a full set of jumps is available again.
		mIsFloored = checkCanJump ();
		if (mIsFloored) {
			mCurrentJumpCount = 0;
		}
		float axisX = Input.GetAxis ("p" + mPlayer.mControlerId.ToString () + "H");
		float axisY = Input.GetAxis ("p" + mPlayer.mControlerId.ToString () + "V");
		if (mPlayer.mShieldControler.mIsOut) {
			if (!mIsFloored) {
				// Airborne drift uses mPreviousAxisX. Jump zeroes it, so a jump made with the
				// shield out drifts nowhere until new stick input is stored.
				if (mRB.velocity.x < 0 && mPreviousAxisX > 0 || mRB.velocity.x > 0 && mPreviousAxisX < 0) {
					mRB.velocity = new Vector2 (0, mRB.velocity.y);
				}
				mRB.AddForce (new Vector2 (mPreviousAxisX, 0.0f) * mSpeedIncrease);
			
				if (Mathf.Abs (mRB.velocity.x) > mSpeedMax) {
					if (mRB.velocity.x > 0) {
						mRB.velocity = new Vector2 (mSpeedMax, mRB.velocity.y);
					} else if (mRB.velocity.x < 0) {
						mRB.velocity = new Vector2 (-mSpeedMax, mRB.velocity.y);
					}
				}
			}
		} else {

			// Upward stick values are discarded, so only a downward push can reach the fast-fall
			// check below.
			if (axisY > 0) {
				axisY = 0.0f;
			}

			bool axisXUsed = Mathf.Abs (axisX) >= mDeadZone;

			if (mIsFloored && !axisXUsed) {
				mPlayer.mDisplayContainer.setIdle ();
			} else if (mIsFloored && axisXUsed == true) {
				mPlayer.mDisplayContainer.SetWalking ();
			} else {
				mPlayer.mDisplayContainer.setJump ();
			}

			if (Mathf.Abs (axisX) >= mDeadZone) {// sigificatif axe x?
				mPlayer.mDisplayContainer.setRightFacing (axisX > 0);

				// The axis is snapped to ±1, so any tilt past the dead zone gives full force; a
				// stick at 0.6 pushes as hard as one at 1.0.
				if (axisX > 0) {
					axisX = 1.0f;
				}
				if (axisX < 0) {
					axisX = -1.0f;
				}
				// changement de sens brutal
				if (mRB.velocity.x < 0 && axisX > 0 || mRB.velocity.x > 0 && axisX < 0) {
					// Starting from zero means the new force does not first have to cancel the old
					// momentum.
					mRB.velocity = new Vector2 (0, mRB.velocity.y);
				}
				if (mIsFloored) {
					mRB.AddForce (new Vector2 (axisX, 0.0f) * mSpeedIncrease);
			
					// The cap is applied after the force. With mSpeedMax 10, a velocity of 10.4 is
					// clamped back to 10.
					if (Mathf.Abs (mRB.velocity.x) > mSpeedMax) {
						if (mRB.velocity.x > 0) {
							mRB.velocity = new Vector2 (mSpeedMax, mRB.velocity.y);
						} else if (mRB.velocity.x < 0) {
							mRB.velocity = new Vector2 (-mSpeedMax, mRB.velocity.y);
						}
					}
				} else {
					mRB.AddForce (new Vector2 (axisX, 0.0f) * mSpeedIncreaseAir);
			
					if (Mathf.Abs (mRB.velocity.x) > mSpeedMaxAir) {
						if (mRB.velocity.x > 0) {
							mRB.velocity = new Vector2 (mSpeedMaxAir, mRB.velocity.y);
						} else if (mRB.velocity.x < 0) {
							mRB.velocity = new Vector2 (-mSpeedMaxAir, mRB.velocity.y);
						}
					}
				}
				// Facing follows the velocity sign, not the input; a velocity of exactly 0 uses
				// the right-facing scale.
				if (mRB.velocity.x < 0) {
					mPlayer.mDisplay.transform.localScale = new Vector3 (-1, 1, 1);
				} else {
					mPlayer.mDisplay.transform.localScale = new Vector3 (1, 1, 1);
				}
				mPreviousAxisX = axisX;
				mPreviousAxisY = axisY;
			} else {
				
				// Inside FixedUpdate, Time.deltaTime is the fixed step. With mVelocityDecrease 1
				// and a 0.02 s step, speed drops by 0.02 per step. The clamp stops it crossing
				// zero, so 0.01 becomes 0, not -0.01.
				if (Mathf.Abs (mRB.velocity.x) > 0) {
					float newX = mRB.velocity.x;
					if (mRB.velocity.x > 0) {
						newX -= (mVelocityDecrease * Time.deltaTime);
						if (newX < 0) {
							newX = 0;
						}
					} else if (mRB.velocity.x < 0) {
						newX += (mVelocityDecrease * Time.deltaTime);
						if (newX > 0) {
							newX = 0;
						}
					}
					mRB.velocity = new Vector2 (newX, mRB.velocity.y);
				}
			}

			if (mJumPressed == true) {// bouton jump
				// A held button stays latched while no jump is possible, so the jump fires as soon
				// as landing or canJumpAgain allows it.
				if (mIsFloored == true || canJumpAgain ()) {//peut sauter?
					Jump ();
					mJumPressed = false;
				} 
			}

			if (Mathf.Abs (axisY) >= mDeadZone) {// sigificatif axe y?
				if (axisY < 0) { //axe y a -1?
					// Only upward motion is cancelled, then a small downward push starts the fall.
					if (mRB.velocity.y > 0) {
						mRB.velocity = new Vector2 (mRB.velocity.x, 0);
						mRB.AddForce (new Vector2 (0, -5.0f));
					}
				}
			}
		}
	}

	/// <summary>
	/// Jumping from the ground makes the count 1, leaving one air jump. Walking off a ledge leaves
	/// it at 0, allowing two.
	/// </summary>
	private bool canJumpAgain(){
		return mCurrentJumpCount < MAX_JUMP_COUNT && Time.time - mLastJumpTime >= DELAY_BETWEEN_JUMPS;
	}

	public void Jump(){
		mPlayer.mDisplayContainer.setJump();

		mPreviousAxisX = 0;
		mPreviousAxisY = 0;
		mJumpButtonReleasedSinceJump = false;
		mTimeJumpStarted = Time.time;
		setCanJump( false);
		// Vertical velocity is set, not added, so every jump reaches the same speed whether the
		// body was falling or not.
		mRB.velocity = new Vector2 (mRB.velocity.x, mJumpForce);
		mCurrentJumpCount++;
		mLastJumpTime = Time.time;
		Instantiate (mJumpSoundPrefab, null);
	}

	public void setCanJump(bool canJump){
		mCanJump = canJump;
	}

	/// <summary>
	/// Reads up to 30 contacts. A rising body never counts as grounded, so the launch step cannot
	/// reset the jump count. It counts as grounded when a FLOOR-tagged collider's pivot lies at or
	/// below the foot.
	/// </summary>
	private bool checkCanJump(){
		ContactPoint2D[] list = new ContactPoint2D[30];
		int count =  mRB.GetContacts (list);
		if (mRB.velocity.y > 0) {
			return false;
		}
		for (int i = 0; i < count; ++i) {
			if (list [i].collider.tag == "FLOOR") {
				if (list [i].collider.transform.position.y <= mPlayerFoot.position.y) {
					return true;
				}
			}
		}
		return false;
	}

}
