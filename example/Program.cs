// The start. Unity isn't here, so this does the engine's part: it builds a small level as a scene
// would, then runs frames and holds keys as a player would, until the enemy ahead dies.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Both stay null until the sceneLoaded handler below fills them, and every later line reads them.
GameObject player = null, enemy = null;
SceneManager.scenesInBuild.Add("Level_1");
SceneManager.sceneLoaded += scene => (player, enemy) = (BuildPlayer(), BuildEnemy());
// The next line already reads enemy, so the scene has to load and the handler has to run before
// this call returns, not at the end of a frame.
SceneManager.LoadScene("Level_1");

var vitals = enemy.GetComponent<EnemyVitals>();
Console.WriteLine($"Loaded {SceneManager.GetActiveScene().name}: an enemy stands {Distance()} units ahead.");
// Half a second of 0.02 s frames, about 25, lets each component's Start run before any key is
// pressed.
Run(0.5f);
Press(KeyCode.Alpha1);
Console.WriteLine($"Pressed 1: the pistol is in hand ({player.GetComponent<HandsController>().handBools.hasM1911}).");
Input.Hold(KeyCode.Mouse1);
Run(0.1f);
Console.WriteLine("Holding the right mouse button to aim; the enemy comes on.");
// The loop fires at most twelve shots, the 12 rounds given in BuildPlayer, and ends early once the
// enemy is dead.
for (int shot = 0; shot < 12 && !vitals.isDead; shot++)
{
    Press(KeyCode.Mouse0);
    Console.WriteLine($"Shot {shot + 1}: {InventoryManager.Instance.currentPistolAmmo} rounds left, enemy health {vitals.currentHealth} at {Distance()} units.");
    // Half a second between shots, the same as the pistol's m1911FireRate of 0.5f.
    Run(0.5f);
}
Console.WriteLine(vitals.isDead ? "The enemy is dead." : "The enemy still stands.");
Console.WriteLine($"Player health {VitalsController.Instance.playerHealth}, sanity {VitalsController.Instance.playerSanity}.");
return vitals.isDead ? 0 : 1;

string Distance() => Vector3.Distance(player.transform.position, enemy.transform.position).ToString("F1");

void Run(float seconds)
{
    // The float sum of 0.02 steps decides the count, so a run may take one frame more than seconds
    // / 0.02.
    for (float t = 0f; t < seconds; t += 0.02f) Engine.Frame(0.02f);
}

void Press(KeyCode key)
{
    // Two frames: in the first, Input.BeginFrame finds the key held but not held the frame before,
    // so GetKeyDown(key) is true; after the release, the second frame gives GetKeyUp(key).
    Input.Hold(key);
    Engine.Frame(0.02f);
    Input.Release(key);
    Engine.Frame(0.02f);
}

// Objects are built inactive, so every component has its Inspector values before it wakes.
GameObject Make(string name, string tag, Vector3 position, GameObject parent = null)
{
    var go = new GameObject(name) { tag = tag };
    // Roots start inactive and children start active, so each child wakes together with its root
    // when that root is switched on.
    go.SetActive(parent != null);
    if (parent != null) go.transform.parent = parent.transform;
    go.transform.position = position;
    return go;
}

GameObject BuildPlayer()
{
    // It is made directly rather than through Make, so it is active at once; VitalsController's
    // Start reads its Instance.
    new GameObject("Scene Transition").AddComponent<SceneTransitionManager>();
    var go = Make("Player", "Player", Vector3.zero);
    go.AddComponent<CapsuleCollider>().center = Vector3.up;
    var camera = Make("Camera", "Untagged", new Vector3(0f, 1.6f, 0f), go).AddComponent<Camera>();
    var controls = go.AddComponent<ControlsManager>();
    go.AddComponent<VitalsController>();
    var hands = go.AddComponent<HandsController>();
    var body = go.AddComponent<PlayerController>();
    var animator = go.AddComponent<Animator>();
    var audio = go.AddComponent<AudioSource>();

    var equip = go.AddComponent<EquipManager>();
    equip.ownedWeapons.ownsPistol = true;
    (equip.controls, equip.handsController, equip.playerController, equip.playerAnimator) = (controls, hands, body, animator);
    (equip.audioSource, equip.equipAudio) = (audio, new AudioClip { name = "Equip" });

    var gun = go.AddComponent<FirearmController>();
    // ~0 sets every bit, so the gun's raycasts may hit every layer.
    gun.raycastLayers = ~0;
    (gun.playerTransform, gun.handPosition, gun.mainCamera) = (go.transform, camera.transform, camera);
    (gun.playerController, gun.handsController, gun.controlsManager, gun.playerAnimator) = (body, hands, controls, animator);
    var pistol = gun.FirearmData.M1911;
    (pistol.m1911Damage, pistol.m1911Range, pistol.m1911HitForce, pistol.m1911FireRate) = (25f, 50f, 5f, 0.5f);
    pistol.m1911MuzzleFlash = Make("Muzzle Flash", "Untagged", camera.transform.position, camera.gameObject);
    pistol.m1911MuzzleFlash.SetActive(false);
    pistol.m1911Fire = new GameObject("Pistol Shot");
    gun.FirearmData.emptyGun = new GameObject("Empty Click");
    gun.bloodImpactEffect = new GameObject("Blood Impact");

    go.AddComponent<InventoryManager>().currentPistolAmmo = 12;
    var death = go.AddComponent<DeathController>();
    (death.audioSource, death.playerAnimator, death.deathUI, death.respawnScene) = (audio, animator, new GameObject("Death Menu"), "Level_1");
    death.deathUI.SetActive(false);
    go.SetActive(true);
    return go;
}

GameObject BuildEnemy()
{
    // The enemy stands ten units straight ahead of the player at the origin, inside the aggroRange
    // of 12 set below, so the first distance printed is 10.0.
    var go = Make("Enemy", "Enemy", new Vector3(0f, 0f, 10f));
    var bodyCollider = go.AddComponent<CapsuleCollider>();
    bodyCollider.center = Vector3.up;
    // The head is its own collider, a 0.2-radius sphere near the top of the body, so EnemyVitals
    // is handed separate body and head colliders.
    var head = Make("Head", "Enemy", new Vector3(0f, 1.85f, 10f), go);
    var headCollider = head.AddComponent<SphereCollider>();
    headCollider.radius = 0.2f;

    var controller = go.AddComponent<EnemyController>();
    controller.aggroRange = 12f;
    controller.enemyAnimator = go.AddComponent<Animator>();
    var vitals = go.AddComponent<EnemyVitals>();
    (vitals.bodyCollider, vitals.headCollider) = (bodyCollider, headCollider);
    var death = go.GetComponent<EnemyDeathController>();
    death.chestRigidbody = Make("Chest", "Untagged", new Vector3(0f, 1.3f, 10f), go).AddComponent<Rigidbody>();
    (death.enemyHead, death.headlessBlood, death.neckPos) = (head, Make("Blood", "Untagged", head.transform.position, go), head.transform);
    go.SetActive(true);
    return go;
}
