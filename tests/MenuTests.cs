// Boot, main menu, save slots and options, driven through the "Main Menu" scene host/ builds.
using System.IO;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test runs on a new instance, so the MenuScene constructor gives it a reset engine, an empty
/// temporary save folder and a captured console log that AssertNoExceptions reads.
/// </summary>
public class MenuTests : MenuScene
{
    /// <summary>
    /// Reads the volume FMOD really holds on a bus, so the checks cover what reached the audio
    /// system and not only the values kept in DataSingleton.
    /// </summary>
    static float BusVolume(string path)
    {
        RuntimeManager.GetBus(path).getVolume(out float volume);
        return volume;
    }

    [Fact]
    public void BootAppliesThePersistentSaveOrStartsFresh()
    {
        Start();
        Assert.Equal(DataSingleton.GameMode.Default, DataSingleton.CurrentGameMode);
        Assert.Equal("en", DataSingleton.CurrentLanguage);
        Assert.Equal((0.7f, 1f, 1f), (DataSingleton.MasterVolume, DataSingleton.MusicVolume, DataSingleton.EffectsVolume));
        Assert.Equal((-1, 1, 60), (GameMaster.FramerateInGame, QualitySettings.vSyncCount, Application.targetFrameRate));
        Assert.Equal("UI", Gm.PlayerInput.currentActionMap.name);
        // Booting alone writes no persistent file; one appears only when something saves.
        Assert.False(File.Exists(PersistentFile));

        // StartWithSaves adds saveIconWarning "1" to this dictionary, saves it through SaveScript
        // and restarts, so these values are applied by the boot itself.
        StartWithSaves(Dict("currentLanguage", "fr", "vSyncCount", "0", "targetFramerate", "3", "volumeMaster", "0.5", "volumeMusic", "0.25",
            "volumeEffects", "0.75", "screenShakeIntensity", "1", "controllerShakeIntensity", "2", "displayClock", "1", "skipIntro", "1",
            "JumpKeyboard", "<Keyboard>/k", "JumpGamepad", "<Gamepad>/buttonNorth"));
        Assert.Equal("fr", DataSingleton.CurrentLanguage);
        // The stored targetFramerate "3" is expected to give FramerateInGame 120.
        Assert.Equal((0, 120), (QualitySettings.vSyncCount, GameMaster.FramerateInGame));
        Assert.Equal((0.5f, 0.25f, 0.75f), (BusVolume("bus:/"), BusVolume("bus:/Music"), BusVolume("bus:/SFX")));
        Assert.Equal((0.5f, 0f), (DataSingleton.ScreenShakeIntensityMultiplier, DataSingleton.GamepadRumbleIntensityMultiplier));
        Assert.True(GameMaster.ShouldDisplayClock && GameMaster.ShouldSkipIntro);
        var jump = Gm.PlayerInput.actions.FindActionMap("Gameplay").FindAction("Jump");
        // Index 0 is the Jump action's keyboard binding and index 1 its gamepad binding, so each
        // saved override must land on its own device.
        Assert.Equal(("<Keyboard>/k", "<Gamepad>/buttonNorth"), (jump.bindings[0].effectivePath, jump.bindings[1].effectivePath));
        AssertNoExceptions();
    }

    [Fact]
    public void BootWarningCreditsSocialLinkAndQuit()
    {
        Start();
        Assert.True(Find("BootWarning").activeSelf);
        Seconds(1);
        Assert.True(Find("AnyKeyText").activeSelf);
        // The game is paused while the warning is shown.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(File.Exists(PersistentFile));
        Press(Key.Enter);
        Engine.Run(2);
        Assert.False(Find("BootWarning").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Find("Play"), EventSystem.current.currentSelectedGameObject);
        // "unsaved" is set only in memory. After the restart its absence shows that no save ran
        // after X, while saveIconWarning "1" shows that dismissing the warning did save.
        P["unsaved"] = "1";
        Press(Key.X);
        Seconds(1);
        Start();
        Assert.Equal("1", P["saveIconWarning"]);
        Assert.False(P.ContainsKey("unsaved"));
        Assert.False(Find("BootWarning").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Click("Credits");
        Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => Find("CreditSection" + i).activeSelf));
        // The credits move on by themselves after 3 seconds, and Enter moves them on again.
        Seconds(3.1f);
        Assert.True(Find("CreditSection1").activeSelf);
        Press(Key.Enter);
        Assert.True(Find("CreditSection2").activeSelf);
        Click("CreditsBack");

        Click("Discord");
        Assert.Equal("https://discord.example/invite", Engine.LastOpenedUrl);
        // The social link depends on the current language.
        DataSingleton.CurrentLanguage = "zh";
        Click("Discord");
        Assert.Equal("https://social.example/zh", Engine.LastOpenedUrl);
        Click("Quit");
        Assert.True(Engine.QuitRequested);
        AssertNoExceptions();
    }

    [Fact]
    public void NewGameOnAnEmptySlotLoadsTheHub()
    {
        StartWithSaves(Dict());
        Click("Play");
        Assert.Equal(Find("Slot1Button"), EventSystem.current.currentSelectedGameObject);
        Assert.Equal("1", P["defaultSelectedSlot"]);
        // The label is expected with one character per line.
        Assert.Equal("N\ne\nw\n \nG\na\nm\ne\n", TextOf("NewGameText", "Slot1"));
        Click("Slot1Button");
        Seconds(2);
        Assert.Equal("Hub", SceneManager.GetActiveScene().name);
        // A new game is expected to start in NormalMode on slot 1, even though the boot mode is
        // Default.
        Assert.Equal((1, DataSingleton.GameMode.NormalMode), (DataSingleton.CurrentSaveSlot, DataSingleton.CurrentGameMode));
        Assert.True(DataSingleton.ShouldPlayIntroIfNotSkipped);
        Assert.True(DataSingleton.ShouldActivateUiDoor);
        AssertNoExceptions();
    }

    [Fact]
    public void SavedSlotsShowTheirRunRageQuitSpendsARetryDeleteAndContinue()
    {
        // Lists use '@' between entries. For example, "0@3" gives the two kami RED and PURPLE
        // checked further down.
        var run = Dict("savedTime", "125.5", "retriesLeft", "2", "defeatedKamiList", "0@3", "unlockedSkillList", "0@3", "savePointIndex", "4");
        var rageQuit = Dict("savedTime", "60", "retriesLeft", "3", "defeatedKamiList", "1", "savePointIndex", "2", "rageQuit", "1");
        var lostRun = Dict("savedTime", "300", "retriesLeft", "0", "defeatedKamiList", "2@5", "savePointIndex", "8", "rageQuit", "1");
        StartWithSaves(Dict(), (0, run), (1, rageQuit), (2, lostRun));
        Click("Play");

        // savedTime 125.5 s is 2 min 5.5 s, shown as "02:05.50".
        Assert.Equal("02:05.50", TextOf("RunTime", "Slot0"));
        Assert.Equal(2, Find("Slot0").GetComponentsInChildren<SpriteRenderer>().Count(s => s.name.StartsWith("RetryBall")));
        Assert.Equal(2, Find("Slot0").GetComponentsInChildren<SpriteRenderer>().Count(s => s.name.StartsWith("KamiIcon") && s.enabled));

        // Opening the slots rewrites the rage-quit slot: one retry is taken (3 → 2), revival is
        // flagged, the floating head spawn takes its savePointIndex 2, and rageQuit is removed.
        var revived = Gm.SaveScript.ReturnSavedSlotData(1);
        Assert.Equal(("2", "1", "2"), (revived["retriesLeft"], revived["playerIsBeingRevived"], revived["npcFloatingHeadSpawn"]));
        Assert.False(revived.ContainsKey("rageQuit"));
        // A rage quit with 0 retries deletes the slot, and its run (300 s, kami 2@5) goes into the
        // history list.
        Assert.False(File.Exists(SlotFile(2)));
        Assert.StartsWith("1_0_300_2@5@7", P["historySlotsList"]);

        Find("Slot1Button").GetComponent<UnityEngine.UI.Button>().Select();
        Engine.Run(1);
        // The key is held by hand across 2.5 s, since Press would release it after a few frames.
        // Holding it deletes the selected slot's file and clears its time.
        Keyboard.current[Key.S].Press();
        Seconds(2.5f);
        Keyboard.current[Key.S].Release();
        Engine.Run(1);
        Assert.False(File.Exists(SlotFile(1)));
        Assert.Equal("", TextOf("RunTime", "Slot1"));

        Click("Slot0Button");
        Seconds(2);
        Assert.Equal("Hub", SceneManager.GetActiveScene().name);
        Assert.Equal((0, 2, 125.5f), (DataSingleton.CurrentSaveSlot, DataSingleton.NumberOfRetriesLeft, DataSingleton.CurrentClockTime));
        Assert.Equal(new[] { DataSingleton.Kami.RED, DataSingleton.Kami.PURPLE }, DataSingleton.defeatedKamiList);
        // A continued run skips the intro, unlike the new game above.
        Assert.False(DataSingleton.ShouldPlayIntroIfNotSkipped);
        AssertNoExceptions();
    }

    [Fact]
    public void HistoryRowsAndTheChainedHardModeSlot()
    {
        // History rows are separated by '#'. The lock list keeps the hard-mode slot chained.
        StartWithSaves(Dict("historySlotsList", "1_0_300_2@5@7#2_1_4000_0@1@2@3@4@5@6@7@8@9@11", "deathModeLockList", "0@4@6"),
            (HardSlot, Dict("savedTime", "10", "retriesLeft", "1", "defeatedKamiList", "")));
        Click("Play");
        Assert.Equal(("05:00.00", "06:40.00"), (TextOf("RunTime", "HistoryRow0"), TextOf("RunTime", "HistoryRow1")));
        Assert.Equal((false, true), (Child("HistoryRow0", "HardModeIcon").activeSelf, Child("HistoryRow1", "HardModeIcon").activeSelf));
        // The first row's list 2@5@7 gives three enabled kami icons.
        Assert.Equal(3, Find("HistoryRow0").GetComponentsInChildren<SpriteRenderer>().Count(s => s.enabled && s.name.StartsWith("KamiIcon")));
        Assert.Equal(1, Find("Slot3").GetComponentsInChildren<SpriteRenderer>().Count(s => s.name.StartsWith("Chain")));
        Assert.False(Find("Slot3Button").activeSelf);
        // The save written for the hard slot is expected to be gone after the boot while the slot
        // is chained.
        Assert.False(File.Exists(SlotFile(HardSlot)));

        Click("History");
        Seconds(1.1f);
        // History moves the menu camera to x = 20 and selects its back button. Back returns the
        // camera to 0 and reselects History.
        Assert.Equal((20f, Find("HistoryBack")), (Camera.main.transform.position.x, EventSystem.current.currentSelectedGameObject));
        Click("HistoryBack");
        Seconds(1.1f);
        Assert.Equal((0f, Find("History")), (Camera.main.transform.position.x, EventSystem.current.currentSelectedGameObject));

        // Changing the lock list and restarting plays the chain break. The slot button appears
        // only after it, and the list is expected rewritten to "0@4@6@9".
        P["deathModeLockList"] = "1@4@6@9";
        Gm.CallSavePersistentData();
        Start();
        Click("Play");
        Assert.True(Find("ChainBreak").activeSelf);
        Assert.False(Find("Slot3Button").activeSelf);
        Seconds(4);
        Assert.True(Find("Slot3Button").activeSelf);
        Assert.Equal("0@4@6@9", P["deathModeLockList"]);
        Click("Slot3Button");
        Seconds(2);
        Assert.Equal("Hub", SceneManager.GetActiveScene().name);
        Assert.Equal((HardSlot, DataSingleton.GameMode.HardMode), (DataSingleton.CurrentSaveSlot, DataSingleton.CurrentGameMode));
        AssertNoExceptions();
    }

    const int HardSlot = Scenes.HardModeSlot;

    [Fact]
    public void OptionsWriteTheirKeysAndSaveOnceOnLeaving()
    {
        StartWithSaves(Dict());
        // Option menus are reached through transitions, so each click runs 40 frames.
        Click("OptionsButton", 40);
        Click("GameOptions", 40);
        Assert.Equal("Language", TextOf("LanguageTitle"));
        // Starting from "en", Next gives "pt-br" and Previous twice gives "fr". The language is
        // already written to the persistent data before any Apply.
        Click("NextLanguage");
        Assert.Equal(("pt-br", "Idioma"), (DataSingleton.CurrentLanguage, TextOf("LanguageTitle")));
        Click("PreviousLanguage");
        Click("PreviousLanguage");
        Assert.Equal(("fr", "Langue", "fr"), (DataSingleton.CurrentLanguage, TextOf("LanguageTitle"), P["currentLanguage"]));
        Click("NextDisplayClock");
        Click("NextScreenShakeIntensity");
        Click("PreviousControllerShakeIntensity");
        Click("NextSkipIntro");
        Click("GameApply");
        // These keys are checked after GameApply.
        Assert.Equal(("1", "1", "2", "1"), (P["displayClock"], P["screenShakeIntensity"], P["controllerShakeIntensity"], P["skipIntro"]));
        Click("GameBack", 40);

        Click("VideoOptions", 40);
        Click("NextFramerate");
        Click("NextVSync");
        Click("VideoApply");
        Assert.Equal(("1", "1", 30), (P["targetFramerate"], P["vSyncCount"], GameMaster.FramerateInGame));
        Click("VideoBack", 40);

        Click("AudioOptions", 40);
        Assert.Equal(Find("MasterVolume"), EventSystem.current.currentSelectedGameObject);
        // One D press raises the selected master slider from 0.7 to 0.8, both in the save key and
        // on the FMOD bus.
        Press(Key.D);
        Assert.Equal(("0.8", 0.8f), (P["volumeMaster"], BusVolume("bus:/")));
        Click("AudioBack", 40);

        Click("ControlsOptions", 40);
        Click("RebindJump");
        // After RebindJump the next key pressed becomes the keyboard binding.
        Press(Key.K);
        Assert.Equal("<Keyboard>/k", P["JumpKeyboard"]);
        Click("ControlsBack", 40);

        // Deleting the file first shows that leaving Options is what writes it.
        File.Delete(PersistentFile);
        Click("OptionsBack", 40);
        Assert.True(File.Exists(PersistentFile));

        Start();
        Assert.Equal(("fr", "<Keyboard>/k"), (DataSingleton.CurrentLanguage, Gm.PlayerInput.actions.FindAction("Gameplay/Jump").bindings[0].effectivePath));
        // The UI action map is active in the menu, so the Gameplay map must be switched on before
        // the rebound K can set JumpInput.
        Gm.SwitchCurrentActionMapToGameplay();
        Engine.Run(2);
        Keyboard.current[Key.K].Press();
        Engine.Run(1);
        Assert.True(Gm.InputHandler.JumpInput);
        Keyboard.current[Key.K].Release();
        // With no option changed since the boot, leaving Options writes no file.
        File.Delete(PersistentFile);
        Click("OptionsButton", 40);
        Click("OptionsBack", 40);
        Assert.False(File.Exists(PersistentFile));
        AssertNoExceptions();
    }
}
