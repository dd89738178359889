/*
 * Checks the enemy scripts through the test host. Each test loads a level with Level.Load, adds a
 * player and enemies with Level.Player and Level.Enemy, and moves time forward with Engine.Frame
 * (one 0.05-second frame) or with Level.Run (a span of seconds). The tests treat the first
 * argument of Level.Enemy as the enemy's z, with the player at the origin, so that value is also
 * its starting distance. Assertions read health, positions, aggro range, animator values and the
 * clips an audio source has played. Level.Load with no name gives a level other than SampleScene,
 * where dead enemies stay dead.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Stage = EnemyController.EnemyStage;

public class EnemyTests
{
    /// <summary>
    /// Loads the default level and lights an enemy at z 20 with a 3-second burn of 10 per second,
    /// so the tests below can count ticks of 10 off its health.
    /// </summary>
    static BurnController Burning()
    {
        Level.Load();
        var burn = Level.Enemy(20f).GetComponent<BurnController>();
        (burn.burnDuration, burn.damagePerSecond) = (3f, 10f);
        burn.SetOnFire();
        return burn;
    }

    [Fact]
    public void BurningDealsDamageEachSecondForItsDurationThenStops()
    {
        var burn = Burning();
        var enemy = burn.GetComponent<EnemyVitals>();
        // A single 0.05-second frame already shows one tick, so the first 10 lands as the burn
        // starts rather than a second later.
        Engine.Frame(0.05f);
        Assert.True(burn.burnEffect.activeSelf);
        Assert.Equal(90f, enemy.currentHealth);
        // Ticks at 1 and 2 seconds take 90 down to 70. The next Run passes the 3-second end, and
        // no fourth tick comes.
        Level.Run(2.1f);
        Assert.Equal(70f, enemy.currentHealth);
        Level.Run(1f);
        Assert.False(burn.isOnFire || burn.burnEffect.activeSelf);
        Assert.Equal(70f, enemy.currentHealth);
    }

    [Fact]
    public void SettingOnFireAgainRestartsTheBurnRatherThanStackingIt()
    {
        var burn = Burning();
        // Ticks at 0 and 1 second leave 80 before the relight. The restarted burn then gives three
        // ticks of 10, which take it from 80 to 50.
        Level.Run(1.5f);
        burn.SetOnFire();
        Level.Run(5f);
        Assert.Equal(50f, burn.GetComponent<EnemyVitals>().currentHealth);
    }

    [Fact]
    public void EnemyChasesWithRaisedAggroThenAttacksCyclingVariants()
    {
        Level.Load();
        Level.Player();
        var enemy = Level.Enemy(5f);
        var controller = enemy.GetComponent<EnemyController>();
        // Starting 5 from the player, the enemy closes 0.8 to 1 unit within half a second, and its
        // aggro range reads 18 while it chases.
        Level.Run(0.5f);
        Assert.Equal(18f, controller.aggroRange);
        Assert.InRange(enemy.transform.position.z, 4f, 4.2f);
        Assert.True(controller.enemyAnimator.GetBool("isWalking"));

        // Each landed attack takes 20 from the player. The variant reads 2 after the first hit and
        // 3 after the second.
        Level.Run(3.2f);
        Assert.Equal(80f, VitalsController.Instance.playerHealth);
        Assert.Equal(2f, controller.enemyAnimator.GetFloat("AnimVariant"));
        Level.Run(2.8f);
        Assert.Equal(60f, VitalsController.Instance.playerHealth);
        Assert.Equal(3f, controller.enemyAnimator.GetFloat("AnimVariant"));
    }

    [Theory]
    [InlineData(Stage.Stage2, 75f)]
    [InlineData(Stage.Stage3, 65f)]
    public void LaterStagesHitHarder(Stage stage, float healthLeft)
    {
        Level.Load();
        Level.Player();
        Level.Enemy(0.8f, stage);
        // Runs at most 300 frames, or 15 seconds, and stops at the first hit, so the assert sees a
        // single blow: 25 at Stage2 and 35 at Stage3.
        for (int i = 0; i < 300 && VitalsController.Instance.playerHealth == 100f; i++) Engine.Frame(0.05f);
        Assert.Equal(healthLeft, VitalsController.Instance.playerHealth);
    }

    [Fact]
    public void EnemyOutOfRangeDropsAggroAndWalksHome()
    {
        Level.Load();
        var player = Level.Player();
        var enemy = Level.Enemy(5f);
        var controller = enemy.GetComponent<EnemyController>();
        controller.startPoint = Level.Make("Home", 0f, 0f, 8f).transform;
        Level.Run(0.5f);
        // At z -30 the player is out of reach, and a tenth of a second later aggro is back at its
        // resting 6.
        player.transform.position = new Vector3(0f, 0f, -30f);
        Level.Run(0.1f);
        Assert.Equal(6f, controller.aggroRange);
        // Three seconds let the enemy walk back to the home point at z 8 and stop exactly on it.
        Level.Run(3f);
        Assert.Equal(new Vector3(0f, 0f, 8f), enemy.transform.position);
        Assert.True(controller.enemyAnimator.GetBool("isIdle"));
    }

    [Fact]
    public void StageTwoStaresThenScreamsThenCharges()
    {
        Level.Load();
        Level.Player();
        var enemy = Level.Enemy(5f, Stage.Stage2);
        var controller = enemy.GetComponent<EnemyController>();
        // For the first 1.9 seconds the Stage2 enemy holds its z of 5 and makes no sound.
        Level.Run(1.9f);
        Assert.Equal(5f, enemy.transform.position.z);
        Assert.Empty(controller.vocalAudioSource.played);
        Level.Run(7f);
        Assert.Equal("Scream", controller.vocalAudioSource.played[0].name);
        Assert.Equal(18f, controller.aggroRange);
        Assert.True(enemy.transform.position.z < 4f);
    }

    [Fact]
    public void StageTwoThatLostThePlayerMidAttackStaresAgainOnItsReturn()
    {
        Level.Load();
        var player = Level.Player();
        var enemy = Level.Enemy(5f, Stage.Stage2);
        var controller = enemy.GetComponent<EnemyController>();
        Level.Run(10f);
        // Sending the player away mid-attack drops aggro to 6. Bringing it back must cause a
        // second stare and so a second Scream.
        player.transform.position = new Vector3(0f, 0f, -30f);
        Level.Run(3f);
        Assert.Equal(6f, controller.aggroRange);
        player.transform.position = Vector3.zero;
        Level.Run(8f);
        Assert.Equal(2, controller.vocalAudioSource.played.Count(clip => clip.name == "Scream"));
    }

    [Fact]
    public void StunHoldsTheEnemyTwoSecondsThenItChases()
    {
        Level.Load();
        Level.Player();
        var enemy = Level.Enemy(5f);
        var controller = enemy.GetComponent<EnemyController>();
        Level.Run(0.2f);
        float z = enemy.transform.position.z;
        // ApplyStun moves the enemy 1 unit along z at once, away from the player at the origin.
        controller.ApplyStun(2f);
        Assert.Equal(z + 1f, enemy.transform.position.z, 3);
        // The enemy is still stunned and held at that spot 1.9 seconds in. By 2.4 seconds the stun
        // has ended and it is moving toward the player again.
        Level.Run(1.9f);
        Assert.True(controller.isStunned && controller.enemyAnimator.GetBool("isStaggered"));
        Assert.Equal(z + 1f, enemy.transform.position.z, 3);
        Level.Run(0.5f);
        Assert.False(controller.isStunned);
        Assert.True(enemy.transform.position.z < z + 1f);
    }

    [Fact]
    public void InTheLastLevelEnemiesNoticeThePlayerFromTenTimesAsFar()
    {
        Level.Load("Level_End");
        Level.Player();
        var enemy = Level.Enemy(50f);
        // z 50 is far beyond the resting range of 6 seen above, so any move toward the player
        // within half a second shows this level's wider range.
        Level.Run(0.5f);
        Assert.True(enemy.transform.position.z < 50f);
    }

    [Fact]
    public void EnemyDiesOnceAtZeroHealthAndStaysDeadOutsideTheSampleScene()
    {
        Level.Load();
        Level.Player();
        var wave = Level.Make("Waves").AddComponent<WaveManagerController>();
        var enemy = Level.Enemy(20f);
        wave.enemies.Add(enemy.gameObject);
        Engine.Frame(0.05f);
        var controller = enemy.GetComponent<EnemyController>();
        var ragdoll = enemy.GetComponent<EnemyDeathController>();
        // Hits of 60 take 100 to 40 and then past zero. The third hit arrives on a dead enemy and
        // must not bring a second Death clip.
        enemy.TakeDamage(60f, false, Weapon.M1911);
        Assert.Equal(40f, enemy.currentHealth);
        enemy.TakeDamage(60f, false, Weapon.M1911);
        enemy.TakeDamage(60f, false, Weapon.M1911);
        Engine.Frame(0.05f);

        Assert.True(enemy.isDead);
        Assert.Single(controller.vocalAudioSource.played, clip => clip.name == "Death");
        Assert.Equal(90f, VitalsController.Instance.playerSanity);
        Assert.False(enemy.bodyCollider.enabled || enemy.headCollider.enabled);
        Assert.Empty(wave.enemies);
        Assert.False(ragdoll.chestRigidbody.isKinematic);
        // A body-shot death drops the chest straight down at 10 and spawns no Gore. Six seconds
        // later the enemy is still dead, because this level is not SampleScene.
        Assert.Equal(-10f, ragdoll.chestRigidbody.velocity.y);
        Assert.False(controller.enabled || controller.enemyAnimator.enabled);
        Assert.False(Level.Spawned("Gore"));
        Level.Run(6f);
        Assert.True(enemy.isDead);
    }

    [Fact]
    public void HeadshotKillHidesTheHeadShowsBloodAndThrowsPieces()
    {
        Level.Load();
        var enemy = Level.Enemy(20f);
        var ragdoll = enemy.GetComponent<EnemyDeathController>();
        // A neck level with the root throws the pieces sideways, past the speed cap.
        ragdoll.neckPos = Level.Make("Neck", 0f, 0f, 21f).transform;
        Engine.Frame(0.05f);
        enemy.TakeDamage(200f, true, Weapon.M1911);
        Engine.Frame(0.05f);
        Assert.Equal(0.01f, ragdoll.enemyHead.transform.localScale.x);
        Assert.True(ragdoll.headlessBlood.activeSelf);
        Assert.True(Level.Spawned("Gore"));
        Assert.InRange(Engine.Objects.First(go => go.name == "Gore(Clone)").GetComponent<Rigidbody>().velocity.magnitude, 3.99f, 4.01f);
    }

    [Fact]
    public void InTheSampleSceneADeadEnemyComesBackAtItsSpawnPoint()
    {
        Level.Load("SampleScene");
        var enemy = Level.Enemy(20f);
        var ragdoll = enemy.GetComponent<EnemyDeathController>();
        Engine.Frame(0.05f);
        enemy.TakeDamage(200f, true, Weapon.M1911);
        Engine.Frame(0.05f);
        // Moving the body away shows that the revive puts it back at its spawn, (0, 0, 20), rather
        // than where it lay.
        enemy.transform.position = new Vector3(3f, 0f, 3f);
        // The enemy is still dead 4.8 seconds after the kill frame and alive by 5.1, so the revive
        // falls between the two.
        Level.Run(4.8f);
        Assert.True(enemy.isDead);
        Level.Run(0.3f);
        Assert.False(enemy.isDead);
        Assert.Equal(100f, enemy.currentHealth);
        Assert.Equal(new Vector3(0f, 0f, 20f), enemy.transform.position);
        Assert.Equal(1f, ragdoll.enemyHead.transform.localScale.x);
        Assert.False(ragdoll.headlessBlood.activeSelf);
        Assert.True(enemy.GetComponent<EnemyController>().enabled && ragdoll.chestRigidbody.isKinematic);
    }

    [Fact]
    public void AnEnemyWithNoBloodObjectStillLosesItsHeadAndComesBack()
    {
        Level.Load("SampleScene");
        var enemy = Level.Enemy(20f);
        enemy.GetComponent<EnemyDeathController>().headlessBlood = null;
        Engine.Frame(0.05f);
        enemy.TakeDamage(200f, true, Weapon.M1911);
        Level.Run(5.2f);
        Assert.True(!enemy.isDead && enemy.GetComponent<EnemyController>().enabled);
    }

    [Fact]
    public void StageThreeTakesOnlyFlamethrowerDamageButStillGivesChase()
    {
        Level.Load();
        Level.Player();
        var enemy = Level.Enemy(10f, Stage.Stage3);
        // A Stage3 enemy starts with 200 health. The M1911 headshot leaves it untouched, while the
        // Flamethrower's 50 lands in full.
        Assert.Equal(200f, enemy.currentHealth);
        Engine.Frame(0.05f);
        enemy.TakeDamage(50f, true, Weapon.M1911);
        Level.Run(0.5f);
        Assert.Equal(200f, enemy.currentHealth);
        Engine.Frame(0.05f);
        Assert.True(enemy.transform.position.z < 10f);
        enemy.TakeDamage(50f, false, Weapon.Flamethrower);
        Assert.Equal(150f, enemy.currentHealth);
    }

    [Fact]
    public void ShotgunAndSnubNoseHeadshotsStunButASnubNoseBodyShotDoesNot()
    {
        Level.Load();
        var shotgunned = Level.Enemy(20f);
        var headshot = Level.Enemy(30f);
        var bodyShot = Level.Enemy(40f);
        Engine.Frame(0.05f);
        // Each enemy takes just 1 damage, so only the weapon and the headshot flag differ between
        // the three.
        shotgunned.TakeDamage(1f, false, Weapon.Mossberg88);
        headshot.TakeDamage(1f, true, Weapon.SnubNose);
        bodyShot.TakeDamage(1f, false, Weapon.SnubNose);
        Assert.True(shotgunned.GetComponent<EnemyController>().isStunned);
        Assert.True(headshot.GetComponent<EnemyController>().isStunned);
        Assert.False(bodyShot.GetComponent<EnemyController>().isStunned);
    }
}
