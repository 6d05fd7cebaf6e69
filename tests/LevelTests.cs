/*
 * Tests for level features. They cover how bonus lives drop, heal, land and fade, the healing
 * target, the pressure plate volley, the timing of an auto-firing arrow wave, and Program.Run
 * ending on Escape. The bonus tests rely on the last drop time that GameTest resets.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// A bare GameObject that only marks a position, used as the place where a bonus drops.
    /// </summary>
    static GameObject Marker(Vector3 at) => new GameObject("Drop") { transform = { position = at } };

    [Fact]
    public void ABonusLifeFallsHealsAToucherAndFadesAway()
    {
        Quiet();
        Player p = Join(1);
        Player other = Join(2);
        Shoot(p.transform.position + new Vector3(2, 0, 0), new Vector2(-1, 0));
        Run(20);
        // p is hurt first so that the bonus has something to heal.
        Assert.Equal(4, p.mLifeControler.mHPCur);

        Assert.True(BonusLifeManager.TryDropBonus(Marker(p.transform.position + new Vector3(0, 3, 0))));
        BonusLifeManager bonus = Host.All<BonusLifeManager>()[0];
        Run(60);
        Assert.True(bonus == null);
        Assert.Equal(5, p.mLifeControler.mHPCur);

        // A bonus placed straight from the prefab at the origin. Nobody touches it, so it lands,
        // stays opaque for a while, fades and is destroyed.
        bonus = Object.Instantiate(Main.GetComponent<BonusManager>().mPrefabBonus, new Vector3(0, 0, 0), Quaternion.identity).GetComponent<BonusLifeManager>();
        Run(100);
        Assert.Equal(-3.75f, bonus.transform.position.y, 1);
        Assert.Equal(1, bonus.GetComponent<SpriteRenderer>().color.a);
        Run(180);
        Assert.InRange(bonus.GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);
        Run(30);
        Assert.True(bonus == null);
        // The other player stays at 5 HP throughout.
        Assert.Equal(5, other.mLifeControler.mHPCur);
    }

    [Fact]
    public void BonusDropsAfterTwentyFiveSecondsElseByChanceAndHealsNoHigherThanMax()
    {
        Quiet();
        Player p = Join(1);
        // This drop succeeds at once because GameTest sets the last drop time to -50.
        Assert.True(BonusLifeManager.TryDropBonus(p.gameObject));
        BonusLifeManager bonus = Host.All<BonusLifeManager>()[0];
        Run(5);
        // Picked up within 5 frames. p stays at 5, so healing stops at the maximum.
        Assert.True(bonus == null);
        Assert.Equal(5, p.mLifeControler.mHPCur);
        // In 200 immediate tries, 20 to 60 drops succeed, so a drop inside the wait is left to
        // chance.
        int drops = Enumerable.Range(0, 200).Count(i => BonusLifeManager.TryDropBonus(Marker(new Vector3(-3, 0, 0))));
        Assert.InRange(drops, 20, 60);
        Run(1300);
        // Spins with no frames run until a chance drop succeeds and restarts the wait.
        while (!BonusLifeManager.TryDropBonus(Marker(new Vector3(-3, 0, 0)))) { }
        // 1260 frames must cover the 25 seconds, so the next drop cannot fail.
        Run(1260);
        Assert.True(BonusLifeManager.TryDropBonus(Marker(new Vector3(-3, 0, 0))));
    }

    [Fact]
    public void ThePlayersArrowOnTheTargetHealsItsOwnerOnly()
    {
        Quiet();
        Player p = Join(1);
        p.mLifeControler.mHPCur = 3;
        // An arrow with no owner passes the target. It is not destroyed and heals nobody.
        Projectile stray = Shoot(new Vector2(0, 1), new Vector2(0, 1));
        Run(30);
        Assert.False(stray.mIsDestroyed);
        Assert.Equal(3, p.mLifeControler.mHPCur);
        Projectile mine = Shoot(new Vector2(0, 1), new Vector2(0, 1), p);
        Run(30);
        Assert.True(mine.mIsDestroyed);
        // The owned arrow is used up and heals p from 3 HP to 4.
        Assert.Equal(4, p.mLifeControler.mHPCur);
    }

    [Fact]
    public void StandingOnThePlateFiresOneVolley()
    {
        Quiet();
        Player p = Join(4);
        var fired = new System.Collections.Generic.HashSet<Projectile>();
        for (int i = 0; i < 80; i++)
        {
            Run(1, "p4H=1");
            fired.UnionWith(Projectile.PROJECTILE_POOL);
            // No arrow may appear while the player is still left of x = -1.2, before reaching the
            // plate.
            if (p.transform.position.x < -1.2f) Assert.Empty(fired);
        }
        Assert.True(p.transform.position.x > 2);
        // The whole walk fires one volley of 2 enemy arrows.
        Assert.Equal(2, fired.Count);
        Assert.True(fired.All(a => a.mOwner == null));
    }

    [Fact]
    public void AnAutoFiringWaveWaitsItsStartDelayThenFiresOnItsDelay()
    {
        Quiet();
        Scene.sArrowWave.mAutoFire = true;
        Scene.sArrowWave.mStartDelay = 1;
        Scene.sArrowWave.mFireDelay = 0.5f;
        // Joining takes 46 frames, which is still short of the one-second start delay.
        Join(1, 45);
        Assert.Empty(Projectile.PROJECTILE_POOL);
        Run(10);
        // Each volley adds 2 arrows. None come in the next 20 frames, and the next volley lands
        // within 10 more.
        Assert.Equal(2, Projectile.PROJECTILE_POOL.Count);
        Run(20);
        Assert.Equal(2, Projectile.PROJECTILE_POOL.Count);
        Run(10);
        Assert.Equal(4, Projectile.PROJECTILE_POOL.Count);
    }

    [Fact]
    public void EscapeEndsTheProgram()
    {
        var output = new StringWriter();
        // Each script line gives a frame count, optionally followed by a held key.
        Program.Run(new StringReader("1 p1START\n5\n1 Escape\n100\n"), output, 1);
        string[] lines = output.ToString().Trim().Split('\n');
        Assert.Equal("quit", lines.Last().Trim());
        Assert.Equal(2, lines.Count(l => l.StartsWith("t=")));
    }
}
