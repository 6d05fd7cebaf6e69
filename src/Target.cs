/*
 * A projectile that hits it is destroyed and, if owned, heals its owner by one.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    Player mPreviousPlayerHit;
    public void Hit(Projectile p)
    {
        mPreviousPlayerHit = p.mOwner;
        p.destroy();
        if (mPreviousPlayerHit != null)
            mPreviousPlayerHit.Heal(1);
    }
}
