using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    [Fact]
    public void JoinPauseResumeGameOverAndRestart()
    {
        Run(10);
        Assert.Equal(MojoGameManager.EGameState.eGameNotStarted, State);
        Assert.Equal(0, Time.timeScale);

        Player blue = Join(1);
        Assert.Equal(MojoGameManager.EGameState.eGameRunning, State);
        Assert.True(GameObject.Find("PanelInGame").activeSelf);
        Join(2);
        Assert.Equal(2, PlayerManager.PLAYER_LIST.Count);
        Assert.True(Scene.sTimeBar.size < 1);

        Run(1, "p1START");
        Assert.Equal(MojoGameManager.EGameState.eGamePaused, State);
        float frozen = Time.time;
        Run(30);
        Assert.Equal(frozen, Time.time);
        Run(1, "p2START");
        Assert.Equal(MojoGameManager.EGameState.eGameRunning, State);

        blue.mLifeControler.AddPoint(3);
        for (int i = 0; i < 5000 && State == MojoGameManager.EGameState.eGameRunning; i++) Run(1);
        Assert.Equal(MojoGameManager.EGameState.eGameOver, State);
        Run(30);
        Assert.Equal("Best Score : 3", Text("winner_front"));
        Assert.Equal("BLUE Player WON! ", Text("gameover_playerWon_front"));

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
        Assert.Equal(new[] { "score=4", "nbp=2" }, sent.form.fields.Select(f => f.Key + "=" + f.Value));
    }
}
