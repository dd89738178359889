/*
 * Turns the player's fire and shove input into hits each frame. Update first maps the
 * HandsController flags to currentWeapon and copies that weapon's stats. Then, unless the player
 * is reloading, each key press fires one raycast shot for the three guns, while the flamethrower
 * starts a coroutine that spends ammo and deals damage every half second. Hits are routed by tag:
 * enemies take damage through EnemyVitals, destructible props get force and a Break call, and
 * anything else gets only force. Ammo lives in InventoryManager, and a shove stuns an enemy and
 * blocks firing for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirearmController : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Copied from the current weapon's settings by SetFirearmData each frame; Nothing sets them
    /// all to zero.
    /// </summary>
    private float weaponDamage;
    private float weaponRange;
    private float weaponFireRate;
    private float weaponHitForce;
    /// <summary>
    /// Time.time before which the next gun shot is refused; all three guns share it, so a swap does
    /// not reset the cooldown.
    /// </summary>
    private float nextFireTime;
    public LayerMask raycastLayers;
    public Transform playerTransform;
    /// <summary>
    /// Inspector groups of per-weapon stats, effect objects and sound prefabs. Fire rate is the
    /// seconds between shots, not shots per second, because Update adds it to Time.time.
    /// </summary>
    [System.Serializable]
    public class FirearmSettings
    {
        #region
        [System.Serializable]
        public class M1911Settings
        {
            //M1911
            [Header("Gun Settings")]
            public float m1911Damage;
            public float m1911Range;
            public float m1911HitForce;
            public float m1911FireRate;
            [Header("Ammo Settings")]
            public int m1911MagSize;
            [Header("Muzzle Flash Settings")]
            public GameObject m1911MuzzleFlash;
            /// <summary>
            /// The fire sound is a prefab that Fire spawns at the hand and destroys after 2 s.
            /// </summary>
            [Header("Audio Settings")]
            public GameObject m1911Fire;
            public GameObject m1911Reload;
        }
        [System.Serializable]
        public class SnubNoseSettings
        {
            //Snub Nose
            [Header("Gun Settings")]
            public float snubNoseDamage;
            public float snubNoseRange;
            public float snubNoseHitForce;
            public float snubNoseFireRate;
            [Header("Ammo Settings")]
            public int snubNoseMagSize;
            [Header("Muzzle Flash Settings")]
            public GameObject snubNoseMuzzleFlash;
            [Header("Audio Settings")]
            public GameObject snubNoseFire;
            public GameObject snubNoseReload;
        }
        [System.Serializable]
        public class Mossberg88Settings
        {
            //Mossberg 88
            [Header("Gun Settings")]
            public float mossberg88Damage;
            public float mossberg88Range;
            public float mossberg88HitForce;
            public float mossberg88FireRate;
            [Header("Ammo Settings")]
            public int mossberg88MagSize;
            [Header("Muzzle Flash Settings")]
            public GameObject mossberg88MuzzleFlash;
            [Header("Audio Settings")]
            public GameObject mossberg88Fire;
            public GameObject mossberg88Reload;
        }
        [System.Serializable]
        public class FlamethrowerSettings
        {
            //Flamethrower
            [Header("Gun Settings")]
            public float flamethrowerDamage;
            public float flamethrowerRange;
            public float flamethrowerFireRate;
            public float flamethrowerHitForce;
            private float nextFireTime;
            [Space(3)]
            public GameObject fireEffect;
            [Header("Ammo Settings")]
            public int flamethrowerMagSize;
            BurnController currentTarget;
            public float currentHoldTime = 0f;
            public float igniteHoldSeconds = 3f;
            [Header("Audio Settings")]
            public GameObject flamethrowerReload;
        }
        #endregion
        public M1911Settings M1911;
        public SnubNoseSettings SnubNose;
        public Mossberg88Settings Mossberg88;
        public FlamethrowerSettings Flamethrower;
        /// <summary>
        /// Spawned at the hand when a gun is fired with no ammo, and destroyed after 2 s.
        /// </summary>
        [Header("Modular Audio Prefabs")]
        public GameObject emptyGun;
    }
    [SerializeField] public FirearmSettings FirearmData;
    [SerializeField] public GameObject bloodImpactEffect;
    private Weapon currentWeapon;
    [Header("Script References")]
    public Transform handPosition;
    public Camera mainCamera;
    public PlayerController playerController;
    public HandsController handsController;
    public ControlsManager controlsManager;
    public Animator playerAnimator;
    /// <summary>
    /// True only when the scene active at Start is named "SampleScene"; then ammo is neither
    /// checked nor spent.
    /// </summary>
    private bool infiniteAmmo;
    /// <summary>
    /// Set by PushDelay for one second; while it is true no shot fires and no new shove starts.
    /// </summary>
    public bool isMeleeAttacking;
    /// <summary>
    /// True from StartFlamethrower until StopFlamethrower; it keeps the damage loop running and
    /// stops a second loop from starting.
    /// </summary>
    private bool isFlamethrowerFiring;
    private Coroutine flamethrowerRoutine;
    #endregion
    void Start()
    {
        infiniteAmmo = SceneManager.GetActiveScene().name == "SampleScene";
    }
    void Update()
    {
        // These two must run before the input checks so a shot uses this frame's weapon and stats.
        DetermineFirearmType();
        SetFirearmData();

        // Nothing fires or shoves while reloading, but a fire-key release still stops the
        // flamethrower.
        if (!playerController.playerBools.isReloading)
        {
            if (handsController.handBools.isAiming && Input.GetKeyDown(controlsManager.fireKey))
            {
                // Cooldown example: an M1911 with fire rate 0.25 fired at Time.time 10 sets
                // nextFireTime to 10.25, so a press at 10.2 does nothing and one at 10.3 fires.
                if (Time.time >= nextFireTime && !isMeleeAttacking)
                {
                    if (currentWeapon == Weapon.M1911)
                    {
                        // A round is taken only when the shot fires. With zero rounds the press
                        // spawns the empty-gun prefab instead and leaves nextFireTime unchanged,
                        // so empty clicks are not held back by the cooldown.
                        if (InventoryManager.Instance.currentPistolAmmo >= 1 || infiniteAmmo)
                        {
                            nextFireTime = Time.time + FirearmData.M1911.m1911FireRate;
                            if (!infiniteAmmo)
                                InventoryManager.Instance.currentPistolAmmo -= 1;
                            Fire();
                        }
                        else
                        {
                            var emptyGun = Instantiate(FirearmData.emptyGun, handPosition.position, handPosition.rotation);
                            StartCoroutine(DestroyAfterDelay(emptyGun, 2f));
                        }
                    }
                    else if (currentWeapon == Weapon.SnubNose)
                    {
                        if (InventoryManager.Instance.currentRevolverAmmo >= 1 || infiniteAmmo)
                        {
                            nextFireTime = Time.time + FirearmData.SnubNose.snubNoseFireRate;
                            if (!infiniteAmmo)
                                InventoryManager.Instance.currentRevolverAmmo -= 1;
                            Fire();
                        }
                        else
                        {
                            var emptyGun = Instantiate(FirearmData.emptyGun, handPosition.position, handPosition.rotation);
                            StartCoroutine(DestroyAfterDelay(emptyGun, 2f));
                        }
                    }
                    else if (currentWeapon == Weapon.Mossberg88)
                    {
                        if (InventoryManager.Instance.currentShotgunAmmo >= 1 || infiniteAmmo)
                        {
                            nextFireTime = Time.time + FirearmData.Mossberg88.mossberg88FireRate;
                            if (!infiniteAmmo)
                                InventoryManager.Instance.currentShotgunAmmo -= 1;
                            Fire();
                        }
                        else
                        {
                            var emptyGun = Instantiate(FirearmData.emptyGun, handPosition.position, handPosition.rotation);
                            StartCoroutine(DestroyAfterDelay(emptyGun, 2f));
                        }
                    }
                    else if (currentWeapon == Weapon.Flamethrower)
                    {
                        // Reached only on the frame the fire key goes down; the loop started here
                        // then runs by itself until StopFlamethrower runs or the ammo runs out.
                        if (handsController.handBools.isAiming && Input.GetKey(controlsManager.fireKey))
                        {
                            // isFlamethrowerFiring keeps a second press from starting a second
                            // damage loop.
                            if ((InventoryManager.Instance.currentFlamethrowerAmmo >= 1 || infiniteAmmo) &&!isFlamethrowerFiring)
                            {
                                StartFlamethrower();
                            }
                        }
                        else if (Input.GetKeyUp(controlsManager.fireKey))
                        {
                            var emptyGun = Instantiate(FirearmData.emptyGun, handPosition.position, handPosition.rotation);
                            StartCoroutine(DestroyAfterDelay(emptyGun, 2f));
                            StopFlamethrower();
                        }
                    }
                }
            }
            else if (Input.GetKeyUp(controlsManager.fireKey))
            {
                // StopFlamethrower returns at once when nothing is firing, so for guns this
                // release has no effect.
                StopFlamethrower();
            }
            // A shove is only possible with the hands lowered, that is, while not aiming.
            if (!handsController.handBools.isAiming && Input.GetKeyDown(controlsManager.staggerKey))
            {
                Push();
            }
        }
        else if (Input.GetKeyUp(controlsManager.fireKey))
        {
            StopFlamethrower();
        }
    }

    #region Methods
    /// <summary>
    /// Flags are tested in a fixed order and the first true one wins; if none is true,
    /// currentWeapon keeps its previous value.
    /// </summary>
    private void DetermineFirearmType()
    {
        if (handsController.handBools.hasNothing)
        {
            currentWeapon = Weapon.Nothing;
        }
        else if (handsController.handBools.hasM1911)
        {
            currentWeapon = Weapon.M1911;
        }
        else if (handsController.handBools.hasSnubNose) 
        {
            currentWeapon = Weapon.SnubNose;
        }
        else if (handsController.handBools.hasMossberg88)
        {
            currentWeapon = Weapon.Mossberg88;
        }
        else if (handsController.handBools.hasFlamethrower)
        {
            currentWeapon = Weapon.Flamethrower;
        }
    }
    /// <summary>
    /// Runs every frame after DetermineFirearmType, so Inspector changes to weapon stats take
    /// effect on the next frame.
    /// </summary>
    private void SetFirearmData()
    {
        if (currentWeapon == Weapon.Nothing)
        {
            weaponDamage = 0f;
            weaponRange = 0f;
            weaponFireRate = 0f;
            weaponHitForce = 0f;
        }
        else if (currentWeapon == Weapon.M1911)
        {
            weaponDamage = FirearmData.M1911.m1911Damage;
            weaponRange = FirearmData.M1911.m1911Range;
            weaponHitForce = FirearmData.M1911.m1911HitForce;
            weaponFireRate = FirearmData.M1911.m1911FireRate;
        }
        else if (currentWeapon == Weapon.SnubNose)
        {
            weaponDamage = FirearmData.SnubNose.snubNoseDamage;
            weaponRange = FirearmData.SnubNose.snubNoseRange;
            weaponHitForce = FirearmData.SnubNose.snubNoseHitForce;
            weaponFireRate = FirearmData.SnubNose.snubNoseFireRate;
        }
        else if (currentWeapon == Weapon.Mossberg88)
        {
            weaponDamage = FirearmData.Mossberg88.mossberg88Damage;
            weaponRange = FirearmData.Mossberg88.mossberg88Range;
            weaponHitForce = FirearmData.Mossberg88.mossberg88HitForce;
            weaponFireRate = FirearmData.Mossberg88.mossberg88FireRate;
        }
        else if (currentWeapon == Weapon.Flamethrower)
        {
            weaponDamage = FirearmData.Flamethrower.flamethrowerDamage;
            weaponRange = FirearmData.Flamethrower.flamethrowerRange;
            weaponHitForce = FirearmData.Flamethrower.flamethrowerHitForce;
            weaponFireRate = FirearmData.Flamethrower.flamethrowerFireRate;
        }
    }
    private void Fire()
    {
        // The ray runs from the camera through the middle of the view (viewport 0.5, 0.5), not
        // along the gun.
        Ray ray = mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

        // Started before the Nothing check; MuzzleFlash itself does nothing for Nothing or the
        // flamethrower.
        StartCoroutine(MuzzleFlash());

        if (currentWeapon == Weapon.Nothing)
        {
                return;
        }

        // These locals start from the cached stats; the switch then reloads them from the settings
        // of the weapon being fired.
        float weaponRange = this.weaponRange;
        float weaponDamage = this.weaponDamage;
        float weaponHitForce = this.weaponHitForce;
        GameObject firearmObject = null;

        switch (currentWeapon)
        {
            case Weapon.M1911:
                firearmObject = Instantiate(FirearmData.M1911.m1911Fire, handPosition.position, handPosition.rotation);
                weaponRange = FirearmData.M1911.m1911Range;
                weaponDamage = FirearmData.M1911.m1911Damage;
                weaponHitForce = FirearmData.M1911.m1911HitForce;
                break;
            case Weapon.SnubNose:
                firearmObject = Instantiate(FirearmData.SnubNose.snubNoseFire, handPosition.position, handPosition.rotation);
                weaponRange = FirearmData.SnubNose.snubNoseRange;
                weaponDamage = FirearmData.SnubNose.snubNoseDamage;
                weaponHitForce = FirearmData.SnubNose.snubNoseHitForce;
                break;
            case Weapon.Mossberg88:
                firearmObject = Instantiate(FirearmData.Mossberg88.mossberg88Fire, handPosition.position, handPosition.rotation);
                weaponRange = FirearmData.Mossberg88.mossberg88Range;
                weaponDamage = FirearmData.Mossberg88.mossberg88Damage;
                weaponHitForce = FirearmData.Mossberg88.mossberg88HitForce;
                break;
            case Weapon.Flamethrower:
                // The flamethrower spawns no sound prefab; it only turns on its fire effect, so
                // firearmObject stays null.
                FirearmData.Flamethrower.fireEffect.SetActive(true);
                weaponRange = FirearmData.Flamethrower.flamethrowerRange;
                weaponDamage = FirearmData.Flamethrower.flamethrowerDamage;
                weaponHitForce = FirearmData.Flamethrower.flamethrowerHitForce;
                break;
        }

        if (firearmObject != null)
            StartCoroutine(DestroyAfterDelay(firearmObject, 2f));

        //Raycast
        if (Physics.Raycast(ray, out RaycastHit hit, weaponRange, raycastLayers))
        {
            // The tag is read from hit.transform, which is the hit Rigidbody's object when there
            // is one, while EnemyVitals and BurnController are searched from the hit collider
            // upward through its parents.
            if (hit.transform.CompareTag("Enemy"))
            {
                // --- Blood Impact effect ---
                GameObject impact = Instantiate(bloodImpactEffect, hit.point, Quaternion.LookRotation(hit.normal));
                Destroy(impact, 2f);

                //reduce enemy's health
                EnemyVitals target = hit.collider.GetComponentInParent<EnemyVitals>();
                if (target != null)
                {
                    // Any SphereCollider on the enemy counts as a head hit and doubles the damage,
                    // so 30 becomes 60; the flag is also passed on to TakeDamage.
                    bool isHeadshot = hit.collider is SphereCollider;
                    float finalDamage = isHeadshot ? weaponDamage * 2f : weaponDamage;
                    target.TakeDamage(finalDamage, isHeadshot, currentWeapon);
                }
                //if collider is an enemy and currently equipped weapon is a flamethrower.
                if (currentWeapon == Weapon.Flamethrower)
                {
                    var burnTarget = hit.collider.GetComponentInParent<BurnController>();
                    if (burnTarget != null)
                        burnTarget.SetOnFire();
                }

            }
            else if (hit.transform.CompareTag("Destructable"))
            {
                //Apply force
                Rigidbody rb = hit.rigidbody;
                if (rb != null)
                {
                    // Impulse applies the force as an instant change in momentum along the shot,
                    // so heavier bodies move less for the same hitForce.
                    rb.AddForce(ray.direction * weaponHitForce, ForceMode.Impulse);
                }
                // These are looked up on the hit collider's own object only. The first one found,
                // in the order BreakController, PropDamage, WindowController, receives Break with
                // the weapon damage, and the others are ignored.
                BreakController debris = hit.collider.GetComponent<BreakController>();
                PropDamage hangingObjects = hit.collider.GetComponent<PropDamage>();
                WindowController glass = hit.collider.GetComponent<WindowController>();

                if (debris != null)
                    debris.Break(weaponDamage);
                else if (hangingObjects != null)
                    hangingObjects.Break(weaponDamage);
                else if (glass != null)
                    glass.Break(weaponDamage);
            }
            else
            {
                //Apply force
                Rigidbody rb = hit.rigidbody;
                if (rb != null)
                {
                    rb.AddForce(ray.direction * weaponHitForce, ForceMode.Impulse);
                }
            }
        }
    }
    /// <summary>
    /// The shove is cast from the player's body, not the camera, 5 units forward; the 1 s lockout
    /// starts whether or not anything was hit.
    /// </summary>
    private void Push()
    {
        if (!isMeleeAttacking)
        { 
            RaycastHit hit;

            Vector3 rayStart = playerTransform.position;
            Vector3 rayDirection = playerTransform.forward;

            if (Physics.Raycast(rayStart, rayDirection, out hit, 5f, raycastLayers))
            {
                // Draw debug ray
                Debug.DrawRay(rayStart, rayDirection * hit.distance, Color.red);

                if (hit.collider.CompareTag("Enemy"))
                {
                    // Both components are read from the hit collider's own object, not its
                    // parents; the stun needs both of them and an enemy that is not dead.
                    var enemyController = hit.collider.GetComponent<EnemyController>();
                    var enemyVitals = hit.collider.GetComponent<EnemyVitals>();

                    if (enemyController != null && enemyVitals != null)
                    {
                        if (enemyVitals.isDead == false)
                            enemyController.ApplyStun(2f);
                    }
                }
            }
            StartCoroutine(PushDelay());
        }
    }
    /// <summary>
    /// While it runs, isMeleeAttacking blocks shots and new shoves, and the isShoving Animator bool
    /// plays the shove for the same second.
    /// </summary>
    IEnumerator PushDelay()
    {
        isMeleeAttacking = true;
        playerAnimator.SetBool("isShoving", true);
        yield return new WaitForSeconds(1f);
        isMeleeAttacking = false;
        playerAnimator.SetBool("isShoving", false);
    }
    /// <summary>
    /// The flag is set before the coroutine starts because the loop's while condition reads it on
    /// its first pass.
    /// </summary>
    private void StartFlamethrower()
    {
        isFlamethrowerFiring = true;
        FirearmData.Flamethrower.fireEffect.SetActive(true);
        flamethrowerRoutine = StartCoroutine(FlamethrowerDamageLoop());
    }
    /// <summary>
    /// Returns at once when not firing, so repeated key releases do nothing. Clearing the flag also
    /// ends the damage loop at its next check.
    /// </summary>
    private void StopFlamethrower()
    {
        if (!isFlamethrowerFiring)
            return;
        isFlamethrowerFiring = false;
        FirearmData.Flamethrower.fireEffect.SetActive(false);

        if (flamethrowerRoutine != null)
            StopCoroutine(flamethrowerRoutine);

        flamethrowerRoutine = null;
    }
    private IEnumerator FlamethrowerDamageLoop()
    {
        // One WaitForSeconds object is reused for every tick instead of a new one for each burst.
        WaitForSeconds tick = new WaitForSeconds(0.5f); //damage comes every 0.5s

        while (isFlamethrowerFiring)
        {
            //use some ammo per burst
            if (!infiniteAmmo)
            {
                // Ammo is spent before each burst, and the loop stops without firing once the
                // count reaches zero. With 3 rounds, ticks one and two fire (3 to 2, then 2 to 1),
                // and tick three takes it to 0 and stops, so 3 rounds give two bursts.
                InventoryManager.Instance.currentFlamethrowerAmmo--;
                if(InventoryManager.Instance.currentFlamethrowerAmmo <= 0)
                {
                    StopFlamethrower();
                    yield break;
                }
            }
            // With infinite ammo the loop never ends by itself; only StopFlamethrower ends it.
            FlamethrowerRaycast();
            yield return tick;
        }
    }
    private void FlamethrowerRaycast()
    {
        Ray ray = mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        // A fixed 15-unit reach, separate from the flamethrowerRange setting that SetFirearmData
        // copies.
        float flRange = 15;
        if(Physics.Raycast(ray, out RaycastHit hit, flRange, raycastLayers))
        {
            var enemy = hit.collider.GetComponentInParent<EnemyVitals>();
            if (enemy != null)
            {
                // Uses the flamethrower's own damage, even after a swap while the key is held, and
                // never counts as a headshot. No tag check is made: anything with EnemyVitals in
                // its parents takes damage.
                enemy.TakeDamage(FirearmData.Flamethrower.flamethrowerDamage, false, Weapon.Flamethrower);
                
                var burn = hit.collider.GetComponentInParent<BurnController>();
                if (burn != null)
                    burn.SetOnFire();
            }
        }
    }

    #region Coroutines
    /// <summary>
    /// Shows the current gun's muzzle flash object for 0.1 s. The branch is chosen when the
    /// coroutine starts, so a swap during the wait still hides the same flash.
    /// </summary>
    private IEnumerator MuzzleFlash()
    {
        if (currentWeapon == Weapon.M1911)
        {
            FirearmData.M1911.m1911MuzzleFlash.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            FirearmData.M1911.m1911MuzzleFlash.SetActive(false);
        }
        else if (currentWeapon == Weapon.SnubNose)
        {
            FirearmData.SnubNose.snubNoseMuzzleFlash.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            FirearmData.SnubNose.snubNoseMuzzleFlash.SetActive(false);
        }
        else if (currentWeapon == Weapon.Mossberg88)
        {
            FirearmData.Mossberg88.mossberg88MuzzleFlash.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            FirearmData.Mossberg88.mossberg88MuzzleFlash.SetActive(false);
        }
    }
    /// <summary>
    /// The null check uses Unity's overloaded equality, so an object already destroyed elsewhere
    /// during the wait is skipped.
    /// </summary>
    public IEnumerator DestroyAfterDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (obj != null)
        {
            Destroy(obj);
        }
    }
    #endregion
    #endregion
}
