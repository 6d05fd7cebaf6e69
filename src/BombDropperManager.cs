/*
 * Spawns bomb droppers on a timer whose pace depends on a difficulty level raised by elapsed time.
 * When the countdown runs out, Update sets the level and SpawnBomb sends one dropper or a
 * staggered line from a random spawn point across the screen. resetTimer then picks the next
 * interval for that level. The single instance also holds the list of live bombs, which Bomb adds
 * to in Start and removes from in Explode.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombDropperManager : MonoBehaviour
{
    public Transform[] mSpawnPoint;
    public float mTimeBetweenBombAppear = 10;
    public Vector2 mRandomDelayBetweenSpawn = new Vector2(-2f, 2f);
    float mCurTimeBetweenBombAppear;
    public GameObject mBombDropperPrefab;

    public Transform mBaloonStuff;

    public float mLineSpawnStartDelay;
    public float mLineDelay = 0.2f;
    public int mCountInLine;
    public float mTimeBetweenBombAppearInLine = 20;

    [Header("DIFICULTY LVL 3 VARS")]
    public float mAddDelayForLv3 = 20;
    public int mAddCountInLineLv3 = 4;
    public float mAddLineDelayLv3 = -0.1f;
    public float mAddDelayAppearLv3 = -5f;

    float mLifeTime;

    int mCurrentLv = 1;

    public List<Bomb> mBombInScene;

    static BombDropperManager sInstance;
    private void Awake()
    {
        sInstance = this;
        // The list is created in Awake so it exists before bombs register in their Start.
        mBombInScene = new List<Bomb>();
    }
    public static BombDropperManager getInstance()
    {
        return sInstance;
    }

    void Start()
    {
        resetTimer();
        mLifeTime = 0;
    }

    void Update()
    {
        mCurTimeBetweenBombAppear -= Time.deltaTime;
        if (mCurTimeBetweenBombAppear <= 0)
        {
            // The level only rises; with a line delay of 60 s, level 2 starts at 60 s of life and
            // level 3, by default, at 80 s.
            if(mLifeTime >= mLineSpawnStartDelay + mAddDelayForLv3)
            {
                mCurrentLv = 3;
            }
            else if (mLifeTime >= mLineSpawnStartDelay)
            {
                mCurrentLv = 2;
            }

            if(mCurrentLv > 1)
            {
                if(mCurrentLv == 2)
                {
                    SpawnBomb(mCountInLine);
                }
                else if(mCurrentLv == 3)
                {
                    SpawnBomb(mCountInLine + mAddCountInLineLv3);
                }

            }
            else
            {
                SpawnBomb(1);
            }
        }
        mLifeTime += Time.deltaTime;
    }

    public void resetTimer()
    {
        if (mCurrentLv > 1)
        {
            if (mCurrentLv == 2)
            {
                mCurTimeBetweenBombAppear = mTimeBetweenBombAppearInLine + Random.Range(mRandomDelayBetweenSpawn.x, mRandomDelayBetweenSpawn.y);
            }
            else
            {
                // By default this gives 20 + (-2..2) - 5, so 13 to 17 seconds.
                mCurTimeBetweenBombAppear = mTimeBetweenBombAppearInLine + Random.Range(mRandomDelayBetweenSpawn.x, mRandomDelayBetweenSpawn.y) + mAddDelayAppearLv3;
            }

        }
        else
        {
            mCurTimeBetweenBombAppear = mTimeBetweenBombAppear + Random.Range(mRandomDelayBetweenSpawn.x, mRandomDelayBetweenSpawn.y);
        }
    }

    public void SpawnBomb(int count)
    {
        // Integer Random.Range excludes its upper bound, so the index stays inside the array.
        Transform selectedSpawn = mSpawnPoint[Random.Range(0, mSpawnPoint.Length)];

        Vector2 dir;
        // Spawn points right of x 0 send droppers left and the others send them right.
        if (selectedSpawn.transform.position.x > 0)
        {
            dir = new Vector2(-1, 0);
        }
        else
        {
            dir = new Vector2(1, 0);
        }

        float lineDelayAdded = mLineDelay;
        if(mCurrentLv == 3)
        {
            // Adding the negative default shortens the spacing, e.g. 0.2 plus -0.1 gives
            // 0.1 seconds.
            lineDelayAdded = mLineDelay + mAddLineDelayLv3;
        }
        for (int i = 0; i < count; ++i)
        {
            Transform balon = GameObject.Instantiate(mBaloonStuff);
            GameObject newDropper = GameObject.Instantiate(mBombDropperPrefab, selectedSpawn.transform.position, Quaternion.identity);

            // Each dropper in a line starts i spacings later; e.g. 4 droppers at 0.2 s wait 0,
            // 0.2, 0.4 and 0.6 s. Each gets its own mBaloonStuff instance as parent.
            newDropper.GetComponent<BombDropper>().Spawn(selectedSpawn.transform.position, dir, i * lineDelayAdded);
            newDropper.transform.SetParent(balon);
        }
        // The timer is reset after spawning so its length follows the level chosen this round.
        resetTimer();
    }
}
