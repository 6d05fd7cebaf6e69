/*
 * Tests for the enemies that EnemyLauncher spawns. They cover how enemies reach their waypoints,
 * aim and fire, the spawn cap, arrow spread, the archer's SpeedUp, and what happens when player
 * arrows kill an enemy or a reflected arrow hits one. Each test drives frames through the GameTest
 * helpers. The tests read shared static lists: EnemyLifeController.LIST and the Projectile pools.
 * BombDropperManager is switched off first so that bomb balloons never add to those counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Looked up again on each use, so it always reads the launcher on the current scene's MAIN
    /// object.
    /// </summary>
    EnemyLauncher Launcher => Main.GetComponent<EnemyLauncher>();
    /// <summary>
    /// Copied to an array so that indexing stays stable while later frames add to or remove from
    /// LIST.
    /// </summary>
    static EnemyLifeController[] Enemies => EnemyLifeController.LIST.ToArray();

    [Fact]
    public void ArchersComeToTheirWaypointsAimAtThePlayerAndFire()
    {
        Main.GetComponent<BombDropperManager>().enabled = false;
        // The balloon last among its siblings: the launcher starts before it.
        Transform ballon = Launcher.mEnemyPrefab.GetComponentInChildren<Ballon>().transform;
        ballon.SetParent(ballon.parent);
        Player p = Join(1);
        // If no enemy spawns within RunUntil's 3000 frames, Enemies[0] on the next line throws.
        RunUntil(() => Enemies.Length == 1);
        EnemyLifeController enemy = Enemies[0];
        ArrowLauncher archer = enemy.GetComponentInChildren<ArrowLauncher>();
        // One frame lets the balloon settle before its colour is taken as the calm baseline for
        // the check on the green channel further down.
        Run(1);
        Color calm = enemy.GetComponentInChildren<Ballon>().GetColor();
        Run(100);
        // The enemy hangs under a patrol root, and that root is what moves to the waypoint.
        Transform root = enemy.transform.parent;
        Transform waypoint = root.GetComponent<PatrolBetweenTwoPoints>().m_Waypoints[0];
        Assert.Equal(waypoint.position, root.position);
        Assert.InRange(enemy.transform.position.y, 2.2f, 2.8f);
        Vector3 toPlayer = (p.transform.position - archer.transform.position).normalized;
        // The archer's right axis is its aim. A dot product above 0.95 keeps the aim within about
        // 18 degrees of the player.
        Assert.True(Vector3.Dot(archer.transform.right, toPlayer) > 0.95f);
        RunUntil(() => Projectile.PROJECTILE_POOL.Count > 0, 100);
        // Arrows fired by enemies carry no owner, unlike arrows fired by players.
        Assert.Contains(Projectile.PROJECTILE_POOL, a => a.mOwner == null);
        Assert.True(enemy.GetComponentInChildren<Ballon>().GetColor().g < calm.g);
        Assert.Equal(1 / 0.25f, archer.mMinDelayBetweenFire, 3);
        // The enemy holds one of the launcher's waypoints, so fewer than 4 are left free.
        Assert.True(Launcher.GetComponent<EnemyLauncher>().mfreeWaypoints.Count < 4);
    }

    [Fact]
    public void SpawnsUpToTheCapAndAKillFreesItsWaypoint()
    {
        Main.GetComponent<BombDropperManager>().enabled = false;
        Join(1);
        Run(500);
        // After 500 frames the count is 2 enemies with 2 free waypoints, which together account
        // for 4 waypoints.
        Assert.Equal(2, Enemies.Length);
        Assert.Equal(2, Launcher.mfreeWaypoints.Count);

        // A kill with a null killer: the enemy is gone after one frame, its waypoint goes back (2
        // becomes 3) and nobody scores.
        Enemies[0].loseLife(2, null);
        Run(1);
        Assert.Single(Enemies);
        Assert.Equal(3, Launcher.mfreeWaypoints.Count);
        Assert.Equal(0, PlayerManager.PLAYER_LIST[0].mLifeControler.mNbPoints);
        // Within 150 frames the launcher refills up to the cap of 2.
        Run(150);
        Assert.Equal(2, Enemies.Length);
    }

    [Fact]
    public void ANearPlayerIsAimedAtWithNoSpread()
    {
        Quiet();
        Player p = Join(1);
        GameObject enemy = Object.Instantiate(Launcher.mEnemyPrefab, p.transform.position + new Vector3(0, 2.5f, 0), Quaternion.identity);
        ArrowLauncher archer = enemy.GetComponentInChildren<ArrowLauncher>();
        // A short minimum delay and a wide range make the first shot come soon.
        archer.mMinDelayBetweenFire = 0.1f;
        archer.mMaxDelayBetweenFire = 100;
        Run(1);
        RunUntil(() => Projectile.PROJECTILE_ACTIVE_POOL.Count > 0);
        // The rigidbody's Vector2 velocity is widened to a Vector3. A dot above 0.99999 means the
        // shot follows the aim axis with no measurable spread.
        Vector3 shot = ((Vector3)Projectile.PROJECTILE_ACTIVE_POOL[0].mRB.velocity).normalized;
        Assert.True(Vector3.Dot(shot, archer.transform.right) > 0.99999f);
    }

    [Fact]
    public void SpeedUpDrainsTheCooldownFasterForAWhile()
    {
        Quiet();
        Player p = Join(1);
        ArrowLauncher archer = Object.Instantiate(Launcher.mEnemyPrefab, p.transform.position + new Vector3(0, 2.5f, 0), Quaternion.identity).GetComponentInChildren<ArrowLauncher>();
        // Setting both bounds to 1 fixes the cooldown, so the number of shots depends only on how
        // fast it drains.
        archer.mMinDelayBetweenFire = archer.mMaxDelayBetweenFire = 1;
        var shots = new System.Collections.Generic.HashSet<Projectile>();
        int Shots(int frames)
        {
            shots.Clear();
            // The HashSet counts each arrow once, even though an arrow stays in the pool for many
            // frames.
            for (int i = 0; i < frames; i++) { Run(1); shots.UnionWith(Projectile.PROJECTILE_POOL); }
            return shots.Count;
        }
        Assert.InRange(Shots(100), 1, 3);
        archer.SpeedUp(2);
        // After SpeedUp(2) the same 100 frames give 8 to 11 shots. In the next 100 frames the
        // count drops back to 1 to 3, so the boost runs out.
        Assert.InRange(Shots(100), 8, 11);
        Assert.InRange(Shots(100), 1, 3);
    }

    [Fact]
    public void PlayerArrowsKillAnEnemyForAPointAndItFallsApart()
    {
        Player p = Join(1);
        EnemyLifeController enemy = FirstEnemy();
        Run(60);
        Transform balloon = enemy.GetComponentInChildren<Ballon>().transform;
        Transform ballista = enemy.GetComponentInChildren<Baliste>().transform;
        Transform waypoint = enemy.transform.parent.GetComponent<PatrolBetweenTwoPoints>().m_Waypoints[0];

        // Fired straight up from 2 below the enemy and owned by p, so the hit scores for p.
        Projectile first = Shoot(enemy.transform.position - new Vector3(0, 2, 0), new Vector2(0, 1), p);
        Run(15);
        Assert.Equal(1, enemy.mHPCur);
        Assert.True(first.mIsDestroyed);
        Shoot(enemy.transform.position - new Vector3(0, 2, 0), new Vector2(0, 1), p);
        Run(15);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(enemy == null);
        Assert.Equal(1, p.mLifeControler.mNbPoints);
        PointEffect popup = Host.All<PointEffect>().Single();
        Assert.Equal(p.getColor().b, popup.RendererFOrColor.color.b);
        float popupY = popup.transform.position.y;
        Run(10);
        Assert.True(popup.transform.position.y > popupY);
        // The kill drops exactly one bonus life.
        Assert.Single(Host.All<BonusLifeManager>());
        Assert.Contains(waypoint, Launcher.mfreeWaypoints);
        // The balloon and ballista are detached from the enemy: the balloon shrinks and the
        // ballista gets physics. Both are destroyed within a further 150 frames.
        Assert.Null(balloon.parent);
        Assert.True(balloon.localScale.x < 1);
        Assert.Null(ballista.parent);
        Assert.True(ballista.GetComponent<Rigidbody2D>().simulated);
        Run(50);
        Assert.True(popup == null);
        Run(100);
        Assert.True(balloon == null);
        Assert.True(ballista == null);
    }

    [Fact]
    public void AReflectedArrowDealsDoubleAndFliesOn()
    {
        Player p = Join(1);
        EnemyLifeController enemy = FirstEnemy();
        Run(60);
        enemy.mHPCur = 3;
        // An arrow with force 20 that is flagged as reflected. It takes the enemy from 3 HP to 1,
        // which is double damage, and keeps flying past it.
        Projectile arrow = Shoot(enemy.transform.position - new Vector3(0, 2, 0), new Vector2(0, 1), p, 20, true);
        Run(10);
        Assert.Equal(1, enemy.mHPCur);
        Assert.False(arrow.mIsDestroyed);
        Assert.True(arrow.transform.position.y > enemy.transform.position.y + 0.5f);
    }
}
