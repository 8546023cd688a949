// What the main menu scenes ("Main Menu", "Demo Main Menu", "Raven Demo Main Menu") hold: the
// persistent object, GameMaster, music, language, the boot warning, the title buttons, the save
// slots and history, the options pages and the credits, with their buttons and events wired as the
// scene wires them. Art is blank; texts hold their localization keys.
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static partial class Scenes
{
    // Slots 0-2 are the normal slots, 3 the hard-mode one. The slot buttons set the mode a run is
    // played in: a normal run is played in NormalMode, since in Default the game never saves the
    // slot (SaveCurrentSlotData) nor records wins (TriggerBossDeath); the demo menus play Demo.
    public const int HardModeSlot = 3;

    static void BuildMenu(string sceneName)
    {
        bool demo = sceneName.Contains("Demo");
        BuildPersistent(sceneName.Contains("Raven"));
        var cam = Make<Camera>("Main Camera");
        cam.tag = "MainCamera";
        var gm = BuildGameMaster();
        Make<MusicManagerScript>("MusicManager");
        var language = Make<LanguageScript>("Language");
        foreach (var font in new[] { "scrollsMainFont", "scrollsJapaneseFallbackFont", "scrollsChineseFallbackFont", "scrollsRussianFallbackFont" })
            Set(language, font, ScriptableObject.CreateInstance<TMP_FontAsset>());
        var canvas = Obj("Canvas", null).transform;

        // Title screen: PC and console button groups; the boot warning sits on top of it.
        var title = Obj("MainMenu", canvas);
        var pc = Obj("PcButtons", title.transform);
        var menu = Make<MenuPcConsoleManager>("MenuPcConsoleManager", title.transform);
        var slots = Obj("SlotsMenu", canvas, false);
        var options = Obj("Options", canvas, false);
        var credits = Obj("CreditsMenu", canvas, false);
        var play = Btn("Play", pc.transform, null);
        Set(menu, "firstSelectedButton", play);
        Set(menu, "consoleFirstSelectedButton", Btn("ConsolePlay", Obj("ConsoleButtons", title.transform).transform, null));
        ((UnityEvent)Get(menu, "slotMenuToMainPc")).AddListener(() => { slots.SetActive(false); title.SetActive(true); menu.SelectFirstButton(); });
        var optionsButton = Btn("OptionsButton", pc.transform, null);
        Btn("Credits", pc.transform, () => { title.SetActive(false); credits.SetActive(true); });
        var social = Btn("Discord", pc.transform, null).gameObject.AddComponent<SocialMediaButtonScript>();
        Fields(social, "discordLink", "https://discord.example/invite", "chineseLink", "https://social.example/zh", "imageToChange", social.gameObject.AddComponent<Image>());
        social.GetComponent<Button>().onClick.AddListener(social.OpenSocialMediaLink);
        Btn("Quit", pc.transform, gm.QuitGame);

        var warning = Make<DemoBootWarningScript>("BootWarning", canvas);
        Fields(warning, "anyKeyText", Obj("AnyKeyText", warning.transform, false), "steamWarning", Obj("SteamWarning", warning.transform, false),
            "consoleWarning", Obj("ConsoleWarning", warning.transform, false));
        var anyButton = warning.gameObject.AddComponent<AnyButtonEventScript>();
        Fields(anyButton, "dontSubscribeAutomatically", true, "delayToAllowAnyButtonPress", 0.5f);
        anyButton.anyButtonEvent.AddListener(warning.ButtonPressed);

        // Save slots: three normal slots and the hard-mode slot, the UI door that loads the run,
        // and the history view beside them.
        var door = Obj("UiDoor", canvas, false);
        door.AddComponent<UiDoorCallLoadEventScript>();
        door.AddComponent<Animator>().runtimeAnimatorController = Controller("UiDoor.json");
        var slotButtons = new Button[HardModeSlot + 1];
        for (int i = 0; i <= HardModeSlot; i++)
            slotButtons[i] = Slot(slots.transform, gm, door, i, i == HardModeSlot ? DataSingleton.GameMode.HardMode
                : demo ? DataSingleton.GameMode.Demo : DataSingleton.GameMode.NormalMode);
        var defaultSlot = slots.AddComponent<DefaultSelectedSlotScript>();
        Set(defaultSlot, "buttons", slotButtons);
        var history = History(slots.transform, gm);
        var slotsAndHistory = slots.AddComponent<SlotsAndHistoryMenuScript>();
        var toHistory = Btn("History", slots.transform, slotsAndHistory.MoveCameraToHistoryPosition);
        var toSlots = Btn("HistoryBack", slots.transform, slotsAndHistory.MoveCameraToSlotsPosition);
        Fields(slotsAndHistory, "cameraObj", cam.transform, "slotsCameraPositionX", 0f, "historyCameraPositionX", 20f, "maximumTweenDuration", 1f,
            "selectInputTipObj", Obj("SelectTip", slots.transform), "returnInputTipObj", Obj("ReturnTip", slots.transform),
            "historyButton", toSlots, "slotsButton", toHistory);
        Btn("SlotsBack", slots.transform, menu.SlotMenuToMainTransition);
        play.onClick.AddListener(() => { title.SetActive(false); slots.SetActive(true); defaultSlot.SelectSlotButton(); history.UpdateHistorySlots(); });

        BuildOptions(options, title, optionsButton, menu);

        // Credits: sections that fade in turn, and the way back.
        var creditsScript = credits.AddComponent<MenuCreditsScript>();
        var sections = new FadeTextScript[3];
        for (int i = 0; i < sections.Length; i++) sections[i] = Inactive(Fade("CreditSection" + i, credits.transform));
        Fields(creditsScript, "creditSectionArray", sections, "creditSectionHoldTimeArray", new[] { 3f, 3f, 3f });
        Btn("CreditsBack", credits.transform, () => { credits.SetActive(false); title.SetActive(true); menu.SelectFirstButton(); });
    }

    static Button Slot(Transform parent, GameMaster gm, GameObject door, int number, DataSingleton.GameMode mode)
    {
        var root = Obj("Slot" + number, parent);
        var slot = root.AddComponent<RunSlotScript>();
        var button = Btn("Slot" + number + "Button", root.transform, null);
        var select = button.gameObject.AddComponent<SelectEvents>();
        select.onSelect.AddListener(slot.SlotSelect);
        select.onDeselect.AddListener(slot.SlotDeselect);
        button.onClick.AddListener(slot.SetGameLoadEvent);
        button.onClick.AddListener(slot.PlayerSlotLoadSound);
        button.onClick.AddListener(() => door.SetActive(true));
        slot.loadGameEvent.AddListener(() => gm.SetGameModeTo((int)mode));
        slot.loadGameEvent.AddListener(() => gm.SetCurrentSaveSlotTo(number));
        slot.loadGameEvent.AddListener(() => gm.LoadCurrentSlotData(number));

        var delete = Obj("Slot" + number + "Delete", root.transform, false).AddComponent<DeleteSlotScript>();
        Fields(delete, "fillImage", Make<Image>("Fill", delete.transform), "deleteText", Text("DeleteText", delete.transform, "delete-key"),
            "deleteArrow", Make<Image>("Arrow", delete.transform), "inputHandler", gm.GetComponent<InputHandler>());
        delete.deleteSlotEvent.AddListener(slot.DeleteSlotData);
        var knot = Make<SpriteRenderer>("Knot", root.transform);
        var retries = Obj("Retries", root.transform, false);
        Fields(slot, "saveSlotNumber", number, "hardModeSlot", mode == DataSingleton.GameMode.HardMode, "kamiIconsParentObj", knot,
            "kamiIconArray", Sprites("KamiIcon", knot.transform, 10), "kamiIconColorArray", Colors(10), "retriesBallArray", Sprites("RetryBall", retries.transform, 9),
            "retriesOrbit", Make<SpriteRenderer>("Orbit", root.transform), "retriesParentObj", retries, "saveSlotBackgroundImageToChange", Make<SpriteRenderer>("Background", root.transform),
            "runTimeTextToChange", Text("RunTime", root.transform, ""), "slotTitleIcon", Text("SlotTitle", root.transform, ""), "deleteObj", delete.gameObject,
            "newGameTextToChange", Text("NewGameText", root.transform, ""), "newGameText", "new game-key", "invisibleButton", button);
        if (mode == DataSingleton.GameMode.HardMode)
            Fields(slot, "hardModeChainSprites", Sprites("Chain", root.transform, 3), "hardModeSlotLines", new[] { Obj("SlotLines", root.transform, false) },
                "hardModeCutsceneBlackPanel", Inactive(Fade("ChainCutscenePanel", root.transform)), "chainBreakObj", Obj("ChainBreak", root.transform, false));
        return button;
    }

    static HistorySlotsManagerScript History(Transform parent, GameMaster gm)
    {
        var manager = Make<HistorySlotsManagerScript>("HistorySlots", parent);
        var rows = new HistorySlotScript[10];
        for (int i = 0; i < rows.Length; i++)
        {
            var row = rows[i] = Make<HistorySlotScript>("HistoryRow" + i, manager.transform);
            var icons = Obj("KamiIcons", row.transform, false);
            Fields(row, "kamiIconsParentObj", icons, "kamiIconArray", Sprites("KamiIcon", icons.transform, 10),
                "historySlotBackgroundImageToChange", Make<SpriteRenderer>("Background", row.transform), "runTimeTextToChange", Text("RunTime", row.transform, ""),
                "tairaPlayerWasDefeatedIcon", Obj("TairaDefeatedIcon", Obj("TairaIcons", row.transform).transform), "hardmodeIcon", Obj("HardModeIcon", row.transform, false));
        }
        Fields(manager, "historySlotScriptArray", rows, "kamiColorsArray", Colors(12), "historySlotBackgroundFailRunColor", Color.black, "gameMaster", gm);
        return manager;
    }

    /// <summary>
    /// The options: a main page and the Game (with the language), Video, Audio and Controls pages.
    /// Every page change goes through OptionsMenuTransitionsHandler and the fade panel, whose
    /// animation calls the stored transition half-way. Leaving the options disables the root,
    /// whose OptionsMenuSaveHandler then saves once.
    /// </summary>
    static void BuildOptions(GameObject options, GameObject title, Button optionsButton, MenuPcConsoleManager menu)
    {
        var canvas = options.transform.parent;
        var panel = Obj("FadePanel", canvas, false);
        var panelHandler = panel.AddComponent<OptionsMenuTransitionsHandler>();
        Set(panel.AddComponent<FadeTextScript>(), "curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f)));
        panel.AddComponent<Animator>().runtimeAnimatorController = Controller("OptionsFadePanel.json");
        options.AddComponent<OptionsMenuSaveHandler>();
        var main = Obj("OptionsMain", options.transform);
        var first = Btn("GameOptions", main.transform, null);

        // A button that goes from one page to another the way the options do it.
        void Go(Button b, GameObject from, GameObject to, Selectable select, UnityAction also = null)
        {
            var handler = b.gameObject.AddComponent<OptionsMenuTransitionsHandler>();
            Set(handler, "fadePanel", panelHandler);
            handler.thisTransitionEvent.AddListener(() => { from.SetActive(false); to.SetActive(true); also?.Invoke(); if (select != null) select.Select(); });
            b.onClick.AddListener(handler.SetThisTransitionEventAsStatic);
        }

        Go(optionsButton, title, options, first);
        Go(Btn("OptionsBack", main.transform, null), options, title, null, menu.SelectFirstButton);

        // Game page: clock, shakes, skip-intro and the language.
        var game = Obj("GamePage", options.transform, false);
        var gameMenu = game.AddComponent<GameMenuScript>();
        Fields(gameMenu, "displayClockText", Text("DisplayClockText", game.transform, ""), "screenShakeIntensityText", Text("ScreenShakeText", game.transform, ""),
            "controllerShakeIntensityText", Text("ControllerShakeText", game.transform, ""), "skipIntroText", Text("SkipIntroText", game.transform, ""));
        foreach (var setting in new[] { "DisplayClock", "ScreenShakeIntensity", "ControllerShakeIntensity", "SkipIntro" })
            foreach (var way in new[] { "Next", "Previous" })
                Btn(way + setting, game.transform, Delegate<UnityAction>(gameMenu, "Set" + way + setting));
        Btn("GameApply", game.transform, gameMenu.ApplyChanges);
        var languageMenu = game.AddComponent<LanguageMenuScript>();
        Btn("NextLanguage", game.transform, languageMenu.CallSetNextLanguage);
        Btn("PreviousLanguage", game.transform, languageMenu.CallSetPreviousLanguage);
        Text("LanguageTitle", game.transform, "language-key").gameObject.AddComponent<TextLocalizationScript>();

        // Video page: resolution, screen mode, framerate and vsync.
        var video = Obj("VideoPage", options.transform, false);
        var videoMenu = video.AddComponent<VideoMenuScript>();
        var rows = new RectTransform[4];
        for (int i = 0; i < rows.Length; i++) rows[i] = Make<RectTransform>("VideoRow" + i, video.transform);
        var framerate = Make<ScrollCompositeButtonScript>("FramerateComposite", video.transform);
        Fields(framerate, "thisTitleImage", Make<Image>("Title", framerate.transform), "thisTitleText", Text("TitleText", framerate.transform, ""),
            "thisGoBackImage", Make<Image>("Back", framerate.transform), "thisGoForwardImage", Make<Image>("Forward", framerate.transform),
            "thisDisplayBox", Make<Image>("Box", framerate.transform), "thisDisplayText", Text("BoxText", framerate.transform, ""));
        Fields(videoMenu, "buttonRectTransformArray", rows, "framerateCompositeButton", framerate, "resolutionText", Text("ResolutionText", video.transform, ""),
            "framerateText", Text("FramerateText", video.transform, ""), "screenModeText", Text("ScreenModeText", video.transform, ""), "vSyncText", Text("VSyncText", video.transform, ""));
        var next = new Button[4];
        string[] settings = { "Resolution", "ScreenMode", "Framerate", "VSync" };
        for (int i = 0; i < settings.Length; i++)
        {
            next[i] = Btn("Next" + settings[i], video.transform, Delegate<UnityAction>(videoMenu, "SetNext" + settings[i]));
            Btn("Previous" + settings[i], video.transform, Delegate<UnityAction>(videoMenu, i == 0 ? "SetPrevioustResolution" : "SetPrevious" + settings[i]));
        }
        Fields(videoMenu, "videoMenuButtonAboveVsync", next[1], "videoMenuButtonBelowVsync", next[2], "vsyncButton", next[3]);
        Btn("VideoApply", video.transform, videoMenu.ApplyChanges);

        // Audio page: one slider per bus, written through the audio singleton.
        var audio = Obj("AudioPage", options.transform, false);
        var sliders = new VolumeSliderScript[3];
        var setters = new Action<Slider>[] { s => AudioSingletonScript.Instance.SetMasterVolume(s), s => AudioSingletonScript.Instance.SetMusicVolume(s), s => AudioSingletonScript.Instance.SetEffectsVolume(s) };
        string[] names = { "MasterVolume", "MusicVolume", "EffectsVolume" }, flags = { "generalSlider", "musicSlider", "nonMusicSlider" };
        for (int i = 0; i < 3; i++)
        {
            var slider = Make<Slider>(names[i], audio.transform);
            slider.maxValue = 10f;
            slider.wholeNumbers = true;
            var setter = setters[i];
            slider.onValueChanged.AddListener(v => setter(slider));
            sliders[i] = slider.gameObject.AddComponent<VolumeSliderScript>();
            Fields(sliders[i], "slider", slider, flags[i], true);
        }

        // Controls page: a rebind row per gameplay action and the reset button.
        var controls = Obj("ControlsPage", options.transform, false);
        RebindTextUpdateScript firstRow = null;
        foreach (var action in GameMaster.FindObjectOfType<GameMaster>(true).GetComponent<PlayerInput>().actions.FindActionMap("Gameplay").actions)
        {
            var rowButton = Btn("Rebind" + action.name, controls.transform, null);
            var row = rowButton.gameObject.AddComponent<RebindTextUpdateScript>();
            row.inputActionReference = InputActionReference.Create(action);
            Fields(row, "bindingDisplayText", Text("BindingText", rowButton.transform, ""), "icon", Make<Image>("Icon", rowButton.transform));
            string actionName = action.name;
            rowButton.onClick.AddListener(() => row.CallStartRebinding(actionName));
            firstRow ??= row;
        }
        Btn("ResetBindings", controls.transform, firstRow.CallResetBindings);

        foreach (var (page, name) in new[] { (game, "Game"), (video, "Video"), (audio, "Audio"), (controls, "Controls") })
        {
            UnityAction opened = page == audio ? () => { foreach (var s in sliders) s.UpdateAudioSliderValues(); } : null;
            Go(page == game ? first : Btn(name + "Options", main.transform, null), main, page, page.GetComponentInChildren<Selectable>(true), opened);
            Go(Btn(name + "Back", page.transform, null), page, main, first);
        }
    }

    // ---- helpers for the menu's repeated shapes ----
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        var button = Make<Button>(name, parent);
        button.gameObject.AddComponent<ButtonScript>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static TMP_Text Text(string name, Transform parent, string text)
    {
        var t = Make<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    static SpriteRenderer[] Sprites(string name, Transform parent, int count)
    {
        var array = new SpriteRenderer[count];
        for (int i = 0; i < count; i++) array[i] = Make<SpriteRenderer>(name + i, parent);
        return array;
    }

    static Color[] Colors(int count)
    {
        var array = new Color[count];
        for (int i = 0; i < count; i++) array[i] = new Color(i / (float)count, 1f - i / (float)count, 0.5f);
        return array;
    }

    static FadeTextScript Fade(string name, Transform parent)
    {
        var fade = Make<FadeTextScript>(name, parent);
        Fields(fade, "curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f)), "textToFade", Text(name + "Text", fade.transform, ""));
        return fade;
    }

    static RuntimeAnimatorController Controller(string file) =>
        RuntimeAnimatorController.FromJson(File.ReadAllText(DataPath(Path.Combine("Animators", file))));

    static T Delegate<T>(object target, string method) where T : System.Delegate => (T)System.Delegate.CreateDelegate(typeof(T), target, method);

    static void Fields(object target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2) Set(target, (string)namesAndValues[i], namesAndValues[i + 1]);
    }

    static object Get(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
