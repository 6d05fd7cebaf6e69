using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program afresh: the scene loaded, the statics that outlive it back to their first values.</summary>
public abstract class GameTest
{
    protected readonly GameObject Main;

    protected GameTest()
    {
        typeof(BonusLifeManager).GetField("_sLastTimeBonusWasDropped", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -50f);
        HealthBar.sMaxScoreColorName = "xxx";
        Scene.Load(1);
        Main = GameObject.Find("MAIN");
    }

    /// <summary>Runs frames with the named buttons held and axes set ("p1H=-1"); the rest released.</summary>
    protected static void Run(int frames, params string[] held)
    {
        var state = held.Select(h => h.Split('=')).ToDictionary(p => p[0], p => p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
        for (int i = 0; i < frames; i++)
        {
            Input.SetState(state);
            Host.Frame();
        }
    }

    protected static MojoGameManager.EGameState State => MojoGameManager.sGameManager.mGameState;

    /// <summary>START on the pad, then lets the player land on the floor.</summary>
    protected static Player Join(int pad, int settle = 30)
    {
        Run(1, $"p{pad}START");
        Player p = PlayerManager.PLAYER_LIST.Last();
        Run(settle);
        return p;
    }

    /// <summary>No enemies and no bomb balloons, for tests of one rule.</summary>
    protected void Quiet()
    {
        Main.GetComponent<EnemyLauncher>().enabled = false;
        Main.GetComponent<BombDropperManager>().enabled = false;
    }

    /// <summary>Runs frames until the condition holds, at most max.</summary>
    protected static void RunUntil(System.Func<bool> done, int max = 3000)
    {
        for (int i = 0; i < max && !done(); i++) Run(1);
    }

    /// <summary>The launcher's first enemy, with no more enemies or bomb balloons after it.</summary>
    protected EnemyLifeController FirstEnemy()
    {
        Main.GetComponent<BombDropperManager>().enabled = false;
        RunUntil(() => EnemyLifeController.LIST.Count == 1);
        Main.GetComponent<EnemyLauncher>().enabled = false;
        return EnemyLifeController.LIST[0];
    }

    /// <summary>The player raises the shield to the right, then count arrows come at it one by one.</summary>
    protected static void ShootAtShield(Player p, int count)
    {
        string stick = $"p{p.mControlerId}HR=1";
        Run(10, stick);
        for (int i = 0; i < count; i++)
        {
            Shoot(p.transform.position + new Vector3(3, 0, 0), new Vector2(-1, 0));
            Run(20, stick);
        }
    }

    /// <summary>An enemy's arrow: the arrow prefab fired the way ArrowLauncher fires it, without gravity.</summary>
    protected static Projectile Shoot(Vector2 from, Vector2 dir, Player owner = null, float force = 10, bool reflected = false)
    {
        Projectile p = Object.Instantiate(Scene.sArrowWave.mProjectilePrefab, from, Quaternion.identity).GetComponent<Projectile>();
        p.mOwner = owner;
        p.Fire(from, dir, force, reflected);
        p.mRB.gravityScale = 0;
        return p;
    }
}
