/*
 * Lets the owning player jump again whenever this trigger touches a collider tagged FLOOR;
 * contacts before Init are ignored.
 */
using UnityEngine;

public class PlayerFloorTrigger : MonoBehaviour {

    Player mPlayer;

    public void Init(Player p)
    {
        mPlayer = p;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "FLOOR" && mPlayer != null)
        {
            mPlayer.mCharControler.setCanJump(true);
        }
    }

}
