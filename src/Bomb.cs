/*
 * Runs a bomb that hangs kinematic under its dropper until Drop, then falls with a random spin and
 * counts down a fuse. Bombs register with BombDropperManager in Start. Explode removes the bomb
 * from that list, damages living players and enemies within its radius, and cuts the fuse of
 * nearby dropped bombs, so explosions can chain. The player who set the bomb off is passed on as
 * the credited attacker.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    bool mDropped = false;
    public float mTimeBetweenExplode = 5.0f;
    float mDamageRadius = 3f;
    int mDamage = 1;
    public GameObject mInstanciateOnExplode;
    public GameObject mInstanciateOnExplode2;
    public Vector2 mRandomDropInpulse = new Vector2(-1.5f, 1.5f);
    public BombDropper mDropper;

    bool mBlinkEnabled = false;
    public float mBlinkStartTimeRemaining = 2f;
    public BlinkColor mBlinkColor;
    public Player mPlayerDestroyThis;
    public GameObject mExplodeSound;

    void OnTriggerEnter2D(Collider2D collision)
    {
        // A dropped bomb explodes at once on touching a player; one still hanging ignores this
        // trigger.
        if( mDropped == true && collision.tag == "Player")
        {
            Explode();
        }
    }

    public void Drop()
    {
        transform.SetParent(null);
        mDropped = true;
        // A random torque impulse within mRandomDropInpulse gives each falling bomb its own spin.
        GetComponent<Rigidbody2D>().AddTorque(Random.RandomRange(mRandomDropInpulse.x, mRandomDropInpulse.y), ForceMode2D.Impulse);
        GetComponent<Rigidbody2D>().isKinematic = false;
    }

	void Start()
    {
        GetComponent<Rigidbody2D>().isKinematic = true;
        BombDropperManager.getInstance().mBombInScene.Add( this);
    }

    void Update()
    {
        if(mDropped == false)
        {
            return; 
        }

        mTimeBetweenExplode -= Time.deltaTime;
        // The blink script is switched on once, when two seconds or less remain by default.
        if (mTimeBetweenExplode <= mBlinkStartTimeRemaining && mBlinkEnabled == false)
        {
            mBlinkEnabled = true;
            mBlinkColor.enabled = true;

        }
        if (mTimeBetweenExplode <= 0)
        {
            Explode();
        }
    }

    void setExplodeSoon(Player player)
    {
        // A nearby blast shortens the fuse to at most half a second, never lengthens it, and
        // records the player to credit for the chain.
        if(mTimeBetweenExplode > 0.5f)
        {
            mTimeBetweenExplode = 0.5f;
        }
        mPlayerDestroyThis = player;
    }

    public void Explode(Player player = null)
    {
        if(player != null)
        {
            mPlayerDestroyThis = player;
        }
        // Removal comes before the bomb scan so this bomb does not hit itself in the loop; a bomb
        // no longer listed has already exploded and waits for its destruction.
        if (!BombDropperManager.getInstance().mBombInScene.Remove(this))
            return;
        // The dropper is told its bomb is gone so it starts climbing away.
        mDropper.notifyBombDropped();
        GameObject.Instantiate(mInstanciateOnExplode, transform.position, Quaternion.identity);
        GameObject.Instantiate(mInstanciateOnExplode2, transform.position, Quaternion.identity);

        foreach (Player p in PlayerManager.PLAYER_LIST)
        {
            if (p.isPlayerDead() == true)
            {
                continue;
            }

            if (Vector2.Distance(p.transform.position, transform.position) <= mDamageRadius)
            {
                p.Hit(mDamage);
            }
        }

        foreach (Bomb bomb in BombDropperManager.getInstance().mBombInScene)
        {
            if(bomb.mDropped == false)
            {
                continue;
            }

            if (Vector2.Distance(bomb.transform.position, transform.position) <= mDamageRadius)
            {
                // setExplodeSoon leaves the enumerated list unchanged, so neighbours go off half a
                // second later in their own Update, not inside this loop.
                bomb.setExplodeSoon(mPlayerDestroyThis);
            }
        }

        foreach (EnemyLifeController enemy in EnemyLifeController.LIST)
        {
            if(enemy.mIsDestroyed == true)
            {
                continue;
            }

            Vector2 pos = enemy.transform.position;
            // An enemy's mCenter, when set, replaces its transform position as the point measured
            // against the radius.
            if (enemy.mCenter != null)
            {
                pos = enemy.mCenter.position;
            }


            if (Vector2.Distance(pos, transform.position) <= mDamageRadius)
            {
                enemy.loseLife(mDamage, mPlayerDestroyThis);
            }
        }
        GameObject.Instantiate(mExplodeSound);
        CameraShake.INSTANCE.SmallShake();
        Destroy(gameObject);
    }
}
