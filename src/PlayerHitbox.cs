/*
 * Forwards projectile hits on this hitbox to the Player assigned by Init.
 */
using UnityEngine;

public class PlayerHitbox : MonoBehaviour {

    public Player mPlayer;

	public void Init (Player p) {
        mPlayer = p;
	}

    public void Hit(Projectile p)
    {
        mPlayer.Hit(p);
    }

}
