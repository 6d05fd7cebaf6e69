/*
 * Tests for the shield: stick angles and sprites, catching and holding up to five arrows, firing
 * them back, a reflect when it is raised just in time, the stun that reflect gives the player who
 * catches it, and the slow motion, zoom, flash and sounds a reflect starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShieldTests : GameTest
{
    static Vector2 At(Player p) => p.transform.position;

    [Fact]
    public void SnapsCatchesShowsHeldArrowsAndFiresThemBack()
    {
        Quiet();
        Player p = Join(1);
        Run(2, "p1HR=0.6", "p1VR=0.5");
        // A stick at (0.6, 0.5) snaps to 45 degrees.
        Assert.Equal(45, p.mShieldControler.mCurShieldAngle);
        Assert.True(p.mDisplayContainer.mShieldState[1].enabled);
        Run(2, "p1VR=-1");
        Assert.True(p.mDisplayContainer.mShieldState[4].enabled);
        Run(10, "p1HR=1");
        Assert.True(p.mDisplayContainer.mShieldState[0].enabled);

        Projectile a = Shoot(At(p) + new Vector2(3, 0), new Vector2(-1, 0));
        Projectile b = Shoot(At(p) + new Vector2(4, 0.3f), new Vector2(-1, 0));
        Run(30, "p1HR=1");
        Assert.Equal(p.mShieldControler.mProjectileContainer, a.transform.parent);
        Assert.Equal(p.mShieldControler.mProjectileContainer, b.transform.parent);
        Assert.Empty(Projectile.PROJECTILE_ACTIVE_POOL);
        Assert.Equal(5, p.mLifeControler.mHPCur);

        // The held-arrow display shows 2 of its 5 sprites, one for each caught arrow.
        Run(1);
        SpriteRenderer[] held = p.GetComponentInChildren<ShieldOffDisplay>().mArrows;
        Assert.Equal(new[] { true, true, false, false, false }, held.Select(r => r.enabled));

        Run(1, "p1HR=1");
        // BR with the shield up releases the arrows. Both are active again, and a flies right
        // owned by p without hurting it.
        Run(1, "p1HR=1", "p1BR");
        Assert.Null(a.transform.parent);
        Assert.Equal(2, Projectile.PROJECTILE_ACTIVE_POOL.Count);
        Assert.True(a.mRB.velocity.x > 0 && a.mOwner == p);
        Run(30, "p1HR=1");
        Assert.True(a.transform.position.x > At(p).x + 3);
        Assert.Equal(5, p.mLifeControler.mHPCur);
    }

    [Fact]
    public void AFullShieldDestroysTheExtraArrow()
    {
        Quiet();
        Player p = Join(1);
        ShootAtShield(p, 6);
        // Five arrows are held and the sixth is destroyed, so the pool holds 5.
        Assert.Equal(5, Projectile.PROJECTILE_POOL.Count);
        Assert.Equal(5, p.mLifeControler.mHPCur);
    }

    [Fact]
    public void RaisedJustInTimeReflectsAndTheCatcherIsStunned()
    {
        Quiet();
        Player p1 = Join(1);
        Player p2 = Join(2);
        Run(10, "p2HR=-1");
        Projectile a = Shoot(At(p1) + new Vector2(1.3f, 0), new Vector2(-1, 0));
        // The arrow starts 1.3 away, and p1 raises the shield in the same frame. That reflects it
        // back toward p2, owned by p1 and with no gravity.
        Run(1, "p1HR=1", "p2HR=-1");
        Assert.True(a.isReflected());
        Assert.Equal(p1, a.mOwner);
        Assert.True(a.mRB.velocity.x > 0);
        Assert.Equal(0, a.mRB.gravityScale);

        Run(60, "p1HR=1", "p2HR=-1");
        Assert.True(a.mIsDestroyed);
        Assert.True(p2.mTimeRemainingBeingStunned > 0);
        Assert.True(p2.mParticleSystemStunned.isPlaying);
        // Catching the reflected arrow stuns p2 and costs it no HP.
        Assert.Equal(5, p2.mLifeControler.mHPCur);
    }

    [Fact]
    public void ReflectSlowsTimeAndZoomsTheCameraThenBothReturn()
    {
        Quiet();
        Player p = Join(1);
        Shoot(At(p) + new Vector2(1.3f, 0), new Vector2(-1, 0));
        Run(1, "p1HR=1");
        Run(1, "p1HR=1");
        // A reflect sets timeScale to 0.2. Every sound plays a clip listed in its SoundToPlay.
        Assert.Equal(0.2f, Time.timeScale);
        Assert.All(Host.All<AudioSource>(), sound => Assert.Contains(sound.clip, sound.GetComponent<SoundToPlay>().mClip));
        Assert.True(Host.All<AudioSource>().Last().isPlaying);
        ExplosionShaderAwesome flash = p.GetComponentInChildren<ExplosionShaderAwesome>();
        Assert.True(flash.transform.localScale.x > 0);
        Run(10, "p1HR=1");
        // The camera zooms from 5 to 4 and back to 5 over about 24 frames. timeScale is 1 again 10
        // frames later.
        Assert.InRange(Scene.sCamera.orthographicSize, 4.01f, 4.99f);
        Run(4, "p1HR=1");
        Assert.Equal(4, Scene.sCamera.orthographicSize, 2);
        Run(10, "p1HR=1");
        Assert.Equal(5, Scene.sCamera.orthographicSize, 2);
        Run(10, "p1HR=1");
        Assert.Equal(1, Time.timeScale);
        Run(20, "p1HR=1");
        // The flash is gone after 54 frames and every sound after 74.
        Assert.True(flash == null);
        Run(20, "p1HR=1");
        Assert.Empty(Host.All<AudioSource>());
    }
}
