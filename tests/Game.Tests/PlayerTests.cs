/*
 * Tests of the player's systems drive game speed, vitals zones, death and respawn, the sound
 * emitter, sanity swaps and the scene timer through Level's helpers and engine frames. Each test
 * loads a fresh level, builds only what it needs, advances time and checks state. Frame counts are
 * chosen so each check falls on a known side of a timer, such as 3.4 against 3.6 seconds for the
 * death menu. Dying wires a DeathController as the player prefab holds it, and the respawn tests
 * hook sceneLoaded to rebuild the player on every load.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void MouseWheelStepsGameSpeedAndQuittingRestoresIt()
    {
        Level.Load();
        var text = Level.Make().AddComponent<TextMeshProUGUI>();
        text.gameObject.AddComponent<AdjustTimeScale>();
        // One wheel step down from 1 gives 0.9, and the physics step scales with it: 0.02 × 0.9 =
        // 0.018.
        Input.SetAxis("Mouse ScrollWheel", -1f);
        Engine.Frame(0.05f);
        Assert.Equal(0.9f, Time.timeScale, 4);
        Assert.Equal(0.018f, Time.fixedDeltaTime, 4);
        Assert.Equal("Time Scale : 0.9", text.text);

        // Quitting puts back the normal speed and the 0.02 physics step.
        Engine.Quit();
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
    }

    [Fact]
    public void GameSpeedStepsUpOnlyBelowOneAndDownOnlyFromPointTwo()
    {
        Level.Load();
        Level.Make().AddComponent<AdjustTimeScale>();
        // Scrolling up at full speed leaves the speed at 1.
        Input.SetAxis("Mouse ScrollWheel", 1f);
        Engine.Frame(0.05f);
        Assert.Equal(1f, Time.timeScale);

        Time.timeScale = 0.2f;
        Input.SetAxis("Mouse ScrollWheel", -1f);
        Engine.Frame(0.05f);
        Assert.Equal(0.1f, Time.timeScale, 4);
        // A further frame is expected to leave 0.1 in place, so the speed does not drop below it.
        Engine.Frame(0.05f);
        Assert.Equal(0.1f, Time.timeScale, 4);
    }

    [Fact]
    public void ZoneChangesVitalsAtItsRatePerSecond()
    {
        Level.Load();
        Level.Player();
        var zone = Level.Make("Gas").AddComponent<AdjustVitals>();
        // A 4-wide zone at the origin covers the player standing there.
        Level.Zone(zone.gameObject, 4f);
        (zone._Health.makeDamage, zone.decreaseValue) = (true, 5f);
        // Two seconds at 5 per second from 100 leaves about 90, within the accepted range of 90 to
        // 91.
        Level.Run(2f);
        Assert.InRange(VitalsController.Instance.playerHealth, 90f, 91f);

        (zone._Health.makeDamage, zone._Tempurature.makeCold) = (false, true);
        // With damage off and cold on, one second lowers the temperature by about 5.
        Level.Run(1f);
        Assert.InRange(VitalsController.Instance.playerTempurature, -5f, -4.5f);
    }

    [Fact]
    public void DeathZoneFlagsItsTypeAndTakesAHundredHealth()
    {
        Level.Load();
        DeathController death = Dying(Level.Player());
        var zone = Level.Make("Furnace").AddComponent<AdjustVitals>();
        zone._Death.makeDieBurning = true;
        Level.Zone(zone.gameObject);
        // Two frames are enough for the zone to flag a burning death and take all 100 health.
        Level.Run(0.1f);
        Assert.True(death.DeathTypes.burn);
        Assert.Equal(0f, VitalsController.Instance.playerHealth);
    }

    [Fact]
    public void ZoneSetsEnemiesOnFireAndAZoneWithNoFlagLogsItsQuestion()
    {
        Level.Load();
        Level.Player();
        var enemy = Level.Enemy(10f);
        // Neither zone has a flag set. The one at the enemy is still expected to set it on fire,
        // while the one at the player only logs its question and leaves health at 100.
        Level.Zone(Level.Make("Lava", 0f, 0f, 10f).AddComponent<AdjustVitals>().gameObject);
        Level.Zone(Level.Make("Nothing").AddComponent<AdjustVitals>().gameObject);
        string log = Level.Log(() => Level.Run(0.1f));
        Assert.True(enemy.GetComponent<BurnController>().isOnFire);
        Assert.Contains("What was this trigger supposed to do again?", log);
        Assert.Equal(100f, VitalsController.Instance.playerHealth);
        // After 1.1 seconds in all, the burning enemy is expected to be down to 30.
        Level.Run(1f);
        Assert.Equal(30f, enemy.currentHealth);
    }

    // The player's death wiring, as the player prefab holds it.
    static DeathController Dying(GameObject player)
    {
        var death = player.AddComponent<DeathController>();
        (death.deathUI, death.respawnScene, death.audioSource) = (Level.Make("Death Menu"), "Level_1", Level.Audio());
        // The menu starts hidden so the tests can see the death show it.
        death.deathUI.SetActive(false);
        death.GoreAudio = new DeathController.GoreClips { dieAudio = Level.Clip("Die"), decapitateAudio = Level.Clip("Neck"), burnAudio = Level.Clip("Burn") };
        (death.GoreSettings.playerHead, death.GoreSettings.headlessBlood, death.GoreSettings.burnEffect) = (Level.Make("Head"), Level.Make("Blood"), Level.Make("Fire"));
        death.playerAnimator = player.AddComponent<Animator>();
        death.playerAnimator.layerNames.AddRange(new[] { "Torso Layer", "Injured Torso Layer" });
        // Layer 1 starts at full weight so the death test can see it drop to 0.
        death.playerAnimator.SetLayerWeight(1, 1f);
        // The death test checks that this hands controller is disabled.
        death.playerScripts.Add(player.AddComponent<HandsController>());
        return death;
    }

    [Fact]
    public void DeathShowsTheMenuAndRespawnCarriesHealthPlusAHundred()
    {
        // MainMenuScene is listed second so that QuitScene has a scene to load.
        Level.Load("Level_1", "MainMenuScene");
        DeathController death = Dying(Level.Player());
        // Every scene load rebuilds the player, as the scene's own objects would.
        SceneManager.sceneLoaded += scene => Level.Player();
        Engine.Frame(0.05f);
        // 120 damage from 100 leaves -20, which the respawn turns into 80 by adding 100.
        VitalsController.Instance.TakeDamage(120f);
        // At 3.4 seconds the death has played out but the menu is still hidden; by 3.6 it shows
        // and frees the cursor.
        Level.Run(3.4f);
        Assert.False(death.playerScripts[0].enabled);
        Assert.Equal(new[] { "Die" }, death.audioSource.played.ConvertAll(c => c.name));
        Assert.True(death.playerAnimator.GetBool("isDead"));
        Assert.Equal(0f, death.playerAnimator.GetLayerWeight(1));
        Assert.False(death.deathUI.activeSelf);
        Level.Run(0.2f);
        Assert.True(death.deathUI.activeSelf && Cursor.visible && Cursor.lockState == CursorLockMode.None);

        death.ReloadScene();
        Engine.Frame(0.05f);
        // A SceneTransitionManager comes with each player that Level.Player builds, yet exactly
        // one is expected after the reload.
        Assert.Equal(80f, VitalsController.Instance.playerHealth);
        Assert.Single(Engine.Objects, go => go.GetComponent<SceneTransitionManager>() != null);

        // Dying wires the rebuilt player, found through the vitals instance, before it quits to
        // the menu.
        Dying(VitalsController.Instance.gameObject).QuitScene();
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
    }

    // A UI button whose click runs in its own Update, as Unity's event system handles clicks.
    class RespawnButton : MonoBehaviour
    {
        public System.Action onClick;

        /// <summary>
        /// The click runs once and is then cleared, so each assignment acts as a single click on
        /// the next frame.
        /// </summary>
        private void Update()
        {
            onClick?.Invoke();
            onClick = null;
        }
    }

    [Fact]
    public void RespawnCarriesTheHealthThePlayerDiedWith()
    {
        // Made before the player, the button's click runs first in its frame.
        Level.Load();
        var button = Level.Make("Respawn Button").AddComponent<RespawnButton>();
        DeathController death = Dying(Level.Player());
        SceneManager.sceneLoaded += scene => Level.Player();
        Engine.Frame(0.05f);
        VitalsController.Instance.TakeDamage(120f);
        // 3.6 seconds is past the point where the menu shows.
        Level.Run(3.6f);
        button.onClick = death.ReloadScene;
        Level.Run(0.1f);
        Assert.Equal(80f, VitalsController.Instance.playerHealth);

        // The body lies in the death pit, losing 100 each step, until the menu shows.
        Level.Load();
        death = Dying(Level.Player());
        var pit = Level.Make("Pit").AddComponent<AdjustVitals>();
        pit._Death.makeDieNormal = true;
        Level.Zone(pit.gameObject);
        SceneManager.sceneLoaded += scene => Level.Player();
        // After 3.7 seconds in the pit the menu is up, and respawning from there is expected to
        // give 100.
        Level.Run(3.7f);
        Assert.True(death.deathUI.activeSelf);
        death.ReloadScene();
        Level.Run(0.1f);
        Assert.Equal(100f, VitalsController.Instance.playerHealth);
    }

    [Fact]
    public void BurningDeathShowsTheMenuAfterSixAndAHalfSeconds()
    {
        Level.Load();
        DeathController death = Dying(Level.Player());
        // Setting the burn flag before death selects the burning death.
        death.DeathTypes.burn = true;
        Engine.Frame(0.05f);
        // Health at zero counts as death.
        VitalsController.Instance.playerHealth = 0f;
        // One second in, the fire and the burning animation are both on.
        Level.Run(1f);
        Assert.True(death.GoreSettings.burnEffect.activeSelf && death.playerAnimator.GetBool("isBurning"));
        // At 6.3 seconds after death the menu is still hidden.
        Level.Run(5.3f);
        Assert.False(death.deathUI.activeSelf);
        // A short frame, in which no earlier burn can end, shows whether a new one was started.
        Engine.Frame(0.01f);
        Assert.False(death.playerAnimator.GetBool("isBurning"));
        // The menu shows by 6.61 seconds, and the burn sound has played just once.
        Level.Run(0.3f);
        Assert.True(death.deathUI.activeSelf);
        Assert.Equal(new[] { "Burn" }, death.audioSource.played.ConvertAll(c => c.name));
    }

    [Fact]
    public void DecapitationHidesTheHeadAndShowsBlood()
    {
        Level.Load();
        DeathController death = Dying(Level.Player());
        death.DeathTypes.decapitate = true;
        death.GoreSettings.headlessBlood.SetActive(false);
        Engine.Frame(0.05f);
        // Health below zero also triggers the decapitation death.
        VitalsController.Instance.playerHealth = -5f;
        Level.Run(0.2f);
        // The head is hidden by scaling it down to 0.01.
        Assert.Equal(0.01f, death.GoreSettings.playerHead.transform.localScale.x);
        Assert.True(death.GoreSettings.headlessBlood.activeSelf);
        Assert.Equal(new[] { "Neck" }, death.audioSource.played.ConvertAll(c => c.name));
    }

    [Fact]
    public void EmitterFollowsThePlayerAndLogsAMissingReferenceOnce()
    {
        Level.Load();
        var player = Level.Player();
        var emitter = Level.Make("Emitter").AddComponent<EmitterPositionController>();
        emitter.PlayerOrCamera = player.transform;
        // The emitter takes the player's position on the next frame.
        player.transform.position = new Vector3(3f, 0f, 4f);
        Engine.Frame(0.05f);
        Assert.Equal(player.transform.position, emitter.transform.position);

        // An emitter with no PlayerOrCamera reference logs its warning once over four frames, not
        // once per frame.
        Level.Make("Loose").AddComponent<EmitterPositionController>();
        string log = Level.Log(() => Level.Run(0.2f));
        Assert.Single(log.Split('\n'), line => line.StartsWith("You should attach player object"));
    }

    [Fact]
    public void InsanePlayerSeesTheInsaneVersion()
    {
        Level.Load();
        Level.Player();
        var swapper = Level.Make("Painting").AddComponent<SanitySwapper>();
        (swapper.sanePrefab, swapper.insanePrefab) = (Level.Make("Sane"), Level.Make("Insane"));
        // At full sanity the sane model shows.
        Engine.Frame(0.05f);
        Assert.True(swapper.sanePrefab.activeSelf && !swapper.insanePrefab.activeSelf);
        // Losing 100 sanity is expected to swap in the insane model within two frames.
        VitalsController.Instance.DecreaseSanity(100f);
        Level.Run(0.1f);
        Assert.True(!swapper.sanePrefab.activeSelf && swapper.insanePrefab.activeSelf);
    }

    [Fact]
    public void SceneTimerLoadsTheNamedSceneAfterItsLength()
    {
        Level.Load("Intro", "Level_2");
        var timer = Level.Make().AddComponent<SceneTimer>();
        (timer.sceneLength, timer.sceneToEnter) = (2f, "Level_2");
        // At 1.9 seconds (38 frames) the 2-second timer has not fired; 0.2 seconds more carries it
        // past 2.
        Level.Run(1.9f);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Level.Run(0.2f);
        Assert.Equal("Level_2", SceneManager.GetActiveScene().name);
    }
}
