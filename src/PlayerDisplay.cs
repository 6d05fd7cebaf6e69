/*
 * Switches which of a player's sprite renderers is shown (one shield state, idle, walk or jump)
 * and tints them through shader colour properties on a shared material. setMaterial must run
 * before Init, since Init writes the player's colour into mMat.
 */
using UnityEngine;

public class PlayerDisplay : MonoBehaviour {

	public GameObject mDisplayParent;


	public SpriteRenderer[] mShieldState;
	public SpriteRenderer mSpriteJump;
	public SpriteRenderer mSpriteIdle;

	Player mPlayer;

	public Material mMat;

	public SpriteRenderer mSpriteDead;

	public SpriteRenderer mSpriteWalk;

	public void setMaterial(Material mat)
	{
		mMat = mat;

		for (int i = 0; i < mShieldState.Length; i++) {
			mShieldState [i].material = mat;
		}

		mSpriteJump.material = mat;
		mSpriteIdle.material = mat;
		mSpriteDead.material = mat;
		mSpriteWalk.material = mat;
	}

	public void Init(Player p)
	{
		mPlayer = p;
		SetShirtColor (p.getColor ());
		SetShieldColor (p.getColor ());
	}
	
	
	public void SetShirtColor(Color col)
	{
		mMat.SetColor("_shirt",col);
	}
	
	public void SetShieldColor(Color col)
	{
		mMat.SetColor("_shield",col);
	}

	public void SetMainColor(Color col)
	{
		mMat.SetColor("_Color",col);
	}

	public void setRightFacing(bool rightFacing)
	{
		if (rightFacing == false) {
			// Facing left mirrors the whole display with a negative x scale.
			mDisplayParent.transform.localScale = new Vector2 (-1, 1); 
		} else {
			mDisplayParent.transform.localScale = new Vector2 (1, 1); 
		}
	}

	public void setShieldState(int state)
	{
		for (int i = 0; i < mShieldState.Length; i++) {
			// Only the renderer at index state is shown; an out-of-range state hides every shield
			// renderer.
			mShieldState [i].enabled = (i == state);
		}
		mSpriteJump.enabled = false;
		mSpriteIdle.enabled = false;
		mSpriteWalk.enabled = false;
	}
	public void setIdle()
	{
		for (int i = 0; i < mShieldState.Length; i++) {
			mShieldState [i].enabled = false;
		}
		mSpriteJump.enabled = false;
		mSpriteIdle.enabled = true;
		mSpriteWalk.enabled = false;
	}

	public void SetWalking()
	{
		for (int i = 0; i < mShieldState.Length; i++) {
			mShieldState [i].enabled = false;
		}
		mSpriteJump.enabled = false;
		mSpriteIdle.enabled = false;
		mSpriteWalk.enabled = true;

	}
	public void setJump()
	{
		for (int i = 0; i < mShieldState.Length; i++) {
			mShieldState [i].enabled = false;
		}
		mSpriteJump.enabled = true;
		mSpriteIdle.enabled = false;
		mSpriteWalk.enabled = false;
	}




}
