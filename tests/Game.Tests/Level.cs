/*
 * Static helpers build a test level from plain objects and drive the engine frame by frame for the
 * game's tests. Load resets the engine and opens the first listed scene, so each test calls it
 * before building anything. Make, Zone, Player, Armed and Enemy then create and wire objects as a
 * scene and its Inspector values would. Run and Press advance time in fixed 0.05-second frames,
 * while Log and Spawned let a test read console output and find instantiated copies. Armed builds
 * on Player and reads the player's first child as its camera.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a level's objects as a scene and its Inspector values would, and runs its frames.
/// </summary>
static class Level
{
    /// <summary>
    /// Clears the engine, lists the given scenes in build order (Level_1 alone when none are given)
    /// and opens the first. A list index such as a door's scene ID 1 then names the second entry.
    /// </summary>
    public static void Load(params string[] scenes)
    {
        Engine.Clear();
        SceneManager.scenesInBuild.AddRange(scenes.Length > 0 ? scenes : new[] { "Level_1" });
        SceneManager.LoadScene(SceneManager.scenesInBuild[0]);
    }

    public static GameObject Make(string name = "Object", float x = 0f, float y = 0f, float z = 0f, string tag = "Untagged", GameObject parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Advances the engine in 0.05-second frames for about the given time: Run(2f) gives 40 frames,
    /// Run(0.1f) two, any positive time under 0.05 one, and zero none. The 1e-4 margin stops
    /// rounding in the running float sum from adding an extra frame when seconds is a multiple of
    /// 0.05.
    /// </summary>
    public static void Run(float seconds)
    {
        for (float t = 0f; t < seconds - 1e-4f; t += 0.05f) Engine.Frame(0.05f);
    }

    /// <summary>
    /// Holds a key for one frame and releases it in a second, so each press takes 0.1 seconds of
    /// game time. The weapon tests count that time against fire rates and shove lengths.
    /// </summary>
    public static void Press(KeyCode key)
    {
        Input.Hold(key);
        Engine.Frame(0.05f);
        Input.Release(key);
        Engine.Frame(0.05f);
    }

    public static AudioClip Clip(string name) => new AudioClip { name = name };
    public static AudioSource Audio() => Make("Audio").AddComponent<AudioSource>();
    /// <summary>
    /// Matches only copies, which carry the source's name plus (Clone), so the object Make created
    /// never counts.
    /// </summary>
    public static bool Spawned(string name) => Engine.Objects.Any(go => go.name == name + "(Clone)");

    public static BoxCollider Zone(GameObject go, float size = 2f)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.isTrigger = true;
        return box;
    }

    /// <summary>
    /// Runs the action while Console output goes to a buffer and returns what was written. The old
    /// writer is restored in a finally block, so an action that throws does not leave later tests
    /// writing into the buffer.
    /// </summary>
    public static string Log(Action action)
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// The player, tagged Player, with a body, a camera at eye height and its vitals.
    /// </summary>
    public static GameObject Player(float z = 0f)
    {
        Make("Scene Transition").AddComponent<SceneTransitionManager>();
        var player = Make("Player", 0f, 0f, z, "Player");
        player.AddComponent<CapsuleCollider>().center = Vector3.up;
        // The camera must stay the player's first child, because Armed takes GetChild(0) as both
        // its hand position and its camera.
        Make("Camera", 0f, 1.4f, z, parent: player).AddComponent<Camera>();
        player.AddComponent<ControlsManager>();
        player.AddComponent<VitalsController>();
        return player;
    }

    /// <summary>
    /// The player with hands, the four weapons' data, an inventory and ammo; it owns no weapon yet.
    /// </summary>
    public static FirearmController Armed()
    {
        var player = Player();
        var camera = player.transform.GetChild(0);
        var gun = player.AddComponent<FirearmController>();
        // Tuple elements are evaluated left to right, so in each pair below AddComponent runs
        // before the matching GetComponent, and the equip manager and firearm controller share one
        // hands controller and one player controller. ~0 sets every layer bit, so shots can hit
        // any layer.
        var equip = player.AddComponent<EquipManager>();
        (equip.controls, gun.controlsManager) = (ControlsManager.Instance, ControlsManager.Instance);
        (equip.handsController, gun.handsController) = (player.AddComponent<HandsController>(), player.GetComponent<HandsController>());
        (equip.playerController, gun.playerController) = (player.AddComponent<PlayerController>(), player.GetComponent<PlayerController>());
        (equip.audioSource, equip.equipAudio, gun.playerAnimator) = (player.AddComponent<AudioSource>(), Clip("Equip"), player.AddComponent<Animator>());
        (gun.raycastLayers, gun.playerTransform, gun.handPosition, gun.mainCamera) = (~0, player.transform, camera, camera.GetComponent<Camera>());
        // The M1911 values set the pistol tests' numbers: 25 damage leaves 75 after a body shot
        // and 50 after a doubled headshot, the 0.5 fire rate needs half a second between shots,
        // and the hit force of 5 matches the pushed bodies' velocity of 5.
        var data = gun.FirearmData;
        (data.M1911.m1911Damage, data.M1911.m1911Range, data.M1911.m1911FireRate) = (25f, 50f, 0.5f);
        (data.M1911.m1911HitForce, data.M1911.m1911MuzzleFlash, data.M1911.m1911Fire) = (5f, Make("Flash"), Make("Pistol Shot"));
        (data.SnubNose.snubNoseDamage, data.SnubNose.snubNoseRange, data.SnubNose.snubNoseMuzzleFlash, data.SnubNose.snubNoseFire) = (10f, 50f, Make(), Make());
        (data.Mossberg88.mossberg88Damage, data.Mossberg88.mossberg88Range, data.Mossberg88.mossberg88MuzzleFlash, data.Mossberg88.mossberg88Fire) = (10f, 50f, Make(), Make());
        (data.Flamethrower.flamethrowerDamage, data.Flamethrower.fireEffect) = (10f, Make("Flame"));
        (data.emptyGun, gun.bloodImpactEffect) = (Make("Empty Click"), Make("Blood Impact"));
        var inventory = player.AddComponent<InventoryManager>();
        (inventory.currentPistolAmmo, inventory.currentRevolverAmmo, inventory.currentShotgunAmmo, inventory.currentFlamethrowerAmmo) = (12, 6, 6, 10);
        return gun;
    }

    /// <summary>
    /// An enemy tagged Enemy, its body up to 1.5 with a head above it, able to burn and ragdoll.
    /// Built inactive, so its scripts wake with their Inspector values.
    /// </summary>
    public static EnemyVitals Enemy(float z, EnemyController.EnemyStage stage = EnemyController.EnemyStage.Stage1)
    {
        var enemy = Make("Enemy", 0f, 0f, z, "Enemy");
        enemy.SetActive(false);
        var body = enemy.AddComponent<CapsuleCollider>();
        body.center = new Vector3(0f, 0.5f, 0f);
        // The head is a child, also tagged Enemy, centred at 1.8 with radius 0.25, so it spans
        // 1.55 to 2.05. A camera at 1.8 aims into it, while the eye height of 1.4 meets the body.
        var head = Make("Head", 0f, 1.8f, z, "Enemy", enemy);
        head.AddComponent<SphereCollider>().radius = 0.25f;

        var controller = enemy.AddComponent<EnemyController>();
        (controller.currentStage, controller.enemyAnimator, controller.vocalAudioSource) = (stage, enemy.AddComponent<Animator>(), enemy.AddComponent<AudioSource>());
        var sounds = new EnemyController.EnemyAudioSet { death = Clip("Death"), stagger = Clip("Stagger"), attack = Clip("Attack"), scream = Clip("Scream") };
        (controller.stage1Audio, controller.stage2Audio, controller.stage3Audio) = (sounds, sounds, sounds);
        var vitals = enemy.AddComponent<EnemyVitals>();
        (vitals.bodyCollider, vitals.headCollider) = (body, head.GetComponent<SphereCollider>());
        // An EnemyDeathController is expected to be on the enemy by now; this method adds none
        // itself.
        var death = enemy.GetComponent<EnemyDeathController>();
        (death.enemyHead, death.headlessBlood, death.neckPos) = (head, Make("Blood", parent: enemy), head.transform);
        death.chestRigidbody = Make("Chest", 0f, 1f, z, parent: enemy).AddComponent<Rigidbody>();
        death.ragdollRigidbodies = new[] { death.chestRigidbody };
        death.piecePrefabs.Add(Make("Gore", 0f, -50f, 0f).AddComponent<Rigidbody>());
        (death.burnController = enemy.AddComponent<BurnController>()).burnEffect = Make("Fire", parent: enemy);
        enemy.SetActive(true);
        return vitals;
    }
}
