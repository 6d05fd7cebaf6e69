/*
 * Tests for a full round: the state moving from not started to running, paused, game over and
 * back. They cover the title, score and time texts, and the single web request that game over
 * sends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    /// <summary>
    /// Finds the named UI object and returns its Text.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    [Fact]
    public void JoinPauseResumeGameOverAndRestart()
    {
        Run(10);
        Assert.Equal(MojoGameManager.EGameState.eGameNotStarted, State);
        Assert.Equal(0, Time.timeScale);
        Text pressStart = GameObject.Find("PressStart").GetComponent<Text>();
        Assert.True(pressStart.enabled);
        Run(20);
        // The PressStart text blinks before anyone joins while timeScale is 0.
        Assert.False(pressStart.enabled);

        Run(1, "p1START");
        Player blue = PlayerManager.PLAYER_LIST.Single();
        Assert.Equal(MojoGameManager.EGameState.eGameRunning, State);
        Text score = blue.mLifeControler.mHealthBar.mTextScore;
        // After joining it fades and is gone within 30 frames.
        Assert.InRange(pressStart.color.a, 0.01f, 0.99f);
        Run(30);
        Assert.False(GameObject.Find("Canvas").transform.GetComponentsInChildren<Blinker>().Any());
        Assert.Equal(1, score.color.a);
        Assert.Equal("Score: 0", score.text);
        Join(2);
        Assert.Equal(2, PlayerManager.PLAYER_LIST.Count);
        Assert.True(Scene.sTimeBar.size < 1);

        Run(1, "p1START");
        Assert.Equal(MojoGameManager.EGameState.eGamePaused, State);
        float frozen = Time.time;
        Run(30);
        Assert.Equal(frozen, Time.time);
        // Any player's START resumes the game, not only the player who paused it.
        Run(1, "p2START");
        Assert.Equal(MojoGameManager.EGameState.eGameRunning, State);

        blue.mLifeControler.AddPoint(3);
        // Loops for at most 5000 frames until the state leaves eGameRunning.
        for (int i = 0; i < 5000 && State == MojoGameManager.EGameState.eGameRunning; i++) Run(1);
        Assert.Equal(MojoGameManager.EGameState.eGameOver, State);
        Run(30);
        Assert.Equal("Best Score : 3", Text("winner_front"));
        Assert.Equal("BLUE Player WON! ", Text("gameover_playerWon_front"));

        // START on a pad that never joined resets the round and removes every player.
        Run(1, "p3START");
        Run(1);
        Assert.Equal(MojoGameManager.EGameState.eGameNotStarted, State);
        Assert.Empty(PlayerManager.PLAYER_LIST);
        Assert.Empty(Host.All<Player>());
    }

    [Fact]
    public void GameOverSendsBestScoreAndMostPlayers()
    {
        Player blue = Join(1);
        Join(2);
        blue.mLifeControler.AddPoint(4);
        for (int i = 0; i < 5000 && State == MojoGameManager.EGameState.eGameRunning; i++) Run(1);

        UnityWebRequest sent = Assert.Single(UnityWebRequest.sSent);
        // The form holds exactly the best score and the player count, in that order.
        Assert.Equal(new[] { "score=4", "nbp=2" }, sent.form.fields.Select(f => f.Key + "=" + f.Value));
    }
}
