using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the scene, reads the pad input script from standard input, runs the
/// frames and prints one line of what the screen shows after each input line.
/// Input line: "frames [name[=value] ...]"; named buttons and keys are held (1 when no value is
/// given) and axes set for that many frames, anything not named is released. '#' starts a comment.
/// </summary>
public static class Program
{
    public static int Main() => Run(Console.In, Console.Out, 1);

    public static int Run(TextReader input, TextWriter output, int seed)
    {
        Scene.Load(seed);
        var seen = new State(output);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var held = new Dictionary<string, float>();
            foreach (string word in words.Skip(1))
            {
                string[] pair = word.Split('=');
                held[pair[0]] = pair.Length > 1 ? float.Parse(pair[1], CultureInfo.InvariantCulture) : 1;
            }
            for (int i = int.Parse(words[0]); i > 0; i--)
            {
                Input.SetState(held);
                Host.Frame();
                seen.Check();
                if (Application.sQuitRequested)
                {
                    output.WriteLine("quit");
                    return 0;
                }
            }
            output.WriteLine(Screen());
        }
        return 0;
    }

    /// <summary>Prints what changes between frames: the game state, players joining, the game over texts, score requests.</summary>
    class State
    {
        readonly TextWriter mOut;
        MojoGameManager.EGameState mState;
        int mPlayers, mRequests;
        public State(TextWriter output) { mOut = output; }

        public void Check()
        {
            if (MojoGameManager.sGameManager != null && MojoGameManager.sGameManager.mGameState != mState)
            {
                mState = MojoGameManager.sGameManager.mGameState;
                mOut.WriteLine($"state {mState}");
                if (mState == MojoGameManager.EGameState.eGameOver)
                    foreach (Text t in Scene.sGameOverPanel.GetComponentsInChildren<Text>()) mOut.WriteLine($"  {t.name}: \"{t.text}\"");
            }
            for (; mPlayers < PlayerManager.PLAYER_LIST.Count; mPlayers++)
                mOut.WriteLine($"{PlayerManager.PLAYER_LIST[mPlayers].name} joined as {PlayerManager.PLAYER_LIST[mPlayers].mColorName}");
            if (PlayerManager.PLAYER_LIST.Count < mPlayers) mPlayers = PlayerManager.PLAYER_LIST.Count;
            for (; mRequests < UnityWebRequest.sSent.Count; mRequests++)
                mOut.WriteLine($"score request {UnityWebRequest.sSent[mRequests].url} " + string.Join(" ", UnityWebRequest.sSent[mRequests].form.fields.Select(f => f.Key + "=" + f.Value)));
        }
    }

    public static string Screen()
    {
        var game = MojoGameManager.sGameManager;
        var parts = new List<string> { $"t={Time.time:0.00} {game.mGameState} bar={Scene.sTimeBar.size:0.00}" };
        foreach (Player p in PlayerManager.PLAYER_LIST)
        {
            Vector3 pos = p.isPlayerDead() ? p.mDeadSprite.transform.position : p.transform.position;
            int held = Projectile.PROJECTILE_POOL.Count(a => a.mTrans.parent == p.mShieldControler.mProjectileContainer);
            parts.Add($"P{p.mControlerId} {pos} hp={p.mLifeControler.mHPCur} score={p.mLifeControler.mNbPoints} {(p.isPlayerDead() ? $"dead ({p.mLifeControler.mHealthBar.mTimeBeforeRez.text})" : "alive")}"
                + (p.mTimeRemainingBeingStunned > 0 ? " stunned" : "") + (p.mShieldControler.mIsOut ? " shield" : "") + $" arrows={held}");
        }
        parts.Add($"enemies={EnemyLifeController.LIST.Count(e => !e.mIsDestroyed)} flying={Projectile.PROJECTILE_ACTIVE_POOL.Count} bombs={Host.All<Bomb>().Count} bonuses={Host.All<BonusLifeManager>().Count} cam={Scene.sCamera.orthographicSize:0.00} ts={Time.timeScale:0.00}");
        return string.Join(" | ", parts);
    }
}
