/*
 * Tests of the level's interactive objects cover breaking debris and props, dialogue, doors, the
 * fuse, cutter and generator puzzles, the keypad, computer and safe, notes, containers, step
 * sounds, keys and windows. Door builds a locked door 10 ahead with its own trigger zone. Sound
 * makes an audio source holding a named clip, and Heard lists the clip names a source played, in
 * order. Walk moves an object and runs one frame, so triggers see each arrival or departure
 * between checks. Each test loads a fresh level and compares state after set numbers of
 * 0.05-second frames.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// The door's own 2-wide trigger zone is also its audio trigger, so a player walked to z 10
    /// stands in it and one at z 0 is outside.
    /// </summary>
    static DoorController Door()
    {
        var door = Level.Make("Door", 0f, 0f, 10f).AddComponent<DoorController>();
        (door.doorRigidbody, door.doorAudioSource, door.audioTrigger) = (door.gameObject.AddComponent<Rigidbody>(), door.gameObject.AddComponent<AudioSource>(), Level.Zone(door.gameObject));
        (door.doorAudio.doorLocked, door.doorAudio.doorOpen, door.doorStates.isLocked) = (Level.Clip("Locked"), Level.Clip("Open"), true);
        return door;
    }

    static AudioSource Sound(string clip)
    {
        var audio = Level.Audio();
        audio.clip = Level.Clip(clip);
        return audio;
    }

    /// <summary>
    /// Lists the names of the clips a source has played, in order, so a test can check both which
    /// sounds ran and how often.
    /// </summary>
    static string[] Heard(AudioSource audio) => audio.played.Select(c => c.name).ToArray();

    /// <summary>
    /// Moves the object straight to the given z and runs one frame, so each trigger enter or exit
    /// happens in its own step.
    /// </summary>
    static void Walk(GameObject player, float z)
    {
        player.transform.position = new Vector3(0f, 0f, z);
        Engine.Frame(0.05f);
    }

    [Fact]
    public void AlarmLightSpinsAndFadesWithAPauseBetweenFades()
    {
        Level.Load();
        var alarm = Level.Make("Alarm").AddComponent<AlarmLight>();
        (alarm.spinningLight, alarm.flashingLight, alarm.rotationSpeed) = (alarm.transform, alarm.gameObject.AddComponent<Light>(), 90f);
        // Half a second into the first fade, the intensity is around 1.
        Level.Run(0.5f);
        Assert.InRange(alarm.flashingLight.intensity, 0.8f, 1.2f);
        // After one second at 90 degrees per second, the light has turned a quarter turn and faces
        // straight down.
        Level.Run(0.5f);
        Assert.Equal(Vector3.down, alarm.transform.forward);
        while (alarm.flashingLight.intensity < 2f) Engine.Frame(0.05f);
        // Once the intensity reaches 2, it is held there for at least 0.2 seconds, the pause
        // between fades.
        Level.Run(0.2f);
        Assert.Equal(2f, alarm.flashingLight.intensity);
        // Half a second later it is fading again, somewhere between 0.5 and 1.9.
        Level.Run(0.5f);
        Assert.InRange(alarm.flashingLight.intensity, 0.5f, 1.9f);
    }

    [Fact]
    public void BreakingDebrisSpawnsPushedPiecesAndSoundThenPiecesGo()
    {
        Level.Load();
        var debris = Level.Make("Crate").AddComponent<BreakController>();
        var piece = Level.Make("Piece", 0f, -50f, 0f).AddComponent<Rigidbody>();
        (debris.damageThreshold, debris.piecesParent, debris.audioPrefab) = (50f, Level.Make("Pieces").transform, Level.Make("Crash"));
        // The same piece listed three times yields three separate pieces.
        debris.piecePrefabs.AddRange(new[] { piece, piece, piece });
        // 49 is below the threshold of 50, so the crate stays and no crash sound spawns.
        debris.Break(49f);
        Engine.Frame(0.05f);
        Assert.True(debris != null && !Level.Spawned("Crash"));

        // 50 meets the threshold: the crate is destroyed, the crash spawns and the pieces are
        // placed under piecesParent.
        debris.Break(50f);
        Engine.Frame(0.05f);
        Assert.True(debris == null && Level.Spawned("Crash"));
        Assert.Equal(3, debris.piecesParent.childCount);
        // Each piece is expected to have been pushed, with a speed between 0.01 and 4.
        for (int i = 0; i < 3; i++)
            Assert.InRange(debris.piecesParent.GetChild(i).GetComponent<Rigidbody>().velocity.magnitude, 0.01f, 4f);
        // Twelve seconds later, all the pieces have been removed.
        Level.Run(12f);
        Assert.Equal(0, debris.piecesParent.childCount);
    }

    [Fact]
    public void PropBreakerBreaksDestructableDebrisItTouches()
    {
        Level.Load();
        var crate = Level.Make("Crate", 0f, 0f, 0f, "Destructable");
        crate.AddComponent<BoxCollider>();
        (crate.AddComponent<BreakController>().damageThreshold, crate.GetComponent<BreakController>().audioPrefab) = (100f, Level.Make("Crash"));
        // The wrecker's trigger sphere starts 5 from the crate and is expected to touch it only
        // after moving to 0.8.
        var wrecker = Level.Make("Wrecking Ball", 0f, 0f, 5f);
        wrecker.AddComponent<PropBreaker>();
        wrecker.AddComponent<SphereCollider>().isTrigger = true;
        // While still that far away, the crate survives a frame.
        Engine.Frame(0.05f);
        Assert.True(crate != null);
        Walk(wrecker, 0.8f);
        Assert.True(crate == null);
    }

    [Fact]
    public void DialoguePlaysEachLineForItsDurationOnceForThePlayerOnly()
    {
        Level.Load();
        var player = Level.Player();
        var source = Level.Make("Dialogue UI").AddComponent<DialogueSource>();
        (source.dialogueBox, source.dialogueAudio) = (Level.Make("Box"), Level.Audio());
        (source.speakerNameText, source.dialogueContentText) = (Level.Make().AddComponent<TextMeshProUGUI>(), Level.Make().AddComponent<TextMeshProUGUI>());
        source.dialogueBox.SetActive(false);
        // The talk zone is 10 ahead, and each of its two lines lasts one second.
        var talk = Level.Make("Talk", 0f, 0f, 10f).AddComponent<DialogueController>();
        Level.Zone(talk.gameObject);
        talk.lines.Add(new DialogueController.DialogueLine { speaker = "Guard", text = "Halt.", duration = 1f, audio = Level.Clip("Halt") });
        // The second line has no speaker, so the name text is expected to go blank.
        talk.lines.Add(new DialogueController.DialogueLine { text = "Go on.", duration = 1f, audio = Level.Clip("Go") });
        // A rat collider inside the zone does not start the dialogue, which waits for the player.
        Level.Make("Rat", 0f, 0f, 10f).AddComponent<SphereCollider>();
        Engine.Frame(0.05f);
        Assert.False(source.dialogueBox.activeSelf);

        // Walking in shows the first line at once.
        Walk(player, 10f);
        Assert.True(source.dialogueBox.activeSelf);
        Assert.Equal(("Guard", "Halt."), (source.speakerNameText.text, source.dialogueContentText.text));
        Level.Run(1f);
        Assert.Equal(("", "Go on."), (source.speakerNameText.text, source.dialogueContentText.text));
        Level.Run(1f);
        // After both seconds have passed, the box closes.
        Assert.False(source.dialogueBox.activeSelf);
        Walk(player, 0f);
        // Leaving and coming back does not replay the dialogue, so each clip was heard only once.
        Walk(player, 10f);
        Assert.False(source.dialogueBox.activeSelf);
        Assert.Equal(new[] { "Halt", "Go" }, Heard(source.dialogueAudio));
    }

    [Fact]
    public void DoorsSoundByStateAndTransitionDoorsLoadTheirScene()
    {
        Level.Load("Level_1", "Level_2");
        var player = Level.Player();
        // A loading controller is present for the scene change at the end.
        Level.Make("Loading").AddComponent<LoadingController>();
        var door = Door();
        Engine.Frame(0.05f);
        // A locked door's body is frozen in place.
        Assert.Equal(RigidbodyConstraints.FreezeAll, door.doorRigidbody.constraints);
        // Two visits while locked play the locked sound twice.
        for (int i = 0; i < 2; i++)
        {
            Walk(player, 10f);
            Walk(player, 0f);
        }
        (door.doorStates.isLocked, door.doorStates.isUnlocked) = (false, true);
        Engine.Frame(0.05f);
        // Two visits after unlocking play the open sound only once and free the body to swing.
        for (int i = 0; i < 2; i++)
        {
            Walk(player, 10f);
            Walk(player, 0f);
        }
        Assert.Equal(RigidbodyConstraints.None, door.doorRigidbody.constraints);
        Assert.Equal(new[] { "Locked", "Locked", "Open" }, Heard(door.doorAudioSource));

        (door.doorStates.isSceneTransition, door.sceneTransitionID) = (true, 1);
        // Set as a scene transition with ID 1, the door loads the second listed scene, Level_2,
        // when the player walks in.
        Walk(player, 10f);
        Assert.Equal("Level_2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WireCuttersCutThePowerForGoodAndOpenTheExit()
    {
        Level.Load();
        var inventory = Level.Make().AddComponent<InventoryManager>();
        var box = Level.Make("Electric Box").AddComponent<ElectricBoxController>();
        var toggle = Level.Make("Switch").AddComponent<ElectronicsToggle>();
        (toggle.isOn, toggle.canToggle) = (true, true);
        (box.lightSwitches, box.powerOutage, box.exitDoor, box.exitDoorHint) = (new[] { toggle.gameObject }, Sound("Outage"), Door(), Level.Make("Hint"));
        var cutters = Level.Make().AddComponent<WireCuttersManager>();
        (cutters.strippersID, cutters.electricBoxController) = (5, box);
        // The strippers with ID 5 are used before any item 5 is carried, so the power, lock and
        // hint stay as they were.
        Engine.Frame(0.05f);
        cutters.UseStrippers();
        Engine.Frame(0.05f);
        Assert.True(toggle.isOn && box.exitDoor.doorStates.isLocked && box.exitDoorHint.activeSelf);

        // After the item is added, a frame passes before the cutters are used.
        inventory.Items.Add(new Item { itemId = 5 });
        Engine.Frame(0.05f);
        cutters.UseStrippers();
        // 0.2 seconds later the power is off for good: the switch is off and locked, the exit door
        // is unlocked and becomes a scene transition, the hint is hidden, and the outage sound
        // played once.
        Level.Run(0.2f);
        Assert.False(toggle.isOn || toggle.canToggle || box.exitDoor.doorStates.isLocked || box.exitDoorHint.activeSelf);
        Assert.True(box.exitDoor.doorStates.isSceneTransition);
        Assert.Single(box.powerOutage.played);
    }

    [Fact]
    public void LightSwitchTogglesWhenItCanAndAlwaysClicks()
    {
        Level.Load();
        var toggle = Level.Make("Switch").AddComponent<ElectronicsToggle>();
        (toggle.onPrefabs, toggle.offPrefabs) = (new[] { Level.Make("Lit") }, new[] { Level.Make("Dark") });
        (toggle.audioSource, toggle.toggleSound, toggle.canToggle) = (Level.Audio(), Level.Clip("Click"), true);
        // Toggling while allowed turns the switch on, showing the lit object and hiding the dark
        // one.
        toggle.Toggle();
        Engine.Frame(0.05f);
        Assert.True(toggle.isOn && toggle.onPrefabs[0].activeSelf && !toggle.offPrefabs[0].activeSelf);
        toggle.canToggle = false;
        // With canToggle off the switch stays on, but the click still plays, two clicks in all.
        toggle.Toggle();
        Engine.Frame(0.05f);
        Assert.True(toggle.isOn);
        Assert.Equal(2, toggle.audioSource.played.Count);
    }

    [Fact]
    public void CarriedFusePoweredBoxOpensTheGateOnce()
    {
        Level.Load();
        var inventory = Level.Make().AddComponent<InventoryManager>();
        var gate = Level.Make("Gate").AddComponent<GateController>();
        (gate.theGate, gate.openedPosition, gate.closedPosition, gate.speed, gate.audioSource) = (Level.Make("Bars"), Level.Make("Up", 0f, 3f, 0f), Level.Make("Down"), 2f, Sound("Grind"));
        var box = Level.Make("Fusebox").AddComponent<FuseboxController>();
        (box.onLight, box.offLight, box.fusePrefab, box.gateController) = (Level.Make(), Level.Make(), Level.Make(), gate);
        var fuse = Level.Make().AddComponent<FuseManager>();
        (fuse.fuseID, fuse.fuseboxController) = (7, box);
        Engine.Frame(0.05f);
        // Without fuse 7 carried, using it changes nothing.
        fuse.UseFuse();
        Engine.Frame(0.05f);
        Assert.False(box.hasFuse || box.onLight.activeSelf || box.fusePrefab.activeSelf);

        // Two fuses with ID 7 fill two spaces; using one should consume one and leave the other.
        inventory.Items.AddRange(new[] { new Item { itemId = 7 }, new Item { itemId = 7 } });
        inventory.currentInventorySpace = 2;
        Engine.Frame(0.05f);
        fuse.UseFuse();
        // Two seconds is enough for the gate, at speed 2, to travel 3 up to the opened marker, and
        // its grind sound plays once.
        Level.Run(2f);
        Assert.True(box.hasFuse && box.onLight.activeSelf && !box.offLight.activeSelf && box.fusePrefab.activeSelf);
        Assert.Equal((1, 1), (inventory.Items.Count, inventory.currentInventorySpace));
        Assert.Equal(3f, gate.theGate.transform.position.y);
        Assert.Single(gate.audioSource.played);
    }

    [Fact]
    public void GeneratorRunsWithBothFusesPlacedAndOpensTheDoor()
    {
        Level.Load();
        var inventory = Level.Make().AddComponent<InventoryManager>();
        var generator = Level.Make("Generator").AddComponent<GeneratorController>();
        (generator.fuseAID, generator.onLightA, generator.offLightA, generator.fuseAPrefab) = (1, Level.Make(), Level.Make(), Level.Make());
        (generator.fuseBID, generator.onLightB, generator.offLightB, generator.fuseBPrefab) = (2, Level.Make(), Level.Make(), Level.Make());
        (generator.doorToUnlock, generator.objectsToActivate, generator.objectsToDeactivate) = (Door(), new() { Level.Make("Lamp") }, new() { Level.Make("Dark") });
        generator.objectsToActivate[0].SetActive(false);
        // Only fuse A (ID 1) is carried, so placing lights A alone while the generator stays off
        // and the door stays locked.
        inventory.Items.Add(new Item { itemId = 1 });
        Engine.Frame(0.05f);
        generator.PlaceFuse();
        Engine.Frame(0.05f);
        Assert.True(generator.onLightA.activeSelf && !generator.onLightB.activeSelf);
        Assert.False(generator.isGeneratorOn || generator.objectsToActivate[0].activeSelf);
        Assert.True(generator.doorToUnlock.doorStates.isLocked);

        // Once fuse B is placed too, the generator starts: the door becomes an unlocked scene
        // transition, and the lamp and the dark object swap.
        inventory.Items.Add(new Item { itemId = 2 });
        Engine.Frame(0.05f);
        generator.PlaceFuse();
        Engine.Frame(0.05f);
        Assert.True(generator.isGeneratorOn && generator.onLightB.activeSelf && generator.fuseBPrefab.activeSelf);
        Assert.True(generator.doorToUnlock.doorStates.isSceneTransition && !generator.doorToUnlock.doorStates.isLocked);
        Assert.True(generator.objectsToActivate[0].activeSelf && !generator.objectsToDeactivate[0].activeSelf);
    }

    [Fact]
    public void KeypadPausesTakesDigitsAndUnlocksTheDoorOnTheRightCode()
    {
        Level.Load();
        // The keypad is expected to hide this PlayerManager-tagged object while it is open and
        // show it again afterwards.
        var playerManager = Level.Make("Player Manager", tag: "PlayerManager");
        var keypad = Level.Make("Keypad").AddComponent<KeypadController>();
        (keypad.codeInputField, keypad.correctCode, keypad.keypadPopUp, keypad.doorController) = (Level.Make().AddComponent<TMP_InputField>(), "0451", Level.Make("Pad"), Door());
        (keypad.clickAudio, keypad.rightAudio, keypad.wrongAudio) = (Sound("Click"), Sound("Right"), Sound("Wrong"));
        Engine.Frame(0.05f);
        // Viewing opens the pop-up, stops time and frees the cursor.
        keypad.isViewingKeypad = true;
        Engine.Frame(0.05f);
        Assert.True(keypad.keypadPopUp.activeSelf && !playerManager.activeSelf);
        Assert.True(Time.timeScale == 0f && Cursor.visible && Cursor.lockState == CursorLockMode.None);
        keypad.pressOne();
        keypad.pressTwo();
        Assert.Equal("12", keypad.codeInputField.text);
        // Back removes the 2 and 9 then makes 19, which is wrong, so the field is cleared and the
        // wrong sound plays.
        keypad.pressBack();
        keypad.pressNine();
        keypad.pressSend();
        Assert.Equal("", keypad.codeInputField.text);
        Assert.Single(keypad.wrongAudio.played);

        keypad.isViewingKeypad = true;
        // 0451 matches, and the next frame closes the pop-up, shows the player manager again and
        // unlocks the door.
        keypad.pressZero();
        keypad.pressFour();
        keypad.pressFive();
        keypad.pressOne();
        keypad.pressSend();
        Engine.Frame(0.05f);
        Assert.True(!keypad.keypadPopUp.activeSelf && playerManager.activeSelf);
        Assert.True(keypad.doorController.doorStates.isUnlocked && !keypad.doorController.doorStates.isLocked);
        Assert.Single(keypad.rightAudio.played);
        // ResumeGame sets time back to 1 and locks and hides the cursor again.
        keypad.ResumeGame();
        Assert.True(Time.timeScale == 1f && !Cursor.visible && Cursor.lockState == CursorLockMode.Locked);
    }

    [Fact]
    public void PickingUpANoteRecordsItAndShowsANotification()
    {
        Level.Load();
        var notes = Level.Make().AddComponent<NoteManager>();
        Level.Make().AddComponent<InventoryManager>().notificationContent = Level.Make("Notifications").transform;
        var note = Level.Make("Note").AddComponent<NoteController>();
        (note.noteType, note.notePrefab, note.notificationPopUp) = (NoteType.guardNote, note.gameObject, Level.Make("Pop-up"));
        // The note's prefab is its own object, so picking it up destroys the note, records the
        // guard note and adds one notification under the content transform.
        note.PickUp();
        Engine.Frame(0.05f);
        Assert.True(notes.notes.hasGuardNote && note == null);
        Assert.Equal(1, InventoryManager.Instance.notificationContent.childCount);
    }

    [Fact]
    public void OpeningAContainerSwapsTheDoorAndShowsTheContents()
    {
        Level.Load();
        var container = Level.Make("Locker").AddComponent<OpenContainer>();
        (container.thisDoor, container.otherDoor, container.doorAudio, container.doorClip) = (Level.Make(), Level.Make(), Level.Audio(), Level.Clip("Creak"));
        container.contents.Add(Level.Make("Ammo"));
        container.otherDoor.SetActive(false);
        container.contents[0].SetActive(false);
        // Opening hides this door, shows the other door and the contents, and plays the creak
        // once.
        container.Open();
        Assert.True(!container.thisDoor.activeSelf && container.otherDoor.activeSelf && container.contents[0].activeSelf);
        Assert.Equal(new[] { "Creak" }, Heard(container.doorAudio));
    }

    [Fact]
    public void ComputerKeepsItsOverlayUntilTheRightPasswordAndOpensWindows()
    {
        Level.Load();
        // This PlayerManager-tagged object is expected to be hidden while the computer is open.
        var player = Level.Make("Player Manager", tag: "PlayerManager");
        var pc = Level.Make("PC").AddComponent<PCController>();
        (Level.Make("Keypad").AddComponent<KeypadController>().keypadPopUp = Level.Make()).SetActive(false);
        (pc.codeInputField, pc.correctCode, pc.pcPopUp, pc.passwordOverlay) = (Level.Make().AddComponent<TMP_InputField>(), "hunter2", Level.Make(), Level.Make());
        (pc.clickAudio, pc.rightAudio, pc.wrongAudio) = (Sound("Click"), Sound("Right"), Sound("Wrong"));
        // The four windows are gathered so the close and open calls can be checked together.
        var windows = new[] { pc.passwordManagerWindow = Level.Make(), pc.fileManagerWindow = Level.Make(), pc.photoAWindow = Level.Make(), pc.noteAWindow = Level.Make() };
        // Viewing shows the pop-up with its password overlay, stops time and hides the player
        // manager.
        pc.isViewingPC = true;
        Engine.Frame(0.05f);
        Assert.True(pc.pcPopUp.activeSelf && pc.passwordOverlay.activeSelf && Time.timeScale == 0f && !player.activeSelf);
        pc.codeInputField.text = "hunter2";
        // The right password removes the overlay.
        pc.pressSend();
        Engine.Frame(0.05f);
        Assert.False(pc.passwordOverlay.activeSelf);
        pc.codeInputField.text = "guess";
        // A wrong one brings the overlay back and clears the field, so one right sound and one
        // wrong sound play in all.
        pc.pressSend();
        Engine.Frame(0.05f);
        Assert.True(pc.passwordOverlay.activeSelf && pc.codeInputField.text == "");
        Assert.Equal((1, 1), (pc.rightAudio.played.Count, pc.wrongAudio.played.Count));

        pc.closePasswordWindow();
        pc.closeFileWindow();
        pc.closePhotoA();
        pc.closeNoteA();
        Assert.DoesNotContain(windows, w => w.activeSelf);
        pc.openPasswordWindow();
        pc.openFileWindow();
        pc.openPhotoA();
        pc.openNoteA();
        Assert.All(windows, w => Assert.True(w.activeSelf));
    }

    [Fact]
    public void HangingPropShowsItsBrokenModelOnceDamageReachesTheThreshold()
    {
        Level.Load();
        var prop = Level.Make("Lamp").AddComponent<PropDamage>();
        (prop.damageThreshold, prop.fixedPrefab, prop.brokenPrefab) = (30f, Level.Make(), Level.Make());
        // 29 is under the threshold of 30, so the fixed model stays; 30 swaps it for the broken
        // one.
        prop.Break(29f);
        Engine.Frame(0.05f);
        Assert.True(prop.fixedPrefab.activeSelf && !prop.brokenPrefab.activeSelf);
        prop.Break(30f);
        Engine.Frame(0.05f);
        Assert.True(!prop.fixedPrefab.activeSelf && prop.brokenPrefab.activeSelf);
    }

    [Fact]
    public void SafeDialsWrapAndTheRightCombinationOpensIt()
    {
        Level.Load();
        Level.Make("Player Manager", tag: "PlayerManager");
        var safe = Level.Make("Safe").AddComponent<SafeController>();
        (safe.firstCorrectNumber, safe.secondCorrectNumber, safe.thirdCorrectNumber, safe.fourthCorrectNumber) = (0, 2, 0, 9);
        (safe.closedDoor, safe.openedDoor, safe.safeContents, safe.safePopUp) = (Level.Make(), Level.Make(), Level.Make(), Level.Make());
        (safe.firstNumberVisual, safe.secondNumberVisual) = (Level.Make().AddComponent<TextMeshProUGUI>(), Level.Make().AddComponent<TextMeshProUGUI>());
        (safe.thirdNumberVisual, safe.fourthNumberVisual) = (Level.Make().AddComponent<TextMeshProUGUI>(), Level.Make().AddComponent<TextMeshProUGUI>());
        (safe.clickAudio, safe.rightAudio) = (Sound("Click"), Sound("Right"));
        safe.openedDoor.SetActive(false);
        safe.safeContents.SetActive(false);
        (safe.firstNumber, safe.isViewingSafe) = (5, true);
        // From 5, five steps up wrap the first dial to 0, its correct number, while its text is
        // expected to read 10.
        for (int i = 0; i < 5; i++) safe.UpNumberA();
        // One step up on the second dial gives 1, not yet the 2 it needs, so the code is not
        // accepted.
        safe.UpNumberB();
        Engine.Frame(0.05f);
        Assert.Equal(("10", 0), (safe.firstNumberVisual.text, safe.firstNumber));
        Assert.True(safe.safePopUp.activeSelf && !safe.codeAccepted);

        // A second step gives 2, and stepping the fourth dial down from 0 wraps it to 9, which
        // completes 0, 2, 0, 9.
        safe.UpNumberB();
        safe.DownNumberD();
        // Within 0.2 seconds the safe opens, closes its pop-up, restores time and locks the
        // cursor.
        Level.Run(0.2f);
        Assert.Equal("9", safe.fourthNumberVisual.text);
        Assert.True(safe.codeAccepted && !safe.closedDoor.activeSelf && safe.openedDoor.activeSelf && safe.safeContents.activeSelf);
        Assert.True(!safe.safePopUp.activeSelf && Time.timeScale == 1f && Cursor.lockState == CursorLockMode.Locked);
        Assert.Single(safe.rightAudio.played);
    }

    [Fact]
    public void StepOnSoundPlaysForThePlayerEachTimeOrOnceForAnything()
    {
        Level.Load();
        var player = Level.Player();
        var creak = Level.Make("Creak", 0f, 0f, 10f).AddComponent<StepOnAudio>();
        Level.Zone(creak.gameObject);
        creak.stepAudio = Sound("Creak");
        var bell = Level.Make("Bell", 0f, 0f, 20f).AddComponent<StepOnAudio>();
        Level.Zone(bell.gameObject);
        (bell.stepAudio, bell.isOneTime) = (Sound("Bell"), true);
        // The rat starts inside the creak zone and later walks into the bell zone.
        var rat = Level.Make("Rat", 0f, 0f, 10f);
        rat.AddComponent<SphereCollider>();
        Engine.Frame(0.05f);
        // The rat rings the one-time bell, so the player reaching it later adds nothing.
        Walk(rat, 20f);
        // The player enters the creak zone twice, once for each move to 10, and each entry plays
        // the sound.
        foreach (float z in new[] { 10f, 0f, 10f, 0f, 20f }) Walk(player, z);
        Assert.Equal(2, creak.stepAudio.played.Count);
        Assert.Single(bell.stepAudio.played);
    }

    [Fact]
    public void CarriedKeyUnlocksTheDoorForGood()
    {
        Level.Load();
        var inventory = Level.Make().AddComponent<InventoryManager>();
        var unlock = Level.Make().AddComponent<UnlockManager>();
        (unlock.keyID, unlock.theDoor) = (3, Door());
        Engine.Frame(0.05f);
        Assert.True(unlock.theDoor.doorStates.isLocked);
        // Carrying key 3 for one frame unlocks the door.
        inventory.Items.Add(new Item { itemId = 3 });
        Engine.Frame(0.05f);
        // Dropping the key afterwards leaves the door unlocked.
        inventory.Items.Clear();
        Engine.Frame(0.05f);
        Assert.True(unlock.theDoor.doorStates.isUnlocked && !unlock.theDoor.doorStates.isLocked);
    }

    [Fact]
    public void WindowBreaksAtItsThresholdWithItsFreezeTriggerAndLoopingSound()
    {
        Level.Load();
        var window = Level.Make("Window").AddComponent<WindowController>();
        (window.damageThreshold, window.fixedPrefab, window.brokenPrefab, window.freezeTrigger) = (5f, Level.Make(), Level.Make(), Level.Make());
        (window.windowAudio, window.fixedAudio, window.brokenAudio) = (Level.Audio(), Level.Clip("Wind"), Level.Clip("Gale"));
        // 4 is below the threshold of 5, so the window stays whole and its freeze trigger stays
        // hidden.
        window.Break(4f);
        Level.Run(0.2f);
        Assert.True(window.fixedPrefab.activeSelf && !window.brokenPrefab.activeSelf && !window.freezeTrigger.activeSelf);
        // 5 breaks the window: the broken model and the freeze trigger show, and the audio
        // switches from the fixed clip to the broken one and keeps playing.
        window.Break(5f);
        Level.Run(0.2f);
        Assert.True(!window.fixedPrefab.activeSelf && window.brokenPrefab.activeSelf && window.freezeTrigger.activeSelf);
        Assert.True(window.windowAudio.isPlaying && window.windowAudio.clip == window.brokenAudio);
        Assert.Equal(new[] { "Wind", "Gale" }, Heard(window.windowAudio));
    }
}
