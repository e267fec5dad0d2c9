/*
 * Runs the game's scripts without an editor by building each scene's objects in code and then
 * playing a fixed sequence of input against them. Main hooks SceneManager.sceneLoaded to Build
 * before the first load, so every load gets its objects and button wiring, whether Main or a
 * script starts it. Build leaves handles in the static fields for Main to read. Main then
 * alternates key presses, button clicks and EngineLoop.Run waits, printing one line per step, and
 * game time moves only through those calls, at sixty frames a second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyDice.Players;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds each scene's objects in code when it loads, as the scene files
/// would, steps frames, presses keys and clicks buttons, and prints what the scripts do.
/// </summary>
static class Program
{
    /// <summary>
    /// Loaded once, when Program's fields are first initialised, from Resources/Audio beside the
    /// program; Clip looks names up here, and a missing folder leaves the array empty.
    /// </summary>
    static readonly AudioClip[] clips = Resources.LoadAll<AudioClip>("Audio");
    /// <summary>
    /// Wire replaces the entry when a label is wired again, so after a rebuild each label reaches
    /// the newest button.
    /// </summary>
    static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    static Slider progressbar;
    /// <summary>
    /// Set by Build as each scene is made and never cleared, so after a later load they can still
    /// point at destroyed objects.
    /// </summary>
    static GameObject player, dagger, bow, potion, healTarget, buttonSound, camera;
    static ParticleSystem upParticle, downParticle;
    static Weapon weapon;
    static Image turnPanel, hpPanel;

    static void Main()
    {
        // Subscribed before the first LoadScene so that PlayGround itself is built; loads that the
        // scripts start go through the same handler.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        SceneManager.LoadScene("PlayGround");
        EngineLoop.Step();
        Say("Start", "scene " + SceneManager.GetActiveScene().name);

        // Press only queues the key: the next Step moves it into the set GetKeyDown reads and
        // clears it at that frame's end, so a press lasts exactly one frame.
        EngineLoop.Press(KeyCode.Space);
        EngineLoop.Step();
        Say("Space", "scene " + SceneManager.GetActiveScene().name);
        // Run counts whole frames at 60 per second, so 0.5 s is 30 Steps.
        EngineLoop.Run(0.5f);
        Say("0.5 s later", $"loading bar {progressbar.value:F2}");
        EngineLoop.Run(0.7f);
        // This is the loadtext Build put beside the Slider, the only Text on that object.
        Say("0.7 s later", $"loading bar {progressbar.value:F2}, \"{progressbar.GetComponent<Text>().text}\"");
        EngineLoop.Press(KeyCode.Space);
        EngineLoop.Run(0.1f);
        Say("Space", "scene " + SceneManager.GetActiveScene().name);

        // From here on the handles come from BuildLevel; if it has not run by now, dagger is still
        // null and the next print throws.
        EngineLoop.Press(KeyCode.Z);
        EngineLoop.Step();
        Say("Z", $"dagger shown {Shown(dagger)} at {dagger.transform.position} playing {Sound(dagger)}, bow shown {Shown(bow)}");
        // 0.47 s rounds to 28 frames, since 0.47 × 60 = 28.2.
        EngineLoop.Run(0.47f);
        Say("0.47 s later", $"dagger shown {Shown(dagger)} at {dagger.transform.position} playing {Sound(dagger)}");
        EngineLoop.Run(1.5f);
        Say("1.5 s later", $"dagger at {dagger.transform.position}, bow shown {Shown(bow)}");

        EngineLoop.Press(KeyCode.C);
        EngineLoop.Step();
        Say("C", $"potion shown {Shown(potion)} at {potion.transform.position} playing {Sound(potion)}, down particle {downParticle.isPlaying}");
        EngineLoop.Run(0.6f);
        Say("0.6 s later", $"potion shown {Shown(potion)} at {potion.transform.position} playing {Sound(potion)}, down particle {downParticle.isPlaying}");
        EngineLoop.Run(2.5f);
        Say("2.5 s later", $"down particle {downParticle.isPlaying}");

        // Click fires the button, waits the given seconds, then prints what the lambda reads, so
        // each check sees the state after that wait.
        Click("Dash", 0.4f, () => $"player at {player.transform.position} facing {player.transform.rotation.eulerAngles}");
        EngineLoop.Run(1.5f);
        Say("1.5 s later", $"player at {player.transform.position} facing {player.transform.rotation.eulerAngles}");
        Click("Look", 0.1f, () => $"player facing {player.transform.rotation.eulerAngles}");
        EngineLoop.Run(1.5f);
        Say("1.5 s later", $"player facing {player.transform.rotation.eulerAngles}");
        Click("Heal", 1.1f, () => $"heal target shown {Shown(healTarget)}, tilted to {healTarget.transform.rotation.eulerAngles}");
        EngineLoop.Run(2.2f);
        Say("2.2 s later", $"heal target shown {Shown(healTarget)}, tilted to {healTarget.transform.rotation.eulerAngles}");
        Click("Up particle", 0.1f, () => $"up particle {upParticle.isPlaying}");
        EngineLoop.Run(3f);
        Say("3 s later", $"up particle {upParticle.isPlaying}");
        Click("Swing", 0.2f, () => $"hit area {weapon.meleeArea.enabled}, trail {weapon.trailEffect.enabled}");
        EngineLoop.Run(0.6f);
        Say("0.6 s later", $"hit area {weapon.meleeArea.enabled}, trail {weapon.trailEffect.enabled}");
        // A wait of 0 runs no frames, so the result is read straight after the listener ran.
        Click("Door open", 0f, () => "playing " + Sound(buttonSound));
        Click("Door bell", 0f, () => "playing " + Sound(buttonSound));
        // Objects are searched in creation order, so the last AudioSource found sits on the most
        // recently created object that has one.
        Click("Sound Hit", 0f, () => "playing " + Sound(GameObject.FindObjectsOfType<AudioSource>().Last().gameObject) + " at " + camera.transform.position);
        Click("Sound Missing", 0f, () => "nothing played");

        Click("Turn", 0.1f, () => $"cycle {player.GetComponent<Player>().cycle}: defeat screen shown {turnPanel.enabled}");
        // Set by hand, then one Step lets the scripts run a frame with cycle 6 before the button
        // is clicked again.
        player.GetComponent<Player>().cycle = 6;
        EngineLoop.Step();
        Click("Turn", 2.2f, () => $"cycle 6: defeat screen shown {turnPanel.enabled}, alpha {turnPanel.color.a:F2}, playing {Sound(turnPanel.gameObject)}");

        player.GetComponent<PS>().HP = 0;
        EngineLoop.Step();
        Say("HP 0", $"defeat screen shown {hpPanel.enabled}, alpha {hpPanel.color.a:F2}, turn screen playing {Sound(turnPanel.gameObject)}");
        EngineLoop.Run(2.2f);
        Say("2.2 s later", $"defeat screen alpha {hpPanel.color.a:F2}, playing {Sound(hpPanel.gameObject)}");
    }

    static void Build(string scene)
    {
        // Loading destroyed the previous camera, so each scene gets a new one tagged MainCamera,
        // the tag Camera.main searches by.
        camera = Make("Main Camera", 0, 5, -10, "MainCamera");
        camera.AddComponent<Camera>();
        if (scene == "PlayGround")
        {
            // Created only for PlayGround; Build makes no AudioPlayer for later scenes.
            Make("AudioPlayer").AddComponent<AudioPlayer>();
            Make("PlayGround").AddComponent<PlayGround>();
        }
        else if (scene == "Loading")
        {
            SceneLoad sceneLoad = Make("Loading").AddComponent<SceneLoad>();
            progressbar = sceneLoad.progressbar = sceneLoad.gameObject.AddComponent<Slider>();
            sceneLoad.loadtext = sceneLoad.gameObject.AddComponent<Text>();
        }
        else if (scene == "Level")
        {
            BuildLevel();
        }
    }

    static void BuildLevel()
    {
        // AddComponent runs Awake at once, so a script's Awake sees only the components added
        // before it; PS and Player go on first.
        player = Make("Player", 0, 0, 0, "Player");
        player.AddComponent<PS>();
        player.AddComponent<Player>();
        PlayerDirection direction = player.AddComponent<PlayerDirection>();
        DashAttack dash = player.AddComponent<DashAttack>();
        GameObject sword = Make("Sword");
        sword.transform.parent = player.transform;
        weapon = sword.AddComponent<Weapon>();
        weapon.type = Weapon.Type.Melee;
        weapon.meleeArea = sword.AddComponent<BoxCollider>();
        weapon.trailEffect = sword.AddComponent<TrailRenderer>();
        weapon.meleeArea.enabled = weapon.trailEffect.enabled = false;
        // The enemy stands 5 units from the player at the origin, as 3² + 4² = 5².
        GameObject enemy = Make("Enemy", 3, 0, 4, "Enemy");

        dagger = Make("Dagger", 1, 0, 0);
        dagger.AddComponent<Renderer>();
        ArrowShoot arrowShoot = dagger.AddComponent<ArrowShoot>();
        (arrowShoot.throwSound, arrowShoot.hitSound) = (Clip("Throw"), Clip("Hit"));
        bow = Make("Bow");
        bow.AddComponent<Renderer>();
        bow.AddComponent<Bow>();
        potion = Make("Potion", -1, 0, 0);
        potion.AddComponent<Renderer>();
        ThrowPotion throwPotion = potion.AddComponent<ThrowPotion>();
        (throwPotion.player, throwPotion.enemy) = (player.transform, enemy.transform);
        (throwPotion.throwSound, throwPotion.hitSound) = (Clip("Throw"), Clip("Hit"));
        healTarget = Make("Heal target");
        healTarget.AddComponent<Renderer>();
        HealPotion healPotion = Make("HealPotion").AddComponent<HealPotion>();
        (healPotion.targetObject, healPotion.rotationSound) = (healTarget, Clip("Potion"));
        UpParticleControl up = Make("Up particle").AddComponent<UpParticleControl>();
        (upParticle = up.Particle = up.gameObject.AddComponent<ParticleSystem>()).Play();
        up.particleSound = Clip("Particle");
        DownParticleControl down = Make("Down particle").AddComponent<DownParticleControl>();
        downParticle = down.Particle = down.gameObject.AddComponent<ParticleSystem>();
        down.particleSound = Clip("Particle");
        ButtonSound doors = (buttonSound = Make("ButtonSound")).AddComponent<ButtonSound>();
        (doors.DoorOpenSound, doors.DoorBellSound) = (Clip("DoorOpen"), Clip("DoorBell"));

        PlayerHPZero hpZero = Make("HP defeat screen").AddComponent<PlayerHPZero>();
        hpZero.player = player.GetComponent<PS>();
        (hpPanel, hpZero.buttonUI, hpZero.Defeat, hpZero.text, hpZero.button) = DefeatScreen(hpZero.gameObject);
        (hpZero.panel, hpZero.DefeatSound) = (hpPanel, Clip("Defeat"));
        TurnOver turnOver = Make("Turn defeat screen").AddComponent<TurnOver>();
        turnOver.player = player.GetComponent<Player>();
        (turnPanel, turnOver.buttonUI, turnOver.Defeat, turnOver.text, turnOver.button) = DefeatScreen(turnOver.gameObject);
        (turnOver.panel, turnOver.DefeatSound) = (turnPanel, Clip("Defeat"));

        // The buttons that a scene wires to the scripts' public methods.
        Wire("Dash", dash.StartDashAttack);
        Wire("Look", direction.LookAtEnemyOnClick);
        Wire("Heal", healPotion.ShowRotateAndHide);
        Wire("Up particle", up.PlayParticle);
        Wire("Swing", weapon.Use);
        Wire("Door open", doors.PlayDoorOpenSoundSound);
        Wire("Door bell", doors.PlayDoorBellSoundSound);
        // AudioPlayer.instance is read when the button is clicked, not when it is wired, so these
        // buttons use whichever instance exists at that moment.
        Wire("Sound Hit", () => AudioPlayer.instance.PlaySound("Hit"));
        Wire("Sound Missing", () => AudioPlayer.instance.PlaySound("Missing"));
        // Turn is not wired here: clicking it runs only the listeners already on TurnOver's own
        // button.
        buttons["Turn"] = turnOver.button;
    }

    static (Image, Image, Image, Text, Button) DefeatScreen(GameObject screen)
    {
        return (screen.AddComponent<Image>(), screen.AddComponent<Image>(), screen.AddComponent<Image>(),
            screen.AddComponent<Text>(), screen.AddComponent<Button>());
    }

    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        GameObject gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    /// <summary>
    /// First throws InvalidOperationException when no clip has that name, so a missing audio file
    /// stops the build.
    /// </summary>
    static AudioClip Clip(string name) => clips.First(c => c.name == name);

    static void Wire(string name, UnityAction action)
    {
        buttons[name] = Make(name + " button").AddComponent<Button>();
        buttons[name].onClick.AddListener(action);
    }

    /// <summary>
    /// Goes through EngineLoop.Click, so a disabled or non-interactable button does nothing, yet
    /// the wait and the print still happen.
    /// </summary>
    static void Click(string name, float seconds, Func<string> result)
    {
        EngineLoop.Click(buttons[name]);
        EngineLoop.Run(seconds);
        Say("Click " + name, result());
    }

    /// <summary>
    /// Needs a Renderer on the object; without one, GetComponent gives null and this throws.
    /// </summary>
    static string Shown(GameObject gameObject) => gameObject.GetComponent<Renderer>().enabled ? "yes" : "no";

    static string Sound(GameObject gameObject)
    {
        // Searches the object and its children and keeps only playing sources; a source here plays
        // only with a clip set, so each one read has a clip.name.
        string[] playing = gameObject.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
        return playing.Length == 0 ? "nothing" : string.Join(", ", playing);
    }

    static void Say(string step, string what) => Console.WriteLine($"{step,-20} {what}");
}
