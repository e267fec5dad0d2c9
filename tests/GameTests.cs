/*
 * Tests that drive the game's behaviour components through EngineLoop, one scenario per test. Each
 * test builds GameObjects, attaches a component, assigns its fields, and advances at least one
 * frame before acting. It then uses Step, Run(seconds), Press and Click to move time and feed
 * input, and asserts on positions, rotations, renderer and graphic states, console output and
 * which named clips are playing. The constructor resets the shared world first, and static helpers
 * build clips and enemies, find playing sources, measure rotation differences and capture the
 * console.
 */
using System;
using System.IO;
using System.Linq;
using MyDice.Players;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in's world is static, so the tests run one at a time, each from a reset world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for every fact, so Reset runs before each test and no test
    /// starts with objects left by another.
    /// </summary>
    public GameTests()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// Only the name is set, because Playing finds sounds by clip name alone.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// The "Enemy" tag is what lets FindGameObjectsWithTag find these objects later, and y is
    /// always 0 so distances depend on x and z only.
    /// </summary>
    static GameObject Enemy(float x, float z)
    {
        GameObject enemy = new GameObject("Enemy") { tag = "Enemy" };
        enemy.transform.position = new Vector3(x, 0, z);
        return enemy;
    }

    static AudioSource Playing(GameObject gameObject, string clipName)
    {
        // Searches the object and its children and returns the first source that is playing the
        // named clip, or null, so a null assertion means that clip is playing nowhere under the
        // object.
        return gameObject.GetComponentsInChildren<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip.name == clipName);
    }

    static float Angle(Quaternion a, Quaternion b)
    {
        // The absolute value treats q and -q as the same rotation, and Min clamps rounding above 1
        // so Acos never yields NaN. For identity against Euler(0, 90, 0) the dot is cos 45° ≈
        // 0.7071, Acos gives 45°, doubled to 90°.
        float dot = Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
        return (float)(2 * Math.Acos(Math.Min(1, dot)) * 180 / Math.PI);
    }

    static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // The finally restores the real writer even when the action throws, so later tests and the
        // runner still write to the console.
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void ArrowShootThrowsTheDaggerAtTheEnemyAndBringsItBack()
    {
        GameObject dagger = new GameObject("Dagger");
        Renderer renderer = dagger.AddComponent<Renderer>();
        ArrowShoot arrowShoot = dagger.AddComponent<ArrowShoot>();
        arrowShoot.throwSound = Clip("Throw");
        arrowShoot.hitSound = Clip("Hit");
        GameObject enemy = Enemy(5, 0);
        // One frame passes before the first key press, so the component has run a frame with its
        // clips assigned.
        EngineLoop.Step();

        EngineLoop.Press(KeyCode.Z);
        EngineLoop.Step();
        Assert.NotNull(Playing(dagger, "Throw"));
        Assert.Null(Playing(dagger, "Hit"));
        // The second Z press comes 0.25 s into the throw, and the loop checks that the dagger
        // still never passes the enemy's x of 5.
        EngineLoop.Run(0.25f);
        EngineLoop.Press(KeyCode.Z);
        float farthest = 0;
        for (int i = 0; i < 20; i++)
        {
            EngineLoop.Step();
            farthest = Math.Max(farthest, dagger.transform.position.x);
        }
        Assert.Equal(5f, farthest);
        Assert.NotNull(Playing(dagger, "Hit"));
        // The renderer is off once the dagger has hit, while it is still out at the enemy.
        Assert.False(renderer.enabled);
        EngineLoop.Run(1f);
        Assert.Equal(0f, dagger.transform.position.x);

        Object.Destroy(enemy);
        // With the only enemy destroyed, a Z press logs the message and the dagger stays at x = 0
        // for half a second.
        string log = Log(() => { EngineLoop.Press(KeyCode.Z); EngineLoop.Run(0.5f); });
        Assert.Contains("No enemy found!", log);
        Assert.Equal(0f, dagger.transform.position.x);
    }

    [Fact]
    public void BowShowsOnZAndHidesAfterVisibleDuration()
    {
        GameObject bowObject = new GameObject("Bow");
        Renderer renderer = bowObject.AddComponent<Renderer>();
        bowObject.AddComponent<Bow>().visibleDuration = 1f;
        EngineLoop.Step();
        Assert.False(renderer.enabled);

        EngineLoop.Press(KeyCode.Z);
        EngineLoop.Step();
        Assert.True(renderer.enabled);
        // The checks at 0.9 s and 1.1 s bracket the visibleDuration of 1 s with a margin of 0.1 s
        // on each side.
        EngineLoop.Run(0.9f);
        Assert.True(renderer.enabled);
        EngineLoop.Run(0.2f);
        Assert.False(renderer.enabled);
    }

    [Fact]
    public void ButtonSoundPlaysEachDoorClip()
    {
        GameObject door = new GameObject("Door");
        ButtonSound buttonSound = door.AddComponent<ButtonSound>();
        buttonSound.DoorOpenSound = Clip("DoorOpen");
        buttonSound.DoorBellSound = Clip("DoorBell");
        EngineLoop.Step();

        buttonSound.PlayDoorOpenSoundSound();
        Assert.NotNull(Playing(door, "DoorOpen"));
        // Playing the bell right after the door clip must leave a source playing "DoorBell".
        buttonSound.PlayDoorBellSoundSound();
        Assert.NotNull(Playing(door, "DoorBell"));

        // With no clip set nothing plays, and the clip already playing goes on.
        buttonSound.DoorOpenSound = null;
        buttonSound.PlayDoorOpenSoundSound();
        Assert.NotNull(Playing(door, "DoorBell"));
    }

    [Fact]
    public void DashAttackDashesToTheNearestEnemyAndBack()
    {
        // Enemies at distance 8 and 3 from the origin, so the dash must pick (3, 0), which is the
        // direction of yaw 90 rather than 0.
        Enemy(0, 8);
        Enemy(3, 0);
        GameObject player = new GameObject("Player");
        Quaternion start = Quaternion.Euler(0, 180, 0);
        player.transform.rotation = start;
        DashAttack dashAttack = player.AddComponent<DashAttack>();
        EngineLoop.Step();

        dashAttack.StartDashAttack();
        // The turn toward the target has happened by the time StartDashAttack returns, before any
        // frame runs.
        Assert.True(Angle(Quaternion.Euler(0, 90, 0), player.transform.rotation) < 1f);
        float farthest = 0;
        for (int i = 0; i < 90; i++)
        {
            EngineLoop.Step();
            farthest = Math.Max(farthest, player.transform.position.x);
            // z stays 0 on every frame, so the dash runs straight along x toward the nearer enemy
            // and never toward (0, 8).
            Assert.Equal(0f, player.transform.position.z);
        }
        // The farthest x lies between 2.9 and 3, so the dash stops at or just short of the enemy.
        // By the end of the 90 frames the player is back at x = 0 and facing the starting yaw of
        // 180.
        Assert.InRange(farthest, 2.9f, 3f);
        Assert.Equal(0f, player.transform.position.x);
        Assert.True(Angle(start, player.transform.rotation) < 0.1f);

        // With every enemy gone, a dash must leave both the position and the facing unchanged.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) Object.Destroy(enemy);
        dashAttack.StartDashAttack();
        EngineLoop.Run(0.5f);
        Assert.Equal(0f, player.transform.position.x);
        Assert.True(Angle(start, player.transform.rotation) < 0.1f);
    }

    [Fact]
    public void DownParticleControlPlaysAfterTheDelayAndStopsAfterDuration()
    {
        GameObject effect = new GameObject("Down");
        ParticleSystem particle = effect.AddComponent<ParticleSystem>();
        particle.Play();
        DownParticleControl control = effect.AddComponent<DownParticleControl>();
        control.Particle = particle;
        control.particleSound = Clip("Particle");
        EngineLoop.Step();
        // The particle was playing before the component's first frame and is stopped after it.
        Assert.False(particle.isPlaying);

        EngineLoop.Press(KeyCode.C);
        // Not playing at 0.4 s but playing at 0.6 s after the C press, so the delay falls between
        // the two.
        EngineLoop.Run(0.4f);
        Assert.False(particle.isPlaying);
        Assert.Null(Playing(effect, "Particle"));
        EngineLoop.Run(0.2f);
        Assert.True(particle.isPlaying);
        Assert.NotNull(Playing(effect, "Particle"));
        // The second C press comes 2.9 s after the first. The particle is off 0.3 s later and
        // still off 0.7 s later.
        EngineLoop.Run(2.3f);
        EngineLoop.Press(KeyCode.C);
        EngineLoop.Run(0.3f);
        Assert.False(particle.isPlaying);
        EngineLoop.Run(0.4f);
        Assert.False(particle.isPlaying);
    }

    [Fact]
    public void HealPotionShowsTiltsAndHidesItsTarget()
    {
        GameObject target = new GameObject("Target");
        target.transform.rotation = Quaternion.Euler(0, 30, 0);
        GameObject child = new GameObject("Liquid");
        // The child's renderer is checked too, so showing and hiding must reach the whole
        // hierarchy of the target.
        child.transform.parent = target.transform;
        Renderer[] renderers = { target.AddComponent<Renderer>(), child.AddComponent<Renderer>() };
        GameObject potion = new GameObject("HealPotion");
        HealPotion healPotion = potion.AddComponent<HealPotion>();
        healPotion.targetObject = target;
        healPotion.rotationSound = Clip("Potion");
        EngineLoop.Step();
        Assert.All(renderers, r => Assert.False(r.enabled));

        healPotion.ShowRotateAndHide();
        Assert.All(renderers, r => Assert.True(r.enabled));
        Assert.NotNull(Playing(potion, "Potion"));
        EngineLoop.Run(1.05f);
        // After 1.05 s the target is tilted to about 74° on x while its yaw of 30° is kept, and
        // the potion sound has ended.
        Assert.InRange(target.transform.rotation.eulerAngles.x, 73f, 75f);
        Assert.InRange(target.transform.rotation.eulerAngles.y, 29.9f, 30.1f);
        Assert.Null(Playing(potion, "Potion"));
        EngineLoop.Run(2.2f);
        Assert.All(renderers, r => Assert.False(r.enabled));
        // By 3.25 s both renderers are off and the rotation is back to the starting yaw of 30.
        Assert.True(Angle(Quaternion.Euler(0, 30, 0), target.transform.rotation) < 0.1f);
    }

    [Fact]
    public void PlayGroundLoadsTheLoadingSceneOnSpace()
    {
        GameObject playground = new GameObject("PlayGround");
        playground.AddComponent<PlayGround>();
        GameObject old = new GameObject("Old");
        EngineLoop.Step();
        Assert.NotEqual("Loading", SceneManager.GetActiveScene().name);

        EngineLoop.Press(KeyCode.Space);
        EngineLoop.Step();
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        // UnityEngine.Object's == reports destroyed objects as null, so both objects from the
        // scene that was left count as gone.
        Assert.True(old == null);
        Assert.True(playground == null);
    }

    [Fact]
    public void PlayerDirectionFacesTheEnemyThenTurnsBack()
    {
        GameObject enemy = Enemy(5, 0);
        GameObject player = new GameObject("Player");
        PlayerDirection direction = player.AddComponent<PlayerDirection>();
        EngineLoop.Step();

        direction.LookAtEnemyOnClick();
        Assert.True(Angle(Quaternion.Euler(0, 90, 0), player.transform.rotation) < 1f);
        EngineLoop.Run(0.9f);
        Assert.True(Angle(Quaternion.Euler(0, 90, 0), player.transform.rotation) < 1f);
        // The facing is held through 0.9 s and back to identity by 1.2 s.
        EngineLoop.Run(0.3f);
        Assert.True(Angle(Quaternion.identity, player.transform.rotation) < 1f);

        Object.Destroy(enemy);
        // LookAtEnemyOnClick is passed as the action, so its "No enemy found!" output is captured
        // and the rotation stays at identity.
        Assert.Contains("No enemy found!", Log(direction.LookAtEnemyOnClick));
        Assert.True(Angle(Quaternion.identity, player.transform.rotation) < 1f);
    }

    /// <summary>
    /// Puts three Images, a Text and a Button on one screen object, and groups the four graphics so
    /// their enabled state and alpha can be checked together.
    /// </summary>
    class DefeatScreen
    {
        public Image panel, buttonUI, defeat;
        public Text text;
        public Button button;
        public Graphic[] graphics;

        public DefeatScreen(GameObject screen)
        {
            panel = screen.AddComponent<Image>();
            buttonUI = screen.AddComponent<Image>();
            defeat = screen.AddComponent<Image>();
            text = screen.AddComponent<Text>();
            button = screen.AddComponent<Button>();
            graphics = new Graphic[] { panel, buttonUI, defeat, text };
        }

        // Shown and faded in, with the defeat clip played a second after the defeat.
        public void AssertShownAndFadedIn(GameObject screen)
        {
            Assert.All(graphics, g => Assert.True(g.enabled));
            Assert.True(button.interactable);
            EngineLoop.Run(0.9f);
            Assert.Null(Playing(screen, "Defeat"));
            EngineLoop.Run(0.2f);
            Assert.NotNull(Playing(screen, "Defeat"));
            // At 1.1 s every alpha is still at most 0.2, and at 2.1 s each is exactly 1.
            Assert.All(graphics, g => Assert.InRange(g.color.a, 0f, 0.2f));
            EngineLoop.Run(1f);
            Assert.All(graphics, g => Assert.Equal(1f, g.color.a));
        }

        public void AssertHidden()
        {
            // Hidden means every graphic is disabled and fully transparent and the button does not
            // take clicks.
            Assert.All(graphics, g => Assert.False(g.enabled));
            Assert.All(graphics, g => Assert.Equal(0f, g.color.a));
            Assert.False(button.interactable);
        }
    }

    [Fact]
    public void PlayerHPZeroShowsTheDefeatScreenWhenHPReachesZero()
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        PS stats = player.AddComponent<PS>();
        GameObject music = new GameObject("Music");
        AudioSource musicSource = music.AddComponent<AudioSource>();
        musicSource.clip = Clip("Music");
        musicSource.Play();
        GameObject screen = new GameObject("DefeatScreen");
        DefeatScreen ui = new DefeatScreen(screen);
        PlayerHPZero hpZero = screen.AddComponent<PlayerHPZero>();
        (hpZero.player, hpZero.panel, hpZero.buttonUI, hpZero.Defeat) = (stats, ui.panel, ui.buttonUI, ui.defeat);
        (hpZero.text, hpZero.button, hpZero.DefeatSound) = (ui.text, ui.button, Clip("Defeat"));
        // Half a second at the starting HP leaves the screen hidden and the music playing.
        EngineLoop.Run(0.5f);
        ui.AssertHidden();
        Assert.True(musicSource.isPlaying);

        // HP is set directly, and the very next frame must stop the music and show the screen.
        stats.HP = 0;
        EngineLoop.Step();
        Assert.False(musicSource.isPlaying);
        ui.AssertShownAndFadedIn(screen);
    }

    [Fact]
    public void SceneLoadFillsTheBarAndLoadsTheLevelOnSpace()
    {
        GameObject loading = new GameObject("Loading");
        SceneLoad sceneLoad = loading.AddComponent<SceneLoad>();
        sceneLoad.progressbar = loading.AddComponent<Slider>();
        sceneLoad.loadtext = loading.AddComponent<Text>();
        EngineLoop.Run(0.5f);
        // Half a second in, the bar is partly filled, between 0.3 and 0.6.
        Assert.InRange(sceneLoad.progressbar.value, 0.3f, 0.6f);
        // A Space press while the bar is filling does not switch the scene. After 1.5 s in all,
        // the bar is full and the prompt text is shown.
        EngineLoop.Press(KeyCode.Space);
        EngineLoop.Run(1f);
        Assert.NotEqual("Level", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, sceneLoad.progressbar.value);
        Assert.Equal("Press SpaceBar", sceneLoad.loadtext.text);

        EngineLoop.Press(KeyCode.Space);
        EngineLoop.Step();
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        // The second Space press loads "Level", and the object of the loading scene is destroyed
        // with that scene.
        Assert.True(loading == null);
    }

    [Fact]
    public void ThrowPotionFliesToTheEnemyAndReturnsHidden()
    {
        GameObject enemy = Enemy(0, 5);
        GameObject potion = new GameObject("Potion");
        Renderer renderer = potion.AddComponent<Renderer>();
        ThrowPotion throwPotion = potion.AddComponent<ThrowPotion>();
        (throwPotion.enemy, throwPotion.throwSound, throwPotion.hitSound) = (enemy.transform, Clip("Throw"), Clip("Hit"));
        EngineLoop.Step();
        Assert.False(renderer.enabled);

        EngineLoop.Press(KeyCode.C);
        EngineLoop.Step();
        Assert.True(renderer.enabled);
        Assert.NotNull(Playing(potion, "Throw"));
        float farthest = 0;
        for (int i = 0; i < 40; i++)
        {
            EngineLoop.Step();
            farthest = Math.Max(farthest, potion.transform.position.z);
        }
        // The potion passes z = 4.5 toward the enemy at z = 5. Within the same 40 frames it plays
        // the hit clip, hides, and is back at z = 0.
        Assert.True(farthest > 4.5f);
        Assert.NotNull(Playing(potion, "Hit"));
        Assert.False(renderer.enabled);
        Assert.Equal(0f, potion.transform.position.z);
    }

    [Fact]
    public void TurnOverShowsTheDefeatScreenOnClickOnceTheCycleIsSix()
    {
        GameObject board = new GameObject("Board");
        Player player = board.AddComponent<Player>();
        GameObject screen = new GameObject("TurnOver");
        DefeatScreen ui = new DefeatScreen(screen);
        TurnOver turnOver = screen.AddComponent<TurnOver>();
        (turnOver.player, turnOver.panel, turnOver.buttonUI, turnOver.Defeat) = (player, ui.panel, ui.buttonUI, ui.defeat);
        (turnOver.text, turnOver.button, turnOver.DefeatSound) = (ui.text, ui.button, Clip("Defeat"));
        // At cycle 5 a click leaves the screen hidden even 1.5 s later, while at cycle 6 the same
        // click shows it.
        player.cycle = 5;
        EngineLoop.Step();
        EngineLoop.Click(ui.button);
        EngineLoop.Run(1.5f);
        ui.AssertHidden();

        player.cycle = 6;
        EngineLoop.Step();
        EngineLoop.Click(ui.button);
        ui.AssertShownAndFadedIn(screen);
    }

    [Fact]
    public void UpParticleControlPlaysOnceForItsDuration()
    {
        GameObject effect = new GameObject("Up");
        UpParticleControl control = effect.AddComponent<UpParticleControl>();
        control.Particle = effect.AddComponent<ParticleSystem>();
        control.particleSound = Clip("Particle");
        EngineLoop.Step();

        control.PlayParticle();
        Assert.True(control.Particle.isPlaying);
        Assert.NotNull(Playing(effect, "Particle"));
        EngineLoop.Run(1f);
        // The call at 1 s does not keep the particle playing past 3.1 s after the first call.
        control.PlayParticle();
        EngineLoop.Run(2.1f);
        Assert.False(control.Particle.isPlaying);

        // Once stopped, a new call starts the particle again, and it is still playing 1 s later.
        control.PlayParticle();
        EngineLoop.Run(1f);
        Assert.True(control.Particle.isPlaying);
    }

    [Fact]
    public void WeaponSwingsOnlyWhenMelee()
    {
        GameObject sword = new GameObject("Sword");
        Weapon weapon = sword.AddComponent<Weapon>();
        weapon.meleeArea = sword.AddComponent<BoxCollider>();
        weapon.trailEffect = sword.AddComponent<TrailRenderer>();
        weapon.meleeArea.enabled = weapon.trailEffect.enabled = false;
        EngineLoop.Step();

        weapon.Use();
        // The hit area is still off 0.05 s after Use and on, with the trail, by 0.15 s.
        EngineLoop.Run(0.05f);
        Assert.False(weapon.meleeArea.enabled);
        EngineLoop.Run(0.1f);
        Assert.True(weapon.meleeArea.enabled && weapon.trailEffect.enabled);
        EngineLoop.Run(0.3f);
        // By 0.45 s the hit area is off while the trail stays on, and by 0.75 s the trail is off
        // too.
        Assert.False(weapon.meleeArea.enabled);
        Assert.True(weapon.trailEffect.enabled);
        EngineLoop.Run(0.3f);
        Assert.False(weapon.trailEffect.enabled);

        // A repeat restarts the swing, so the hit area stays on until 0.4 s after it.
        weapon.Use();
        EngineLoop.Run(0.3f);
        weapon.Use();
        EngineLoop.Run(0.2f);
        Assert.True(weapon.meleeArea.enabled);

        // With the Range type, Use leaves both the hit area and the trail off through half a
        // second.
        weapon.type = Weapon.Type.Range;
        weapon.meleeArea.enabled = weapon.trailEffect.enabled = false;
        weapon.Use();
        EngineLoop.Run(0.5f);
        Assert.False(weapon.meleeArea.enabled || weapon.trailEffect.enabled);
    }

    [Fact]
    public void AudioPlayerPlaysLoadedClipsAndStaysSingle()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        // The camera's y of 2 is what the one-shot source's position is checked against below.
        camera.transform.position = new Vector3(1, 2, 3);
        AudioPlayer audioPlayer = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();

        audioPlayer.PlaySound("Hit");
        // Exactly one AudioSource exists in the scene after PlaySound, the temporary one-shot
        // object holding the named clip.
        AudioSource oneShot = Object.FindObjectsOfType<AudioSource>().Single();
        Assert.Equal("One shot audio", oneShot.gameObject.name);
        Assert.Equal("Hit", oneShot.clip.name);
        Assert.True(oneShot.isPlaying);
        Assert.Equal(2f, oneShot.transform.position.y);
        // An unknown clip name only logs a message and creates no second source.
        Assert.Contains("Audio clip Missing not found.", Log(() => audioPlayer.PlaySound("Missing")));
        Assert.Single(Object.FindObjectsOfType<AudioSource>());

        SceneManager.LoadScene("Level");
        // Loading "Level" destroys the camera but not the audio player, so the player outlives
        // scene changes.
        Assert.True(camera == null);
        Assert.True(audioPlayer != null);
        AudioPlayer second = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
        // A second AudioPlayer is destroyed as soon as it is added, and the static instance still
        // points to the first.
        Assert.True(second == null);
        Assert.Same(audioPlayer, AudioPlayer.instance);
    }
}
