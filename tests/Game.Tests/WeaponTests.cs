/*
 * Tests of the player's weapons build an armed player with Level.Armed, give it every weapon
 * through Holding, and fire by holding mouse buttons across engine frames. Aim holds the right
 * button and leaves it held, and shots count only while it is down. Level.Press adds 0.1 seconds
 * per press, which the tests count against the pistol's 0.5-second fire rate and the one-second
 * shove. Damage checks rest on the values Armed sets, such as 25 per pistol shot, and on the
 * heights of Level.Enemy's body and head.
 */
using UnityEngine;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// Loads the scene, arms the player, marks all four weapons as owned and presses the key that
    /// equips one, so the weapon is in hand 0.1 seconds into the test.
    /// </summary>
    static FirearmController Holding(KeyCode weapon, string scene = "Level_1")
    {
        Level.Load(scene);
        var gun = Level.Armed();
        var owned = gun.GetComponent<EquipManager>().ownedWeapons;
        (owned.ownsPistol, owned.ownsRevolver, owned.ownsShotgun, owned.ownsFlamethrower) = (true, true, true, true);
        Level.Press(weapon);
        return gun;
    }

    /// <summary>
    /// Holds the aim button without releasing it, so every later frame of the test is aimed.
    /// </summary>
    static void Aim()
    {
        Input.Hold(KeyCode.Mouse1);
        Engine.Frame(0.05f);
    }

    [Fact]
    public void CrosshairShowsInteractOnTaggedObjectsAndSwapsWhenAiming()
    {
        Level.Load();
        var player = Level.Player();
        var crosshair = Level.Make("HUD").AddComponent<CrosshairController>();
        (crosshair.normalCrosshair, crosshair.aimCrosshair, crosshair.interactCrosshair) = (Level.Make(), Level.Make(), Level.Make());
        (crosshair.handsController, crosshair.mainCamera) = (player.AddComponent<HandsController>(), player.transform.GetChild(0).GetComponent<Camera>());
        crosshair.interactCrosshair.SetActive(false);
        // The item sits 3 ahead at the camera's eye height of 1.4, straight in front of it.
        var item = Level.Make("Key", 0f, 1.4f, 3f, "Item");
        item.AddComponent<BoxCollider>();
        Engine.Frame(0.05f);
        // Looking at an Item-tagged collider shows the interact crosshair alongside the normal
        // one.
        Assert.True(crosshair.interactCrosshair.activeSelf && crosshair.normalCrosshair.activeSelf && !crosshair.aimCrosshair.activeSelf);

        item.tag = "Untagged";
        Engine.Frame(0.05f);
        Assert.False(crosshair.interactCrosshair.activeSelf);
        Aim();
        Assert.True(crosshair.aimCrosshair.activeSelf && !crosshair.normalCrosshair.activeSelf);
        item.tag = "Item";
        Engine.Frame(0.05f);
        // An inactive item no longer counts, even while it is tagged.
        item.SetActive(false);
        Engine.Frame(0.05f);
        Assert.False(crosshair.interactCrosshair.activeSelf);
    }

    [Fact]
    public void SwapKeysEquipOnlyOwnedWeapons()
    {
        Level.Load();
        var equip = Level.Armed().GetComponent<EquipManager>();
        var hands = equip.handsController.handBools;
        (equip.ownedWeapons.ownsPistol, equip.ownedWeapons.ownsShotgun) = (true, true);
        // Keys 1 and 3 pick the pistol and then the shotgun, both owned, and each plays an equip
        // sound.
        Level.Press(KeyCode.Alpha1);
        Level.Press(KeyCode.Alpha3);
        Assert.Equal((false, false, false, true, false), (hands.hasNothing, hands.hasM1911, hands.hasSnubNose, hands.hasMossberg88, hands.hasFlamethrower));
        Assert.Equal(Equipped.Mossberg88, equip.currentlyEquipped);
        Assert.Equal(2, equip.audioSource.played.Count);

        // Keys 2 and 4 select weapons that are not owned, so nothing changes and no sound plays.
        Level.Press(KeyCode.Alpha2);
        Level.Press(KeyCode.Alpha4);
        Assert.True(hands.hasMossberg88);
        Assert.Equal(Equipped.Mossberg88, equip.currentlyEquipped);
        Assert.Equal(2, equip.audioSource.played.Count);
    }

    [Fact]
    public void AimedShotSpendsARoundAndHurtsTheEnemy()
    {
        var gun = Holding(KeyCode.Alpha1);
        var enemy = Level.Enemy(5f);
        Aim();
        Input.Hold(KeyCode.Mouse0);
        // One aimed frame with the fire button down spends a round and deals 25, taking the enemy
        // to 75.
        Engine.Frame(0.05f);
        Assert.Equal(11, InventoryManager.Instance.currentPistolAmmo);
        Assert.Equal(75f, enemy.currentHealth);
        Assert.True(Level.Spawned("Pistol Shot") && Level.Spawned("Blood Impact"));
        Assert.True(gun.FirearmData.M1911.m1911MuzzleFlash.activeSelf);
        // The muzzle flash shows for the shot and is hidden again within 0.2 seconds.
        Level.Run(0.2f);
        Assert.False(gun.FirearmData.M1911.m1911MuzzleFlash.activeSelf);
    }

    [Fact]
    public void HeadshotDoublesTheDamage()
    {
        var gun = Holding(KeyCode.Alpha1);
        var enemy = Level.Enemy(5f);
        // Raising the camera to 1.8 aims at the centre of the head instead of the body.
        gun.mainCamera.transform.position = new Vector3(0f, 1.8f, 0f);
        Aim();
        Level.Press(KeyCode.Mouse0);
        // Doubling 25 takes 50 off, leaving 50.
        Assert.Equal(50f, enemy.currentHealth);
        Assert.True(enemy.isHeadshotKill);
    }

    [Fact]
    public void ShotsPushBodiesAndBreakDestructables()
    {
        Holding(KeyCode.Alpha1);
        var crate = Level.Make("Crate", 0f, 1f, 5f, "Destructable");
        crate.AddComponent<BoxCollider>();
        var pushed = crate.AddComponent<Rigidbody>();
        var debris = crate.AddComponent<BreakController>();
        debris.audioPrefab = Level.Make("Crash");
        var barrel = Level.Make("Barrel", 0f, 1f, 8f);
        barrel.AddComponent<BoxCollider>();
        var rolled = barrel.AddComponent<Rigidbody>();
        Aim();
        // The shot along z gives the crate's body a velocity of 5, the hit force, then destroys
        // the crate and spawns its crash sound.
        Level.Press(KeyCode.Mouse0);
        Assert.Equal(new Vector3(0f, 0f, 5f), pushed.velocity);
        Assert.True(crate == null && Level.Spawned("Crash"));

        // Waiting 0.5 seconds clears the fire rate before the next shot.
        Level.Run(0.5f);
        Level.Press(KeyCode.Mouse0);
        Assert.Equal(new Vector3(0f, 0f, 5f), rolled.velocity);
        // The barrel is pushed the same way but survives, because it lacks the Destructable tag.
        Assert.True(barrel != null);

        // The barrel is hidden so the next shot reaches the lamp 11 ahead.
        barrel.SetActive(false);
        var lamp = Level.Make("Lamp", 0f, 1f, 11f, "Destructable");
        lamp.AddComponent<BoxCollider>();
        var prop = lamp.AddComponent<PropDamage>();
        (prop.damageThreshold, prop.fixedPrefab, prop.brokenPrefab) = (25f, Level.Make(), Level.Make());
        var glass = lamp.AddComponent<WindowController>();
        (glass.fixedPrefab, glass.brokenPrefab, glass.freezeTrigger, glass.windowAudio) = (Level.Make(), Level.Make(), Level.Make(), Level.Audio());
        Level.Run(0.5f);
        // With both scripts on the lamp, 25 damage meets the prop's threshold of 25, and only the
        // prop is expected to break.
        Level.Press(KeyCode.Mouse0);
        Assert.True(prop.isBroken && !glass.isBroken);
        // Once the prop script is gone, the window script takes the hit.
        Object.Destroy(prop);
        Level.Run(0.5f);
        Level.Press(KeyCode.Mouse0);
        Assert.True(glass.isBroken);
    }

    [Fact]
    public void FireRateAmmoAndAimingGateShots()
    {
        Holding(KeyCode.Alpha1);
        var inventory = InventoryManager.Instance;
        // Without aiming, the press fires nothing.
        Level.Press(KeyCode.Mouse0);
        Assert.Equal(12, inventory.currentPistolAmmo);
        Aim();
        Level.Press(KeyCode.Mouse0);
        // The second press comes 0.1 seconds after the first, inside the 0.5-second fire rate, so
        // only one round is spent.
        Level.Press(KeyCode.Mouse0);
        Assert.Equal(11, inventory.currentPistolAmmo);
        // After half a second more, the next press fires.
        Level.Run(0.5f);
        Level.Press(KeyCode.Mouse0);
        Assert.Equal(10, inventory.currentPistolAmmo);

        inventory.currentPistolAmmo = 0;
        Level.Run(0.5f);
        Assert.False(Level.Spawned("Empty Click"));
        // With no ammo, nothing clicks until fire is pressed. Pressing it then spawns the empty
        // click instead of a shot and leaves the count at 0.
        Level.Press(KeyCode.Mouse0);
        Assert.True(Level.Spawned("Empty Click"));
        Assert.Equal(0, inventory.currentPistolAmmo);
    }

    [Fact]
    public void AmmoIsEndlessInTheSampleScene()
    {
        // In SampleScene the shot is expected to spawn without spending a round.
        Holding(KeyCode.Alpha1, "SampleScene");
        Aim();
        Level.Press(KeyCode.Mouse0);
        Assert.True(Level.Spawned("Pistol Shot"));
        Assert.Equal(12, InventoryManager.Instance.currentPistolAmmo);
    }

    [Fact]
    public void ShoveStunsALivingEnemyAheadAndLocksForASecond()
    {
        var gun = Holding(KeyCode.Alpha1);
        var enemy = Level.Enemy(4f);
        var controller = enemy.GetComponent<EnemyController>();
        // Space shoves the enemy 4 ahead: it is stunned and the shove animation runs.
        Level.Press(KeyCode.Space);
        Assert.True(controller.isStunned && gun.isMeleeAttacking && gun.playerAnimator.GetBool("isShoving"));

        Aim();
        // Firing during the shove spends nothing.
        Level.Press(KeyCode.Mouse0);
        Assert.Equal(12, InventoryManager.Instance.currentPistolAmmo);
        // A second later the shove is over and firing works again.
        Level.Run(1f);
        Assert.False(gun.isMeleeAttacking || gun.playerAnimator.GetBool("isShoving"));
        Level.Press(KeyCode.Mouse0);
        Assert.Equal(11, InventoryManager.Instance.currentPistolAmmo);
    }

    [Fact]
    public void ShoveLeavesADeadEnemyAlone()
    {
        Holding(KeyCode.Alpha1);
        var enemy = Level.Enemy(4f);
        Engine.Frame(0.05f);
        enemy.isDead = true;
        Level.Press(KeyCode.Space);
        // A dead enemy is not stunned by the shove.
        Assert.False(enemy.GetComponent<EnemyController>().isStunned);
    }

    // Aims the flamethrower at an enemy 12 ahead, whose own burn deals nothing, and holds fire.
    static EnemyVitals Flaming(int fuel)
    {
        Holding(KeyCode.Alpha4);
        var enemy = Level.Enemy(12f);
        // With burn damage at zero, only the flamethrower's own ticks change the enemy's health.
        enemy.GetComponent<BurnController>().damagePerSecond = 0f;
        InventoryManager.Instance.currentFlamethrowerAmmo = fuel;
        Aim();
        Input.Hold(KeyCode.Mouse0);
        // By the end of this frame one tick has already happened.
        Engine.Frame(0.05f);
        return enemy;
    }

    [Fact]
    public void FlamethrowerTicksFuelDamageAndFireUntilReleased()
    {
        var enemy = Flaming(10);
        var gun = Object.FindObjectOfType<FirearmController>();
        Assert.True(gun.FirearmData.Flamethrower.fireEffect.activeSelf);
        // The first frame spends one fuel and deals 10: fuel goes from 10 to 9 and health to 90.
        Assert.Equal((9, 90f), (InventoryManager.Instance.currentFlamethrowerAmmo, enemy.currentHealth));
        Assert.True(enemy.GetComponent<BurnController>().isOnFire);
        // Another half second gives one more tick, leaving 8 fuel and 80 health.
        Level.Run(0.5f);
        Assert.Equal((8, 80f), (InventoryManager.Instance.currentFlamethrowerAmmo, enemy.currentHealth));

        Input.Release(KeyCode.Mouse0);
        // After release the flame goes out, and no more fuel is spent or damage dealt.
        Level.Run(1f);
        Assert.False(gun.FirearmData.Flamethrower.fireEffect.activeSelf);
        Assert.Equal((8, 80f), (InventoryManager.Instance.currentFlamethrowerAmmo, enemy.currentHealth));
    }

    [Fact]
    public void FlamethrowerStopsWhenItRunsDry()
    {
        var enemy = Flaming(2);
        // Starting from 2 fuel, the flame runs down to 0 and goes out, and health is expected to
        // stay at the 90 left by the first tick.
        Level.Run(1f);
        Assert.False(Object.FindObjectOfType<FirearmController>().FirearmData.Flamethrower.fireEffect.activeSelf);
        Assert.Equal((0, 90f), (InventoryManager.Instance.currentFlamethrowerAmmo, enemy.currentHealth));
    }

    [Fact]
    public void FlashlightKeySwitchesTheLightAndItKeepsPointingAtItsTarget()
    {
        Level.Load();
        Level.Player();
        var flashlight = Level.Make("Flashlight").AddComponent<FlashlightController>();
        (flashlight.bodyLight, flashlight.theLight, flashlight.theTarget) = (Level.Make("Beam"), Level.Make("Lamp").transform, Level.Make("Target", 3f, 0f, 4f).transform);
        (flashlight.clickAudio, flashlight.controlsManager) = (Level.Audio(), ControlsManager.Instance);
        flashlight.clickAudio.clip = Level.Clip("Click");
        // The target at (3, 0, 4), seen from the lamp at the origin, gives the unit direction
        // (0.6, 0, 0.8): 3 and 4 over their length of 5.
        Level.Press(KeyCode.F);
        Assert.True(flashlight.isOn && flashlight.bodyLight.activeSelf);
        Assert.Equal(new Vector3(0.6f, 0f, 0.8f), flashlight.theLight.forward);
        // Each switch plays the click, two in all.
        Level.Press(KeyCode.F);
        Assert.False(flashlight.isOn || flashlight.bodyLight.activeSelf);
        Assert.Equal(2, flashlight.clickAudio.played.Count);
    }
}
