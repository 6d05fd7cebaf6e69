using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Tests for the player: running, double jumping, landing, sprite swaps, facing, shield
    /// braking, stick-down jump cut, stun, hit invulnerability, death by arrows, scoring for the
    /// killer, and revival with START.
    /// </summary>
    [Fact]
    public void RunsJumpsTwiceAndLandsToJumpAgain()
    {
        Quiet();
        Player p = Join(1);
        Vector3 start = p.transform.position;
        // Settled on the floor at about y = -3.2.
        Assert.Equal(-3.2f, start.y, 1);
        Assert.True(p.mDisplayContainer.mSpriteIdle.enabled);

        Run(5, "p1A");
        Run(10);
        Assert.True(p.transform.position.y > start.y + 1);
        Assert.True(p.mDisplayContainer.mSpriteJump.enabled);
        // A jump pressed in the air is the second jump.
        Run(3, "p1BL");
        Assert.Equal(2, p.mCharControler.mCurrentJumpCount);
        Run(3);
        Run(2, "p1A");
        // A third press does nothing: the vertical speed stays well below the jump force and the
        // count stays at 2.
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.y < p.mCharControler.mJumpForce - 1);
        Assert.Equal(2, p.mCharControler.mCurrentJumpCount);

        Run(100);
        // Back on the floor after 100 frames, where the jump count resets so A jumps again.
        Assert.Equal(start.y, p.transform.position.y, 1);
        Run(2, "p1A");
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.y > 0);
        Run(60);

        Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
        float cap = p.mCharControler.mSpeedMax;
        Run(60, "p1H=1");
        Assert.True(p.transform.position.x > start.x + 5);
        // After 60 frames the speed is within 0.5 of mSpeedMax, and the display parent's x scale
        // of +1 faces right.
        Assert.InRange(rb.velocity.x, cap - 0.5f, cap);
        Assert.Equal(1, p.mDisplayContainer.mDisplayParent.transform.localScale.x);
        Assert.True(p.mDisplayContainer.mSpriteWalk.enabled);

        // Let go (or inside the dead zone), and with the shield up, the player comes to rest within a second.
        Run(10, "p1H=0.3");
        // A stick value of 0.3 is treated as no input. The speed decays but has not reached zero
        // after 10 frames, and the facing stays.
        Assert.InRange(rb.velocity.x, 1, cap - 1);
        Assert.Equal(1, p.mDisplayContainer.mDisplayParent.transform.localScale.x);
        Run(40);
        Assert.Equal(0, rb.velocity.x);
        Run(65, "p1H=-1");
        Assert.InRange(rb.velocity.x, -cap, 0.5f - cap);
        // A negative scale mirrors the sprites to face left.
        Assert.Equal(-1, p.mDisplayContainer.mDisplayParent.transform.localScale.x);
        Run(50, "p1VR=1");
        Assert.True(p.mShieldControler.mIsOut);
        Assert.Equal(0, rb.velocity.x);
    }

    [Fact]
    public void StickDownCutsTheRiseAndStunStopsMoving()
    {
        Quiet();
        Player p = Join(1);
        Run(3, "p1A");
        Run(2, "p1V=-1");
        // Pulling the stick down stops the rise within 2 frames.
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.y <= 0);

        Run(60);
        p.Stun(1);
        float x = p.transform.position.x;
        Run(20, "p1H=1");
        // Stun(1) holds the player in place for at least 20 frames, and movement returns within 60
        // more.
        Assert.Equal(x, p.transform.position.x);
        Run(60, "p1H=1");
        Assert.True(p.transform.position.x > x);
    }

    [Fact]
    public void ArrowHitsBlinkDeathAndRevive()
    {
        Quiet();
        Player p = Join(1);
        Player killer = Join(2);
        Vector2 at = p.transform.position;

        Shoot(at + new Vector2(2, 0), Vector2.right * -1);
        Run(20);
        Assert.Equal(4, p.mLifeControler.mHPCur);
        // The hit starts an invulnerability timer. The next arrow fired during it costs no HP and
        // still leaves the pool.
        Assert.True(p.mLifeControler.mDelayInvulnerability > 0);
        Shoot(at + new Vector2(2, 0), Vector2.right * -1);
        Run(20);
        Assert.Equal(4, p.mLifeControler.mHPCur);
        Assert.Empty(Projectile.PROJECTILE_POOL);

        for (int hp = 3; hp >= 0; hp--)
        {
            // 80 frames between shots let the invulnerability end, so all four hits take 4 HP down
            // to 0.
            Run(80);
            Shoot(at + new Vector2(2, 0), Vector2.right * -1, hp == 0 ? killer : null);
            Run(20);
        }
        Assert.True(p.isPlayerDead());
        Assert.False(p.gameObject.activeSelf);
        Assert.True(p.mDeadSprite.activeSelf);
        // The killer is credited 2 points for the kill.
        Assert.Equal(2, killer.mLifeControler.mNbPoints);
        Text rez = p.mLifeControler.mHealthBar.mTimeBeforeRez;
        Assert.StartsWith("Rez in : ", rez.text);

        Run(1, "p1START");
        Run(1);
        Assert.True(p.isPlayerDead());
        // START while waiting to revive neither revives the player nor pauses the game.
        Assert.Equal(MojoGameManager.EGameState.eGameRunning, State);

        Run(500);
        Assert.Equal("START TO REZ", rez.text);
        Run(1, "p1START");
        Assert.False(p.isPlayerDead());
        Assert.True(p.gameObject.activeSelf);
        // Revival restores 5 HP and resets the score to 0.
        Assert.Equal(5, p.mLifeControler.mHPCur);
        Assert.Equal(0, p.mLifeControler.mNbPoints);
    }
}
