/*
 * Handles joining, pausing, reviving and restarting from the START button of pads 1 to 4, keeping
 * joined players in a static list. Each frame it finds the player owning each pad and reacts to
 * that pad's START press according to MojoGameManager's current state. It then counts the living
 * players and ends a running game when none is left.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class PlayerManager : MonoBehaviour {

    public GameObject mPlayerPrefab;
    public Transform[] mSpawnPoints;
    public Material[] mMat;

    /// <summary>
    /// Static, so it outlives scene reloads; Awake empties it, and the game-over restart clears it
    /// before reloading.
    /// </summary>
    public static System.Collections.Generic.List<Player> PLAYER_LIST = new System.Collections.Generic.List<Player>();

	/// <summary>
	/// Indexed by pad number 1 to 4, like mMat, so these arrays need at least five entries.
	/// </summary>
	public Color[] PLAYERS_COLORS;
	public string[] PLAYERS_COLORS_NAME;

	public Material getMaterialForPlayer(Player p)
	{
		// Indexed by pad number, as spawning picks the material.
		return mMat[p.mControlerId];
	}

	void Awake() {
		PLAYER_LIST.Clear ();
		// Materials are shared assets, so colours tinted during a previous game are reset to white
		// at scene start.
		for (int i = 0; i < mMat.Length; i++) {
			mMat[i].SetColor("_shirt",Color.white);
			mMat[i].SetColor("_shield",Color.white);
			mMat[i].SetColor("_Color",Color.white);
		}
	}

	// Update is called once per frame
	void Update () {

        int alivePlayerCount = 0;
        // Pads are numbered 1 to 4; index 0 is never used.
        for (int i=1;i<5;i++) {

            Player playerOwned = null;
            bool playerPadOwned =false;
            foreach (Player p in PLAYER_LIST)
            {
                if (p.mControlerId == i)
                {
                    playerPadOwned = true;
                    playerOwned = p;
                    break;
                }
            }


            if(MojoGameManager.sGameManager.mGameState == MojoGameManager.EGameState.eGameOver)
            {
               // START on any pad after game over restarts by reloading the active scene.
               if (Input.GetButtonDown(InputHelper.GetButtonName(i, PadButton.START)))
                {
                    MojoGameManager.sGameManager.mGameState = MojoGameManager.EGameState.eGameNotStarted;
                    playerPadOwned = false;
                    PLAYER_LIST.Clear();
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                }
            } else if (Input.GetButtonDown(InputHelper.GetButtonName(i,PadButton.START)))
            {
            	if (MojoGameManager.sGameManager.mGameState == MojoGameManager.EGameState.eGamePaused)
            	{
                	MojoGameManager.sGameManager.mGameState = MojoGameManager.EGameState.eGameRunning;
            	}
            	else if (!playerPadOwned) 
            	{
                //Enable new player
                MojoGameManager.sGameManager.StartGame();
                    
                    // The spawn point is chosen by join order, so mSpawnPoints needs one entry per
                    // possible player. The material is set before Init because PlayerDisplay.Init
                    // colours it.
                    GameObject newPlayer = Instantiate(mPlayerPrefab);
                    newPlayer.transform.position = mSpawnPoints[PLAYER_LIST.Count].position;
                    newPlayer.gameObject.name = "PLAYER_padId_" + i;
                    newPlayer.GetComponent<Player>().setMaterial(mMat[i]);
                    newPlayer.GetComponent<Player>().Init(i, PLAYER_LIST.Count,PLAYERS_COLORS[i], PLAYERS_COLORS_NAME[i]);
                    playerOwned = newPlayer.GetComponent<Player>();
                    PLAYER_LIST.Add(playerOwned);

                    // Set after StartGame, which zeroes it on the first join; e.g. the second
                    // player to join makes it 2.
                    HealthBar.sMaxNbPlayers = PLAYER_LIST.Count;

            	} else if (playerOwned!= null)
            	{
                // START from a dead player revives them once the delay has passed; START from a
                // living one pauses the game.
                if (playerOwned.isPlayerDead())
                {
                    if (playerOwned.canBeRevived())
                    {
                        playerOwned.reviveIfIsDead();
                            if (MojoGameManager.sGameManager.mGameState == MojoGameManager.EGameState.eGameNotStarted)
                            {
                                MojoGameManager.sGameManager.StartGame();
                            }
                    }
                } else
                {
                    MojoGameManager.sGameManager.mGameState = MojoGameManager.EGameState.eGamePaused;
                }

            	}
				
            }

            if(playerOwned != null && playerOwned.isPlayerDead() == false)
            {
                alivePlayerCount++;
            }

        } // for each pad

        // With no living player while running, the game ends, e.g. when both joined players are
        // dead.
        if (MojoGameManager.sGameManager.mGameState == MojoGameManager.EGameState.eGameRunning && alivePlayerCount == 0)
        {
            MojoGameManager.sGameManager.mGameState = MojoGameManager.EGameState.eGameOver;
        }
	}
}
