/*
 * Ends the player's life once health from VitalsController reaches zero. Each frame Update checks
 * health; on death it disables the listed player scripts, plays one death sound, drives the
 * Animator into its death pose and, after a delay, shows the death UI with a free cursor. The
 * DeathTypes flags choose the death, and decapitation and burning add gore effects. ReloadScene,
 * QuitScene and LoadSceneByName then leave the death screen by loading a scene by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DeathController : MonoBehaviour
{
    #region Variables
    [Header("| --- Death Settings --- |")]
    [SerializeField] public GameObject deathUI;
    [SerializeField] public string respawnScene;
    [SerializeField] public List<MonoBehaviour> playerScripts;
    /// <summary>
    /// Guards each death branch so only one clip plays, even if KillPlayer is called more than
    /// once.
    /// </summary>
    private bool soundPlayed;
    /// <summary>
    /// Checked in the order normalDeath, decapitate, burn; the first true flag wins, and with none
    /// set the normal death sequence runs.
    /// </summary>
    [SerializeField] public DeathTypeFlags DeathTypes;
    [System.Serializable]
    public class DeathTypeFlags
    {
        public bool normalDeath;
        public bool decapitate;
        public bool burn;
    }
    [SerializeField] public GoreObjects GoreSettings;
    [System.Serializable]
    public class GoreObjects
    {
        public GameObject playerHead;
        public GameObject headlessBlood;
        [Space(3)]
        public GameObject burnEffect;
    }
    [Header("| --- Audio Settings --- |")]
    [SerializeField] public AudioSource audioSource;
    [SerializeField] public GoreClips GoreAudio;
    [System.Serializable]
    public class GoreClips
    {
        public AudioClip dieAudio;
        public AudioClip decapitateAudio;
        public AudioClip burnAudio;
    }
    [Header("| --- Reference Scripts --- |")]
    [SerializeField] public Animator playerAnimator;
    /// <summary>
    /// Assigned in Start; if several instances exist, the last one to start is the one other
    /// scripts reach.
    /// </summary>
    public static DeathController Instance;
    #endregion
    void Start()
    {
        Instance = this;
    }
    void Update()
    {
        MonitorVitals();
    }

    #region Methods
    /// <summary>
    /// Every listed script is switched off, so none of them runs its Update after death.
    /// </summary>
    public void DisableScripts()
    {
        foreach(MonoBehaviour scripts in playerScripts)
        scripts.enabled = false;
    }
    private void MonitorVitals()
    {
        // Death runs once: the controller then turns itself off, and the coroutines it started
        // run on, so no death sequence is started again on a later frame.
        if (VitalsController.Instance.playerHealth <= 0)
        {
            DisableScripts();
            KillPlayer();
            enabled = false;
        }
    }
    #endregion
    /// <summary>
    /// Every branch zeroes the "Torso Layer" and "Injured Torso Layer" weights so those Animator
    /// layers add nothing over the death pose. The normal, decapitate and default branches show the
    /// UI 3.5 s after death; the burn branch first waits 3 s, so its UI appears at 6.5 s.
    /// </summary>
    public void KillPlayer()
    {
        if (DeathTypes.normalDeath == true)
        {
            if (!soundPlayed)
            {
                audioSource.PlayOneShot(GoreAudio.dieAudio);
                soundPlayed = true;
            }
            playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex("Torso Layer"), 0f);
            playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex("Injured Torso Layer"), 0f);
            playerAnimator.SetBool("isDead", true);
            StartCoroutine(DeathUIPopUp());
        }
        else if (DeathTypes.decapitate == true)
        {
            // Setting the local scale to 0.01 on each axis hides the head without deactivating it,
            // and headlessBlood is shown in its place.
            GoreSettings.playerHead.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            GoreSettings.headlessBlood.SetActive(true);
            if (!soundPlayed)
            {
                audioSource.PlayOneShot(GoreAudio.decapitateAudio);
                soundPlayed = true;
            }
            playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex("Torso Layer"), 0f);
            playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex("Injured Torso Layer"), 0f);
            playerAnimator.SetBool("isDead", true);
            StartCoroutine(DeathUIPopUp());
        }
        else if (DeathTypes.burn == true)
        {
            if (!soundPlayed)
            {
                audioSource.PlayOneShot(GoreAudio.burnAudio);
                soundPlayed = true;
            }
            playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex("Torso Layer"), 0f);
            playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex("Injured Torso Layer"), 0f);
            StartCoroutine(BurnAndDie());
        }
        else
        {
            // With no flag set, the same sequence as normalDeath runs.
            if (!soundPlayed)
            {
                audioSource.PlayOneShot(GoreAudio.dieAudio);
                soundPlayed = true;
            }
            playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex("Torso Layer"), 0f);
            playerAnimator.SetLayerWeight(playerAnimator.GetLayerIndex("Injured Torso Layer"), 0f);
            playerAnimator.SetBool("isDead", true);
            StartCoroutine(DeathUIPopUp());
        }
    }
    /// <summary>
    /// Holds the burning animation and fire effect for 3 s, then switches to the dead pose and
    /// starts the 3.5 s UI delay.
    /// </summary>
    private IEnumerator BurnAndDie()
    {
        playerAnimator.SetBool("isBurning", true);
        GoreSettings.burnEffect.SetActive(true);
        yield return new WaitForSeconds(3f);
        playerAnimator.SetBool("isBurning", false);
        playerAnimator.SetBool("isDead", true);
        StartCoroutine(DeathUIPopUp());
    }
    private IEnumerator DeathUIPopUp()
    {
        yield return new WaitForSeconds(3.5f);
        // The cursor is unlocked and made visible so the death UI's buttons can be clicked.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        deathUI.SetActive(true);
    }
    public void LoadSceneByName(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
    public void ReloadScene()
    {
        // Adds 100 to the health held by SceneTransitionManager before respawnScene loads; for
        // example, 0 becomes 100.
        SceneTransitionManager.Instance.currentHealth += 100f;
        LoadSceneByName(respawnScene);
    }
    public void QuitScene()
    {
        // Loads by name, so a scene called "MainMenuScene" must be in the build settings.
        LoadSceneByName("MainMenuScene");
    }
}
