/*
 * Tests for single hooks that other code calls. They cover the shield's launchOneProjectiles and
 * BreakShield, CameraShake's Shake and BigShake, PatrolBetweenTwoPoints' TrueInit, pause and speed
 * setters, BombDropper.DropBomb, and Projectile's Hit and Fire. Hit and Fire move an arrow between
 * the active pool and the hit pool.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HookTests : GameTest
{
    [Fact]
    public void ShieldHooksFireOneHeldArrowAndBreakTheShieldForAWhile()
    {
        Quiet();
        Player p = Join(1);
        // Three caught arrows are held, so none of them is active.
        ShootAtShield(p, 3);
        Assert.Empty(Projectile.PROJECTILE_ACTIVE_POOL);
        p.mShieldControler.launchOneProjectiles();
        Assert.Single(Projectile.PROJECTILE_ACTIVE_POOL);

        p.mShieldControler.BreakShield();
        // After the break, only the fired arrow is left in the pool. The shield stays down even
        // though the stick is held.
        Run(1, "p1HR=1");
        Assert.Single(Projectile.PROJECTILE_POOL);
        Assert.False(p.mShieldControler.mIsOut);
        Shoot(p.transform.position + new Vector3(2, 0, 0), new Vector2(-1, 0));
        // With the shield broken, the arrow lands and takes p from 5 HP to 4.
        Run(40, "p1HR=1");
        Assert.False(p.mShieldControler.mIsOut);
        Assert.Equal(4, p.mLifeControler.mHPCur);
        // The shield comes back between 41 and 60 frames after the break.
        Run(20, "p1HR=1");
        Assert.True(p.mShieldControler.mIsOut);
    }

    [Fact]
    public void CameraShakesForItsDurationWithTheBigAmount()
    {
        Quiet();
        Join(1);
        CameraShake shake = Scene.sCamera.GetComponent<CameraShake>();
        Vector3 rest = shake.transform.position;
        shake.Shake();
        Run(1);
        Assert.NotEqual(rest, shake.transform.position);
        // An ordinary shake is over within 18 frames.
        Run(17);
        Assert.Equal(rest, shake.transform.position);
        shake.BigShakeAmount = 3;
        shake.BigShake();
        // BigShake copies BigShakeAmount into shakeAmount. It is still shaking after 25 frames and
        // at rest by 35, so it lasts longer than Shake.
        Assert.Equal(3, shake.shakeAmount);
        Run(25);
        Assert.NotEqual(rest, shake.transform.position);
        Run(10);
        Assert.Equal(rest, shake.transform.position);
    }

    [Fact]
    public void PatrolTakesAnotherRouteFromItsEnterPointPausesAndChangesSpeed()
    {
        Main.GetComponent<BombDropperManager>().enabled = false;
        Join(1);
        RunUntil(() => EnemyLifeController.LIST.Count == 2);
        Main.GetComponent<EnemyLauncher>().enabled = false;
        PatrolBetweenTwoPoints[] patrols = EnemyLifeController.LIST.Select(e => e.GetComponentInParent<PatrolBetweenTwoPoints>()).ToArray();
        Transform[] points = Main.GetComponent<EnemyLauncher>().mWayPoints;
        // Patrol 0 gets a known route: waypoints 0 and 3, entered at point 1, on its first target
        // and first pass.
        patrols[0].m_Waypoints = new[] { points[0], points[3] };
        patrols[0].m_EnterPoint = points[1];
        patrols[0].m_CurrentTargetIndex = 0;
        patrols[0].m_WayCount = 0;

        PatrolBetweenTwoPoints patrol = patrols[1];
        // TrueInit copies that route. The patrol jumps to the enter point, heads for points[0],
        // and within 25 frames turns to points[3].
        patrol.TrueInit(patrols[0]);
        Assert.Equal(points[1].position, patrol.transform.position);
        Assert.Equal(points[0], patrol.m_CurrentTarget);
        Run(25);
        Assert.Equal(points[3], patrol.m_CurrentTarget);

        float Moved(int frames)
        {
            float x = patrol.transform.position.x;
            Run(frames);
            return patrol.transform.position.x - x;
        }
        // Distance scales with speed: speed 5 gives 1 unit in 10 frames and speed 10 gives 2, so
        // the starting 0.4 matches a speed of 2.
        Assert.Equal(0.4f, Moved(10), 3);
        patrol.SetPaused(true);
        Assert.Equal(0, Moved(10));
        patrol.SetPaused(false);
        patrol.SetSpeed(5);
        Assert.Equal(1, Moved(10), 3);
        // AddSpeed adds to the current speed, taking 5 to 10.
        patrol.AddSpeed(5);
        Assert.Equal(2, Moved(10), 3);
    }

    [Fact]
    public void DropBombLetsItFallAndHitHidesAnArrowUntilFiredAgain()
    {
        Quiet();
        Player p = Join(1);
        Main.GetComponent<BombDropperManager>().SpawnBomb(1);
        // One frame lets the spawned dropper and its bomb appear.
        Run(1);
        BombDropper dropper = Host.All<BombDropper>()[0];
        Bomb bomb = dropper.mBomb;
        dropper.DropBomb();
        Assert.Null(bomb.transform.parent);
        Run(10);
        Assert.True(bomb.transform.position.y < dropper.transform.position.y - 1);

        Projectile arrow = Shoot(new Vector2(0, 3), new Vector2(1, 0));
        // Hit deactivates the arrow and moves it from the active pool to the hit pool. It is not
        // destroyed even after 300 frames.
        arrow.Hit(p);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.Empty(Projectile.PROJECTILE_ACTIVE_POOL);
        Assert.Contains(arrow, Projectile.PROJECTILE_HIT_POOL);
        Run(300);
        Assert.False(arrow.mIsDestroyed);
        // Firing the arrow again brings it back from the hit pool into the active pool.
        arrow.Fire(new Vector2(0, 3), new Vector2(1, 0), 10);
        Assert.True(arrow.gameObject.activeSelf);
        Assert.Empty(Projectile.PROJECTILE_HIT_POOL);
        Assert.Single(Projectile.PROJECTILE_ACTIVE_POOL);
    }
}
