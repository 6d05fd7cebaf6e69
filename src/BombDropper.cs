/*
 * Carries a bomb across the screen. After its start delay it moves along mDir at a randomised
 * speed and drops the bomb when a player touches it. Once the bomb is gone it also climbs 1 unit
 * per second, and it destroys itself above y 7.
 */
using UnityEngine;

public class BombDropper : MonoBehaviour
{
    float mSpeed = 2f;
    Vector2 mRandomiseSpeed = new Vector2(-0.5f, 0.5f);
    public Transform mBombDropPoint;
    public Bomb mBomb;
    bool mBombDropped;
    public float mStartDelay = 0;
    float mLifeTime;
    Vector2 mDir;
    bool mBaloonExplosed;

    public void Spawn(Vector2 pos, Vector2 dir, float startDelay)
    {
        transform.position = pos;
        mDir = dir;
        // The base speed of 2 gets a random offset in -0.5..0.5, so droppers in one line spread
        // apart; a second Spawn call would add another offset.
        mSpeed += Random.Range(mRandomiseSpeed.x, mRandomiseSpeed.y);
        mLifeTime = 0;
        mStartDelay = startDelay;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(mBombDropped == true)
        {
            return;
        }

        if (collision.gameObject.tag == "Player")
        {
            DropBomb();
        }
    }

    public void DropBomb(bool baloonExplode = false)
    {
        if (mBomb == null)
            return;
        mBomb.Drop();
        mBombDropped = true;
        mBaloonExplosed = baloonExplode;
    }

    public void notifyBombDropped()
    {
        // Called by Bomb.Explode, so the dropper climbs away even if its bomb went off while still
        // attached.
        mBombDropped = true;
    }

    void Update()
    {
        mLifeTime += Time.deltaTime;
        if(mLifeTime < mStartDelay)
        {
            return;
        }

        transform.position = new Vector2(transform.position.x, transform.position.y) + mDir * mSpeed * Time.deltaTime;

        if (mBombDropped == true)
        {
            transform.position = transform.position + new Vector3(0, 1, 0) * Time.deltaTime;
            if(transform.position.y > 7 )
            {
                Destroy(gameObject);
            }
        }
    }
}
