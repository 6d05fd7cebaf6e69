/*
 * Runs the balloon bomb droppers through the game loop in three cases: one dropper crosses, hits a
 * player and rises away; droppers spawn in growing groups; and a shot bomb sets off its neighbour.
 * Each test changes components on Main or on spawned objects, advances frames with Run and
 * RunUntil, then checks positions, HP, points and the BombDropperManager's list of bombs in the
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BombTests : GameTest
{
    BombDropperManager Manager => Main.GetComponent<BombDropperManager>();

    [Fact]
    public void ABalloonCrossesDropsItsBombOnAPlayerAndRisesAway()
    {
        Main.GetComponent<EnemyLauncher>().enabled = false;
        Player p = Join(1);
        RunUntil(() => Host.All<BombDropper>().Count > 0);
        BombDropper dropper = Host.All<BombDropper>()[0];
        Bomb bomb = dropper.mBomb;
        float x = dropper.transform.position.x;
        Run(10);
        Assert.NotEqual(x, dropper.transform.position.x);
        Assert.Contains(bomb, Manager.mBombInScene);

        // The camera position is taken before the blast, so the checks below can see it move one
        // frame after the bomb is gone and come back exactly 20 frames later.
        Vector3 camera = Scene.sCamera.transform.position;
        RunUntil(() => bomb.transform.parent == null);
        RunUntil(() => bomb == null, 100);
        Assert.True(bomb == null);
        Assert.Equal(4, p.mLifeControler.mHPCur);
        Assert.DoesNotContain(bomb, Manager.mBombInScene);
        Run(1);
        Assert.NotEqual(camera, Scene.sCamera.transform.position);
        Run(20);
        Assert.Equal(camera, Scene.sCamera.transform.position);
        float y = dropper.transform.position.y;
        Run(20);
        Assert.True(dropper.transform.position.y > y);
        RunUntil(() => dropper == null, 600);
        Assert.True(dropper == null);
    }

    [Fact]
    public void LinesStartAtLevelTwoAndGrowAtLevelThree()
    {
        Quiet();
        Manager.mTimeBetweenBombAppear = 1;
        Manager.mTimeBetweenBombAppearInLine = 6;
        Manager.mRandomDelayBetweenSpawn = new Vector2(0, 0);
        Manager.mLineSpawnStartDelay = 3;
        Manager.mAddDelayForLv3 = 3;
        Manager.enabled = true;
        Player p = Join(1, 1);
        p.transform.position = new Vector3(-6, 5, 0);
        // The player is parked at (-6, 5) with physics off, so it neither falls nor gets pushed
        // while the droppers come.
        p.GetComponent<Rigidbody2D>().simulated = false;

        var seen = new List<BombDropper>();
        var counts = new List<int>();
        // 520 frames at 0.02 s each make 10.4 s of game time. Droppers first seen in the same
        // frame are counted as one group.
        for (int i = 0; i < 520; i++)
        {
            Run(1);
            var fresh = Host.All<BombDropper>().Except(seen).ToList();
            if (fresh.Count > 0) counts.Add(fresh.Count);
            seen.AddRange(fresh);
        }
        Assert.Equal(new[] { 1, 1, 3, 7, 7 }, counts);
        // Skip(2).Take(3) picks out the three-dropper group that follows the two single droppers.
        Assert.Equal(new[] { 0f, 0.2f, 0.4f }, seen.Skip(2).Take(3).Select(d => (float)System.Math.Round(d.mStartDelay, 2)));
        // seen[11] is the last dropper of the first seven-dropper group, at indices 5 to 11.
        Assert.Equal(0.6f, seen[11].mStartDelay, 2);
    }

    [Fact]
    public void AShotBombSetsOffItsNeighbourWhoseKillIsCreditedToTheShooter()
    {
        Player p = Join(1);
        EnemyLifeController life = FirstEnemy();
        life.GetComponentInParent<PatrolBetweenTwoPoints>().SetPaused(true);
        // The enemy is set at HP 1, and its patrol and arrows are stopped, so that the kill comes
        // only from a bomb blast.
        life.transform.parent.position = new Vector3(4.5f, -3.5f, 0);
        life.GetComponentInChildren<ArrowLauncher>().enabled = false;
        life.mHPCur = 1;
        Manager.SpawnBomb(2);
        Run(1);
        List<BombDropper> droppers = Host.All<BombDropper>();
        for (int i = 0; i < 2; i++)
        {
            // The droppers are placed at x 0 and x 2, so the two bombs land side by side.
            droppers[i].transform.position = new Vector3(2 * i, 0, 0);
            droppers[i].DropBomb();
        }
        Bomb first = droppers[0].mBomb, second = droppers[1].mBomb;

        RunUntil(() => first.mBlinkColor.enabled);
        Assert.InRange(first.mTimeBetweenExplode, 1.9f, 2);
        Assert.True(first.transform.position.y < -3);
        Run(5);
        Assert.NotEqual(Color.white, first.GetComponent<SpriteRenderer>().color);

        // The shot starts 2 units above the first bomb and aims straight down at it.
        Shoot(first.transform.position + new Vector3(0, 2, 0), new Vector2(0, -1), p);
        Run(12);
        Assert.True(first == null);
        Assert.InRange(second.mTimeBetweenExplode, 0.3f, 0.5f);
        Assert.Equal(p, second.mPlayerDestroyThis);
        // The first blast leaves the enemy untouched, so the kill and the point for p come from
        // the second bomb.
        Assert.Equal(1, life.mHPCur);
        Run(30);
        Assert.True(second == null);
        Assert.True(life == null);
        Assert.Equal(1, p.mLifeControler.mNbPoints);
        Assert.Equal(5, p.mLifeControler.mHPCur);
    }
}
