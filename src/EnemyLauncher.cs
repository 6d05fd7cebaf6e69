/*
 * Keeps up to mMaxEnemies enemies alive. Each one gets a random waypoint from a pool of unused
 * ones, so no two live enemies share a waypoint. When an enemy is reported through
 * removeEnemiesFromList, its waypoint returns to the pool and spawning resumes. Each new enemy's
 * fire rate is interpolated from how many enemies have been spawned so far.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyLauncher : MonoBehaviour {
	public GameObject mEnemyPrefab;
	public float mInitialSpawnDelay = 0;
	private float mDecreasedSpawnDelay = 0;
	public float mDelayLossePerSeconds = 0;
	public float mMinDelay = 0;
	private float mLastSpawnTime = 0;
	public float mCurrentSpawnDelay;
	private float mLastDelayDecreaseTime = 0;
	public Transform[] mWayPoints = null;
	public List<Transform> mfreeWaypoints=null;
	private List<GameObject> mSpawnedEnemies = null;
	public int mMaxEnemies = 0;
	private static EnemyLauncher sInstance = null;
	private bool mNeedSpawn = false;
	public int mMaxFireRateAtSpawnCount = 0;
	private int mCurrentSpawnCount = 0;
	public float mMaxFireRateAtStart = 0;
	public float mMaxFireRateAtEnd = 0;
	public int mMinDelayToReachMAxFireRate=2;
	public int mMaxDelayToReachMAxFireRate=10;
	public static EnemyLauncher getInstance(){
		return sInstance;	
	}


	void Awake(){
		mNeedSpawn = true;
		sInstance = this;
	}
	// Use this for initialization
	void Start () {
		mDecreasedSpawnDelay = mInitialSpawnDelay;
		mCurrentSpawnDelay =1.0f;
		mLastSpawnTime = Time.time;
		mSpawnedEnemies = new List<GameObject> ();
		mfreeWaypoints = new List<Transform> ();
		for (int i = 0; i < mWayPoints.Length; ++i) {
			mfreeWaypoints.Add (mWayPoints [i]);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// spawnEnemy stores a future time in mLastSpawnTime, so with a 1 s delay a spawn at t=5
		// sets it to 6, and the next spawn waits until t≥7.
		if (mNeedSpawn && mLastSpawnTime + mCurrentSpawnDelay <= Time.time) {
			spawnEnemy ();
		}
	}

	void spawnEnemy(){
		// These early returns leave the timer unchanged, so the spawn is retried every frame until
		// a slot or waypoint frees up.
		if (mMaxEnemies == mSpawnedEnemies.Count || mfreeWaypoints.Count == 0) {
			return;
		}
		GameObject go = Instantiate (mEnemyPrefab, transform.position, Quaternion.identity);
		PatrolBetweenTwoPoints patrol = go.GetComponent<PatrolBetweenTwoPoints> ();
		int ranWP=Random.Range (0, mfreeWaypoints.Count);
		patrol.m_Waypoints= new Transform[1];
		patrol.m_Waypoints[0]=mfreeWaypoints[ranWP];
		mfreeWaypoints.RemoveAt (ranWP);
		Vector3 pos = go.transform.position;
		Vector3 wpPos = patrol.m_Waypoints [0].position;
		// The enemy takes the waypoint's x but keeps the launcher's y and z.
		go.transform.position = new Vector3 (wpPos.x, pos.y, pos.z);
		mSpawnedEnemies.Add (go);
		patrol.Init (true);

		ArrowLauncher arrowLauncher = go.GetComponentInChildren<ArrowLauncher> ();
		if (arrowLauncher != null) {
			// At spawn 5 of 10 the ratio is 0.5, giving the midpoint rate. Mathf.Lerp clamps
			// ratios above 1, so later spawns use mMaxFireRateAtEnd. A rate of 2 gives 0.5 s
			// between shots.
			float ratio = mCurrentSpawnCount / (float)mMaxFireRateAtSpawnCount;
			float currentFireRate = Mathf.Lerp (mMaxFireRateAtStart, mMaxFireRateAtEnd, ratio);
			arrowLauncher.mMinDelayBetweenFire = 1.0f / currentFireRate;
		
		}
	
		mLastSpawnTime = Time.time + mCurrentSpawnDelay;

		if (mMaxEnemies == mSpawnedEnemies.Count) {
			// Once full, Update stops trying to spawn until an enemy is removed.
			mNeedSpawn = false;
		}
		mCurrentSpawnCount++;
	}

	/// <summary>
	/// Expects the object that spawnEnemy created; its first waypoint is returned to the pool, and
	/// the next spawn is pushed one delay into the future.
	/// </summary>
	public void removeEnemiesFromList(GameObject obj){
		mSpawnedEnemies.Remove (obj);
		PatrolBetweenTwoPoints patrol = obj.GetComponent<PatrolBetweenTwoPoints> ();
		if (patrol != null) {
			mfreeWaypoints.Add (patrol.m_Waypoints [0]);
		}
		mNeedSpawn = true;
		mLastSpawnTime = Time.time + mCurrentSpawnDelay;
	}
}
