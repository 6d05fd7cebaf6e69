/*
 * Drives the game's state machine (not started, running, paused, over) and shows one UI panel per
 * state. It cross-fades between panels and freezes gameplay through Time.timeScale whenever the
 * state is not running. Other scripts read and assign mGameState through the static sGameManager
 * set in Start, and the property setter does all the work of a transition. Update advances the
 * fade, which is timed with real time so it still runs while timeScale is 0, and also updates the
 * round timer bar. Entering game over fills the winner texts from HealthBar's static best-score
 * fields and posts the score and player count as a web form.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class MojoGameManager : MonoBehaviour {

    public enum EGameState
    {
        eNone,
        eGameNotStarted,
        eGameRunning,
        eGamePaused,
        eGameOver,
        eGameBestScores, 

    } 

    /// <summary>
    /// Assigned in Start, so other scripts must not read it before this component's Start has run.
    /// </summary>
    public static MojoGameManager sGameManager;     //the singleton instance

    /// <summary>
    /// Source panel of the fade in progress. It is eNone until the first transition, and
    /// getGameObjFromState maps eNone to null, which UpdateUI and applyAllAlphaInGameObj skip.
    /// </summary>
    private EGameState _mOldGameState;
    private EGameState _mGameState;
    public EGameState mGameState {
        get { 
            return _mGameState; 
        }
        set {
            // Re-assigning the current state does nothing, so no fade restarts and no score is
            // re-sent.
            if (_mGameState != value)
            {
                //hide old canvas
                if (_mTimeToFadeState > 0 && _mOldGameState != EGameState.eNone)
                {
                    // If a fade is still running, its source panel is hidden at once, so a new
                    // transition does not leave a third panel visible.
                    GameObject obj = getGameObjFromState(_mOldGameState);
                    obj.SetActive(false);
                }

                //set new state
                _mOldGameState = _mGameState;
                _mGameState = value;

                //pause game when required
                if (_mGameState == EGameState.eGameRunning)
                {
                    // Gameplay that scales with Time.deltaTime stops in every state except
                    // running, which is why the UI fade uses real time instead.
                    Time.timeScale = 1;
                }
                else
                {
                    Time.timeScale = 0f;
                }

                //fade in effect condition
                if (_mTimeToFadeState == 0)
                    _mTimeToFadeState = TIME_TO_FADE_UI;

                //fade in new game UI
                GameObject dstObj = getGameObjFromState(_mGameState);
                // The new panel starts fully transparent; UpdateUI then raises its alpha to 1 over
                // TIME_TO_FADE_UI seconds while lowering the old panel's alpha.
                dstObj.SetActive(true);
                applyAllAlphaInGameObj(dstObj, 0);

                if (_mGameState == EGameState.eGameOver)
                {
                    // GameObject.Find returns only active objects, so these texts must be visible
                    // once the game-over panel is active.
                    string scoreWinner = string.Format("Best Score : {0}", HealthBar.sMaxScore);
                    GameObject.Find("winner_front").GetComponent<Text>().text = scoreWinner;

                    scoreWinner = string.Format("{0} Player WON! ", HealthBar.sMaxScoreColorName);
                    GameObject.Find("gameover_playerWon_front").GetComponent<Text>().text = scoreWinner;

                    GameObject.Find("winner_front").GetComponent<Text>().color = HealthBar.sMaxScoreColor;
                    GameObject.Find("gameover_playerWon_front").GetComponent<Text>().color = HealthBar.sMaxScoreColor;

                    // Send score to server
                    WWWForm form = new WWWForm();
                    form.AddField("score", HealthBar.sMaxScore);
                    form.AddField("nbp", HealthBar.sMaxNbPlayers);
                    UnityWebRequest www = UnityWebRequest.Post("https://scores.example/shieldmasters.php",  form);
                    // The request is only started; its completion and response are not read here.
                    www.SendWebRequest();
                }
                // Runs one fade step at once. With _mRealDeltaTime still 0 (before the first
                // Update), the new panel stays at alpha 0.
                UpdateUI();
            }
        }
    }

    public float mNewGameDuration = 90; 

    public void StartGame()
    {
        // Only a not-started game can start, so players joining a running game do not reset the
        // timer or the best score.
        if (mGameState == EGameState.eGameNotStarted)
        {
            mGameTimeLeft = mNewGameDuration;
            mGameState = EGameState.eGameRunning;
            HealthBar.sMaxScore = 0;
            HealthBar.sMaxNbPlayers = 0;
        }
    }

    //const
    private const float TIME_TO_FADE_UI = 0.4f;
    /// <summary>
    /// Remaining fade seconds; greater than 0 while a cross-fade is in progress.
    /// </summary>
    private float _mTimeToFadeState = 0;
    /// <summary>
    /// Unscaled frame time measured in Update. It is used because Time.deltaTime is 0 while
    /// timeScale is 0.
    /// </summary>
    private float _mRealDeltaTime;
    private float _PreviousTimeSinceStartup;

    public float mGameTimeLeft = 0;
    // Use this for initialization
    void Start () {
        // Panels are found by name before they are hidden, because GameObject.Find cannot see
        // deactivated objects.
        mPanelInGame = GameObject.Find("PanelInGame");
        mPanelInPause = GameObject.Find("PanelInPause");
        mPanelNotInGame = GameObject.Find("PanelNotInGame");
        mPanelGameOver = GameObject.Find("PanelGameOver");

        mPanelInGame.SetActive(false);
        mPanelInPause.SetActive(false);
        mPanelNotInGame.SetActive(false);
        mPanelGameOver.SetActive(false);
        GameObject timebarObj = GameObject.Find("ScrollbarTimeInGame");
        if (timebarObj != null)
        {
            mScrollBarTimeRemainingInGame = timebarObj.GetComponent<Scrollbar>();
        }


        sGameManager = this;
        // The first transition comes last because the setter needs the panels found above.
        mGameState = EGameState.eGameNotStarted;
    }

    private GameObject mPanelInGame;
    private GameObject mPanelInPause;
    private GameObject mPanelNotInGame;
    private GameObject mPanelGameOver;
    private Scrollbar mScrollBarTimeRemainingInGame = null;

    /// <summary>
    /// Maps a state to its panel; eNone and eGameBestScores have no panel and give null.
    /// </summary>
    private GameObject getGameObjFromState(EGameState state)
    {
        if (state == EGameState.eGamePaused)
            return mPanelInPause;
        else if (state == EGameState.eGameNotStarted)
            return mPanelNotInGame;
        else if (state == EGameState.eGameRunning)
            return mPanelInGame;
        else if (state == EGameState.eGameOver)
            return mPanelGameOver;
        else 
            return null;
    }

    /// <summary>
    /// Sets alpha on every active Text and Image under root, root included, keeping their RGB.
    /// Images tagged NOTOUCHALPHA get half the alpha, e.g. 0.5 when fully faded in.
    /// </summary>
    private void applyAllAlphaInGameObj(GameObject root, float alpha)
    {
        if (root == null)
            return;

        {
            //Texts
            Text[] tabTexts = root.GetComponentsInChildren<Text>();
            foreach (Text txt in tabTexts)
            {
                Color col = txt.color;
                col.a = alpha;
                txt.color = col;
            }
        }

        {
            //Images
            Image[] tabImages = root.GetComponentsInChildren<Image>();
            foreach (Image img in tabImages)
            {
                Color col = img.color;
                if (img.gameObject.tag == "NOTOUCHALPHA")
                {
                    col.a = (0.5f * alpha);
                }
                else
                {
                    col.a = alpha;
                }
                img.color = col;
            }
        }
    }

    /// <summary>
    /// Advances the cross-fade by one real frame. Example: 0.4 s left and a 0.1 s frame leave 0.3 s
    /// and a blend of 0.75, so the old panel is at alpha 0.75 and the new one at 0.25. Once the
    /// time drops below zero, the old panel is deactivated and the new one made fully opaque.
    /// </summary>
    private void UpdateUI()
    {
        if (_mTimeToFadeState > 0)
        {
            GameObject srcObj = getGameObjFromState(_mOldGameState);
            GameObject dstObj = getGameObjFromState(_mGameState);

            _mTimeToFadeState -= _mRealDeltaTime;
            float blend = _mTimeToFadeState / TIME_TO_FADE_UI;
            if (_mTimeToFadeState < 0)
            {
                _mTimeToFadeState = 0f;
                //hide source UI
                if (srcObj != null)
                    srcObj.SetActive(false);
                applyAllAlphaInGameObj(dstObj, 1f);
            }
            else
            {                
                applyAllAlphaInGameObj(srcObj, blend);
                applyAllAlphaInGameObj(dstObj, 1 - blend);
            }
        }
    }

    private void Update()
    {
        float realtime = Time.realtimeSinceStartup;
        // On the first frame there is no previous time, so a delta of 1 s is used, which completes
        // the fade started in Start at once.
        if (_PreviousTimeSinceStartup > 0)
            _mRealDeltaTime = realtime - _PreviousTimeSinceStartup;
        else
            _mRealDeltaTime = 1f;
        _PreviousTimeSinceStartup = realtime;

        if (_mTimeToFadeState > 0)
        {
            UpdateUI();
        }

        switch(mGameState)
        {
            case EGameState.eGameOver:
            break;
            case EGameState.eGameRunning:
            {               
                // Time.deltaTime is scaled, so the countdown halts while paused.
                mGameTimeLeft -= Time.deltaTime;
                // Fraction of the round left. For example, 45 of 90 s gives 0.5: the bar is half
                // long and its colour halfway from red to green. Color.Lerp clamps, so the colour
                // stays red once time runs out.
                float gameTimePourcentLeft = mGameTimeLeft / mNewGameDuration;
                if (mScrollBarTimeRemainingInGame != null)
                {
                    ColorBlock  colors = mScrollBarTimeRemainingInGame.colors;
                    colors.disabledColor = Color.Lerp(Color.red, Color.green, gameTimePourcentLeft);
                    mScrollBarTimeRemainingInGame.colors = colors;
                    mScrollBarTimeRemainingInGame.size = gameTimePourcentLeft;
                }


                break;
            }
            default:
            break;
        }
    }


}
