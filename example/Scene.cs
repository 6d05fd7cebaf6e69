using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the editor's scene and prefabs hold: the managers on MAIN, the camera, the
/// UI panels, the level and every prefab the scripts instantiate. Sprites and sounds are blank.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Build sets these each time it runs, so after a reload they point at the newest scene's
    /// objects. They stay null until the first build.
    /// </summary>
    public static Camera sCamera;
    public static Scrollbar sTimeBar;
    public static GameObject sGameOverPanel;
    public static ArrowWave sArrowWave;

    /// <summary>Registers the scene as build index 0 and loads it, as the program does at start.</summary>
    public static void Load(int seed)
    {
        // Clearing first keeps objects from an earlier run out of this scene. Seeding before the
        // load makes one seed give the same Random draws from the first frame on.
        Host.Reset();
        Random.InitState(seed);
        Host.AddScene(0, Build);
        Host.LoadScene(0);
    }

    /// <summary>
    /// x and y are local to the parent, because the local position is set outright after parenting.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static SpriteRenderer Sprite(GameObject go)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite();
        // Each renderer gets its own Material, so tinting one renderer's material leaves the
        // others alone.
        r.material = new Material();
        return r;
    }

    static T Box<T>(GameObject go, float w, float h, bool trigger) where T : Collider2D
    {
        T c = go.AddComponent<T>();
        // Only box and capsule colliders take the size; any other Collider2D keeps its default
        // shape.
        if (c is BoxCollider2D b) b.size = new Vector2(w, h);
        if (c is CapsuleCollider2D k) k.size = new Vector2(w, h);
        c.isTrigger = trigger;
        return c;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static void Build()
    {
        // Prefabs first: effects and sounds, then the things the managers spawn.
        GameObject sound = Obj("Sound");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundToPlay>().mClip = new[] { new AudioClip(), new AudioClip() };
        sound.AddComponent<DestroyAfterTime>().mLifeTimeRemaining = 1;
        Host.Prefab(sound);

        GameObject explosion = Obj("Explosion");
        ExplosionShaderAwesome grow = explosion.AddComponent<ExplosionShaderAwesome>();
        grow.mRenderer = Sprite(explosion);
        grow.mMaxSize = 3;
        Host.Prefab(explosion);

        GameObject point = Obj("PointEffect");
        PointEffect pointEffect = point.AddComponent<PointEffect>();
        pointEffect.RendererFOrColor = Sprite(Obj("Plus", point.transform));
        pointEffect.mRenderers = new[] { pointEffect.RendererFOrColor, Sprite(Obj("One", point.transform)) };
        pointEffect.mFadeTIme = 0.2f;
        pointEffect.mLifeTime = 1;
        pointEffect.mYdelta = 1;
        Host.Prefab(point);

        GameObject slow = Obj("SlowEffect");
        SlowEffect slowEffect = slow.AddComponent<SlowEffect>();
        slowEffect.mEffectDuration = 0.5f;
        Host.Prefab(slow);

        GameObject arrow = Obj("Arrow", null, 0, 0, "ARROW");
        Projectile projectile = arrow.AddComponent<Projectile>();
        arrow.AddComponent<Rigidbody2D>();
        Box<BoxCollider2D>(arrow, 0.5f, 0.1f, true);
        projectile.mDisplay = Sprite(arrow);
        // This is the same Sprite object the display starts with, so switching back to it restores
        // the starting look.
        projectile.mSpriteHitNormal = projectile.mDisplay.sprite;
        projectile.mSpriteHitStuck = new Sprite();
        // Disabled on the prefab, so copies made by Instantiate start disabled too.
        arrow.AddComponent<TrailRenderer>().enabled = false;
        arrow.AddComponent<DestroyAfterTime>();
        projectile.mStunBase = 0.5f;
        projectile.mStunAdd = 0.25f;
        Host.Prefab(arrow);

        GameObject bonus = Obj("BonusLife");
        bonus.AddComponent<BonusLifeManager>().mInstantiateOnHeal = explosion;
        bonus.AddComponent<Rigidbody2D>();
        Box<BoxCollider2D>(bonus, 0.5f, 0.5f, false);
        Sprite(bonus);
        Host.Prefab(bonus);

        GameObject player = BuildPlayer(sound, explosion);
        GameObject enemy = BuildEnemy(arrow);
        GameObject dropper = BuildBombDropper(sound, explosion);
        Transform balloonHolder = Host.Prefab(Obj("BalloonHolder")).transform;

        // The camera.
        GameObject cam = Obj("Main Camera");
        sCamera = cam.AddComponent<Camera>();
        // This is half the view height: with the camera at the origin it shows y from -5 to 5. The
        // zoom target of 4 narrows that to -4..4.
        sCamera.orthographicSize = 5;
        CameraShake shake = cam.AddComponent<CameraShake>();
        shake.shakeDuration = 0.3f;
        shake.BigshakeDuration = 0.6f;
        shake.SmallshakeDuration = 0.2f;
        ZoomEffect zoom = cam.AddComponent<ZoomEffect>();
        zoom.mDestSize = 4;
        zoom.mEffectDuration = 0.3f;

        // The UI: one panel per game state, all active at load; the time bar outside them.
        Transform canvas = Obj("Canvas").transform;
        GameObject notInGame = Obj("PanelNotInGame", canvas);
        Blinker blinker = notInGame.AddComponent<Blinker>();
        blinker.mTextToBlink = new[] { Label("PressStart", notInGame.transform, "PRESS START") };
        blinker.mImageToBLink = new Image[0];
        blinker.mBlinkDelay = 0.5f;
        GameObject inGame = Obj("PanelInGame", canvas);
        sTimeBar = Obj("ScrollbarTimeInGame", canvas).AddComponent<Scrollbar>();
        var bars = new HealthBar[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject barObj = Obj("HealthBar" + (i + 1), inGame.transform);
            HealthBar bar = bars[i] = barObj.AddComponent<HealthBar>();
            bar.mImg = barObj.AddComponent<Image>();
            bar.mImg.material = new Material();
            bar.mTextScore = Label("Score", barObj.transform, "Score: 0");
            bar.mTimeBeforeRez = Label("Rez", barObj.transform, "");
            barObj.SetActive(false);
        }
        Label("Pause", Obj("PanelInPause", canvas).transform, "PAUSE");
        sGameOverPanel = Obj("PanelGameOver", canvas);
        Label("winner_front", sGameOverPanel.transform, "");
        Label("gameover_playerWon_front", sGameOverPanel.transform, "");

        // The level.
        Box<BoxCollider2D>(Obj("Floor", null, 0, -4.5f, "FLOOR"), 18, 1, false);
        // The platforms span x 2.5..5.5 on each side, with their tops at y -0.8.
        Box<BoxCollider2D>(Obj("PlatformLeft", null, -4, -1, "FLOOR"), 3, 0.4f, false);
        Box<BoxCollider2D>(Obj("PlatformRight", null, 4, -1, "FLOOR"), 3, 0.4f, false);
        Box<BoxCollider2D>(Obj("WallLeft", null, -9.5f, 0), 1, 12, false);
        Box<BoxCollider2D>(Obj("WallRight", null, 9.5f, 0), 1, 12, false);
        GameObject target = Obj("Target", null, 0, 3.5f, "TARGET_HITBOX");
        target.AddComponent<Target>();
        Box<BoxCollider2D>(target, 1, 1, true);

        GameObject wave = Obj("ArrowWave");
        sArrowWave = wave.AddComponent<ArrowWave>();
        Transform waveLeft = Obj("WavePointLeft", wave.transform, -8.5f, 4).transform;
        // The left point aims right and 20° down. The 200° on the right is 180 + 20, its mirror
        // image.
        waveLeft.rotation = Quaternion.Euler(0, 0, -20);
        Transform waveRight = Obj("WavePointRight", wave.transform, 8.5f, 4).transform;
        waveRight.rotation = Quaternion.Euler(0, 0, 200);
        sArrowWave.mTransforms = new[] { waveLeft, waveRight };
        sArrowWave.mProjectilePrefab = arrow;
        sArrowWave.mForceMult = 12;
        // The plate spans y -4.05..-3.75, just above the floor top at -4. A standing player's
        // floor trigger, at y -4.1..-3.9, therefore overlaps it.
        GameObject plate = Obj("PressionPlaque", null, 0, -3.9f);
        Box<BoxCollider2D>(plate, 1.5f, 0.3f, true);
        PressionPlaque plaque = plate.AddComponent<PressionPlaque>();
        // The event must exist before a listener can be added.
        plaque.mEvent = new UnityEvent();
        plaque.mEvent.AddListener(sArrowWave.FireArrow);

        // MAIN: the managers. Enemies spawn at its height, above the screen.
        GameObject main = Obj("MAIN", null, 0, 7);
        main.AddComponent<MojoGameManager>();
        PlayerManager players = main.AddComponent<PlayerManager>();
        players.mPlayerPrefab = player;
        // The outer pair comes first: the first two entries are at x -6 and 6.
        players.mSpawnPoints = new[] { -6f, 6f, -2f, 2f }.Places(x => Obj("SpawnPoint", null, x, -3).transform);
        players.mMat = new[] { new Material(), new Material(), new Material(), new Material(), new Material() };
        // Colours, names and materials are parallel arrays of five in the same order.
        players.PLAYERS_COLORS = new[] { Color.white, new Color(0.2f, 0.4f, 1), Color.red, Color.green, new Color(1, 0.9f, 0.1f) };
        players.PLAYERS_COLORS_NAME = new[] { "WHITE", "BLUE", "RED", "GREEN", "YELLOW" };
        main.AddComponent<BonusManager>().mPrefabBonus = bonus;
        main.AddComponent<UIManager>().mHealthBar = bars;
        EffectManager effects = main.AddComponent<EffectManager>();
        effects.mPointEffectRef = pointEffect;
        effects.mSlowEffect = slowEffect;
        effects.mZoomEffect = zoom;
        BombDropperManager bombs = main.AddComponent<BombDropperManager>();
        // x ±10 lies past the outer faces of the walls, which end at ±10.
        bombs.mSpawnPoint = new[] { Obj("BombSpawnLeft", null, -10, 0).transform, Obj("BombSpawnRight", null, 10, 0).transform };
        bombs.mBombDropperPrefab = dropper;
        bombs.mBaloonStuff = balloonHolder;
        bombs.mLineSpawnStartDelay = 40;
        bombs.mCountInLine = 3;
        EnemyLauncher launcher = main.AddComponent<EnemyLauncher>();
        launcher.mEnemyPrefab = enemy;
        launcher.mWayPoints = new[] { -6f, -2f, 2f, 6f }.Places(x => Obj("WayPoint", null, x, 2.5f).transform);
        launcher.mMaxEnemies = 2;
        launcher.mMaxFireRateAtSpawnCount = 10;
        launcher.mMaxFireRateAtStart = 0.25f;
        launcher.mMaxFireRateAtEnd = 0.5f;
        main.AddComponent<EscapeToQuit>();
    }

    /// <summary>
    /// Keeps the order of xs; an empty array gives an empty result.
    /// </summary>
    static Transform[] Places(this float[] xs, System.Func<float, Transform> make)
    {
        var list = new Transform[xs.Length];
        for (int i = 0; i < xs.Length; i++) list[i] = make(xs[i]);
        return list;
    }

    static GameObject BuildPlayer(GameObject sound, GameObject explosion)
    {
        GameObject root = Obj("Player", null, 0, 0, "Player");
        Player player = root.AddComponent<Player>();
        CharControler chars = root.AddComponent<CharControler>();
        ShieldControler shield = root.AddComponent<ShieldControler>();
        LifeControler life = root.AddComponent<LifeControler>();
        root.AddComponent<Rigidbody2D>().gravityScale = 3;
        // Half the height is 0.8, so the foot and floor trigger at y -0.8 sit on the collider's
        // bottom edge.
        Box<BoxCollider2D>(root, 0.8f, 1.6f, false);
        chars.mJumpSoundPrefab = sound;
        chars.mJumpForce = 14;
        life.mInstantiateOnHit = sound;
        life.mInstantiateOnHeal = explosion;
        player.mInstantiateOnDeath = explosion;

        GameObject displayObj = Obj("PlayerDisplay", root.transform);
        PlayerDisplay display = displayObj.AddComponent<PlayerDisplay>();
        player.mDisplay = Sprite(displayObj);
        player.mDisplayContainer = display;
        display.mDisplayParent = displayObj;
        display.mShieldState = new SpriteRenderer[5];
        for (int i = 0; i < 5; i++) display.mShieldState[i] = Sprite(Obj("ShieldState" + i, displayObj.transform));
        display.mSpriteJump = Sprite(Obj("Jump", displayObj.transform));
        display.mSpriteIdle = Sprite(Obj("Idle", displayObj.transform));
        display.mSpriteWalk = Sprite(Obj("Walk", displayObj.transform));

        GameObject hitbox = Obj("Hitbox", root.transform);
        player.mDamageHitbox = hitbox.AddComponent<PlayerHitbox>();
        Box<CapsuleCollider2D>(hitbox, 0.8f, 1.6f, true);
        GameObject floorTrigger = Obj("FloorTrigger", root.transform, 0, -0.8f);
        player.mFloorTrigger = floorTrigger.AddComponent<PlayerFloorTrigger>();
        Box<BoxCollider2D>(floorTrigger, 0.6f, 0.2f, true);
        chars.mPlayerFoot = Obj("Foot", root.transform, 0, -0.8f).transform;

        shield.mShieldTransform = Obj("Shield", root.transform).transform;
        // The shield display sits 0.7 out from the shield pivot, and the impact point 0.2 further,
        // 0.9 out.
        shield.mDisplay = Obj("ShieldDisplay", shield.mShieldTransform, 0.7f, 0).transform;
        Sprite(shield.mDisplay.gameObject);
        shield.mShieldImpactPos = Obj("ImpactPoint", shield.mDisplay, 0.2f, 0).transform;
        shield.mProjectileContainer = Obj("Projectiles", shield.mShieldTransform).transform;
        shield.mInstantiateOnShieldOut = sound;
        shield.mInstantiateOnShieldHitAndStuck = sound;
        shield.mInstantiateOnShieldHitAndDestroy = sound;
        shield.mInstantiateOnShieldReflect = sound;
        shield.mInstantiateOnShieldReflectDisplay = explosion;

        GameObject offDisplay = Obj("ShieldOffDisplay", root.transform);
        ShieldOffDisplay off = offDisplay.AddComponent<ShieldOffDisplay>();
        off.mArrows = new SpriteRenderer[5];
        for (int i = 0; i < 5; i++) off.mArrows[i] = Sprite(Obj("HeldArrow" + i, offDisplay.transform));

        Obj("Stun", root.transform, 0, 1).AddComponent<ParticleSystem>();
        GameObject dead = Obj("DeadSprite", root.transform);
        // One object serves as both the display's dead sprite and the player's dead object.
        display.mSpriteDead = Sprite(dead);
        player.mDeadSprite = dead;
        return Host.Prefab(root);
    }

    static GameObject BuildEnemy(GameObject arrow)
    {
        GameObject root = Obj("Enemy");
        root.AddComponent<PatrolBetweenTwoPoints>().m_AutoInit = false;
        GameObject body = Obj("Body", root.transform);
        EnemyLifeController life = body.AddComponent<EnemyLifeController>();
        life.mHPMax = 2;
        life.mCenter = body.transform;
        // A trigger, so the body reports overlaps without blocking anything.
        Box<BoxCollider2D>(body, 1, 1.6f, true);
        BalloonMvmt bob = body.AddComponent<BalloonMvmt>();
        bob.mPosxAmp = bob.mPosyAmp = 0.2f;
        bob.mFrequencyX = bob.mFrequencyY = 1;
        bob.mAmpVar = 0.05f;
        bob.mFrequencyVar = 0.2f;
        GameObject balloonObj = Obj("Ballon", body.transform, 0, 0.4f);
        Ballon balloon = balloonObj.AddComponent<Ballon>();
        Sprite(balloonObj);
        GameObject balisteObj = Obj("Baliste", body.transform, 0, -0.5f);
        Baliste baliste = balisteObj.AddComponent<Baliste>();
        // Unsimulated on the prefab, so physics leaves it where the body holds it.
        balisteObj.AddComponent<Rigidbody2D>().simulated = false;
        // The view bottom is at y -5, so -7 is two units below it.
        balisteObj.AddComponent<DestroyIfUnderY>().mYMin = -7;
        ArrowLauncher launcher = Obj("ArrowLauncher", balisteObj.transform).AddComponent<ArrowLauncher>();
        launcher.mProjectilePrefab = arrow;
        launcher.mAngularVelocity = 5;
        launcher.sMaxDistanceFire = 14;
        launcher.mMaxDelayBetweenFire = 5;
        launcher.mDelayToReachMaxFireDelay = 60;
        launcher.mAngryColor = Color.red;
        // These listeners point at this prefab's Ballon and Baliste. Instantiate remaps them to
        // each copy's own, and they run in the order added.
        life.mOnDestroyed = new UnityEvent();
        life.mOnDestroyed.AddListener(balloon.Explode);
        life.mOnDestroyed.AddListener(baliste.Drop);
        return Host.Prefab(root);
    }

    static GameObject BuildBombDropper(GameObject sound, GameObject explosion)
    {
        GameObject root = Obj("BombDropper");
        BombDropper dropper = root.AddComponent<BombDropper>();
        // With offset -1.5 and height 4, the trigger runs from 0.5 above the dropper to 3.5 below,
        // around the bomb at -0.7.
        Box<BoxCollider2D>(root, 0.4f, 4, true).offset = new Vector2(0, -1.5f);
        Sprite(root);
        GameObject bombObj = Obj("Bomb", root.transform, 0, -0.7f, "BOMB");
        Bomb bomb = bombObj.AddComponent<Bomb>();
        bombObj.AddComponent<Rigidbody2D>();
        Box<BoxCollider2D>(bombObj, 0.5f, 0.5f, true);
        // A separate solid child gives the bomb a body that collides, while the bomb's own box
        // stays a trigger.
        Box<BoxCollider2D>(Obj("BombBody", bombObj.transform), 0.4f, 0.4f, false);
        Sprite(bombObj);
        BlinkColor blink = bombObj.AddComponent<BlinkColor>();
        blink.mBlinkSpeed = 4;
        blink.mColor = new Gradient();
        blink.mColor.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.red, 1) }, new[] { new GradientAlphaKey(1, 0) });
        // Off on the prefab, so copies do not blink until something enables it.
        blink.enabled = false;
        bomb.mBlinkColor = blink;
        bomb.mDropper = dropper;
        bomb.mInstanciateOnExplode = explosion;
        bomb.mInstanciateOnExplode2 = explosion;
        bomb.mExplodeSound = sound;
        // Both point into this prefab's hierarchy, so each copy's dropper gets its own bomb.
        dropper.mBomb = bomb;
        dropper.mBombDropPoint = bombObj.transform;
        return Host.Prefab(root);
    }
}
