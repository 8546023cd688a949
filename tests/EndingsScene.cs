// What the pause, death and ending scenes hold, besides what every gameplay
// scene holds (GameScene.BuildGameplay): Taira's fight with its hands and data, the ending video
// player with its credits, the tenth kami's energy ball and floating head, the pause menu with its
// skill browser, the death screens and the hub's deaths rock.
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builders that put together the scene objects the pause, death and ending tests drive. Most
/// builders make their root inactive, fill the scripts' fields, and activate only at the end, so
/// Awake and OnEnable see filled fields rather than empty ones.
/// </summary>
public static class EndingsScene
{
    /// <summary>
    /// Reads SceneManager's active scene, which only switches once a load has finished, not on the
    /// frame LoadScene is called.
    /// </summary>
    public static string Active => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Both keys keep Keyframe's default zero tangents, so the curve eases in and out instead of
    /// rising in a straight line. Curve(0.3f) gives 0 at t=0 and 1 at t=0.3.
    /// </summary>
    public static AnimationCurve Curve(float duration) => new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(duration, 1f));

    public static T Child<T>(string name, Transform parent, bool active = true) where T : Component
    {
        // The component's object is made first and its active flag set afterwards. Passing active:
        // false keeps the object's scripts from waking until something activates it.
        var c = Scenes.Make<T>(name, parent);
        c.gameObject.SetActive(active);
        return c;
    }

    /// <summary>
    /// Searches inactive objects too and takes the first name match. With no match, Array.Find
    /// returns null and reading .gameObject throws a NullReferenceException.
    /// </summary>
    static GameObject Find(string name) => System.Array.Find(Object.FindObjectsOfType<Transform>(true), t => t.name == name).gameObject;

    /// <summary>
    /// A plain GameObject: the Transform is the only component Child adds.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true) => Child<Transform>(name, parent, active).gameObject;

    /// <summary>
    /// Adds a TextMeshProUGUI but hands back the TMP_Text base type that the scripts' fields hold.
    /// </summary>
    public static TMP_Text Text(string name, Transform parent) => Child<TextMeshProUGUI>(name, parent);

    /// <summary>A fading screen element (inactive until shown) with its fade curve.</summary>
    public static FadeTextScript Fade(string name, Transform parent)
    {
        // Made inactive so the element stays hidden until its script is asked to show it.
        var go = Obj(name, parent, false);
        var fade = go.AddComponent<FadeTextScript>();
        Scenes.Set(fade, "curve", Curve(0.3f));
        return fade;
    }

    /// <summary>
    /// "Pseudo Kami - Taira": the boss (its script on the face's object, whose animator's events it
    /// takes), two hands with their animator, TairaData from its data file with blank prefabs (the
    /// energy ball and every kami's attacks carrying their scripts), the death effects, the arena's
    /// ground and walls, and the ending video player.
    /// </summary>
    public static TairaBossScript BuildTaira()
    {
        // Built first: Find("Floor") further down needs a floor object to exist already, and this
        // method makes none itself.
        GameScene.BuildGameplay(new Vector3(-4f, 1f, 0f));
        var data = GameScene.LoadData<TairaData>("TairaData.json");
        // GREEN's warrior and vines carry their scripts.
        var warrior = GameScene.Blank(GameScene.Prefab("greenWarriorObj").AddComponent<TairaGreenWarrior>());
        Scenes.Set(warrior, "hurtbox", warrior.gameObject.AddComponent<BoxCollider2D>());
        Scenes.Set(warrior, "hitEffectsScript", warrior.gameObject.AddComponent<HitEffectsScript>());
        // The warrior is stored on the data only after its script's parts are set.
        data.greenWarriorObj = warrior.gameObject;
        var vine = GameScene.Blank(GameScene.Prefab("greenVineObj").AddComponent<TairaGreenVine>());
        Scenes.Set(vine, "hitbox", vine.gameObject.AddComponent<BoxCollider2D>());
        data.greenVineObj = vine.gameObject;
        // The other kami's pooled attacks: each prefab carries its script (on a child where the
        // script hands its parent back to the pool), the engine parts it uses, blank fields filled.
        foreach (var (field, script, child) in KamiAttacks)
        {
            // Every attack prefab gets a Rigidbody2D on its root. Part relies on this, because it
            // finds the root through GetComponentInParent<Rigidbody2D>, even for a script sitting
            // on the "Attack" child.
            var prefab = GameScene.Prefab(field, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody2D));
            // Trigger colliders report overlaps instead of blocking the player and other bodies.
            prefab.GetComponent<BoxCollider2D>().isTrigger = true;
            // Zero gravity keeps the physics engine from pulling the attack down. Only its script
            // or a set velocity moves it.
            prefab.GetComponent<Rigidbody2D>().gravityScale = 0f;
            // The controller is loaded only when an animator file named after the script exists.
            // Otherwise the Animator is left without a controller.
            if (System.IO.File.Exists(Scenes.DataPath("Animators/" + script.Name + ".json")))
                prefab.GetComponent<Animator>().runtimeAnimatorController = GameScene.Controller(script.Name);
            // For entries flagged true, the script goes on an "Attack" child and the root stays
            // bare. Fill then gives the script's empty serialized fields their parts.
            Fill(child ? Obj("Attack", prefab.transform).AddComponent(script) : prefab.AddComponent(script));
            // GetField(string) only finds public fields. Each table name must therefore be a
            // public TairaData field, or GetField returns null and SetValue throws.
            typeof(TairaData).GetField(field).SetValue(data, prefab);
        }
        // The buckler's arc fades in and out.
        Scenes.Set(Field<SpriteRenderer>(data.orangeBucklerObj, "rotatingArc").gameObject.AddComponent<FadeTextScript>(), "curve", Curve(0.3f));
        // The hands' particle effects: a particle system that goes back to the pool after a while.
        foreach (var f in typeof(TairaData).GetFields())
            if (f.Name.EndsWith("ParticlesObj"))
            {
                // A particle prefab already held on the data is reused. Only an empty field gets a
                // new blank prefab named after the field.
                var effect = ((GameObject)f.GetValue(data) ?? GameScene.Prefab(f.Name)).AddComponent<ReturnToTairaPoolScript>();
                // Each effect returns to the pool by itself, 2 seconds after it is taken.
                Scenes.Set(effect, "returnAfterTime", true);
                Scenes.Set(effect, "timeToReturn", 2f);
                Child<ParticleSystem>("Particles", effect.transform);
                f.SetValue(data, effect.gameObject);
            }
        // The generic fill runs after the hand-built prefabs above have been put on the data.
        GameScene.FillPrefabs(data);
        // Assigned after FillPrefabs, so this energy ball is what the data ends up holding,
        // whatever was there before.
        data.kamiEnergyBall = EnergyBallPrefab();
        // Two sprite slots, both null.
        data.knivesPossibleSprites = new Sprite[2];

        // The face is kept inactive until the very end of this method, at (0, 4).
        var face = Scenes.Inactive(Scenes.Make<Animator>("TairaFace"));
        face.transform.position = new Vector3(0f, 4f, 0f);
        face.runtimeAnimatorController = GameScene.Controller("TairaFace");
        // The boss script shares the face's GameObject because Unity sends animation events only
        // to components on the Animator's own object.
        var boss = face.gameObject.AddComponent<TairaBossScript>();
        boss.tairaData = data;
        Scenes.Set(boss, "faceAnimator", face);
        var eyes = Obj("Eyes", face.transform);
        Scenes.Set(boss, "eyesParentObj", eyes);
        Scenes.Set(boss, "faceSpriteRenderer", Child<SpriteRenderer>("FaceSprite", face.transform));
        // Left eye first, then right, in the array.
        Scenes.Set(boss, "eyeSprites", new[] { Child<SpriteRenderer>("EyeL", eyes.transform), Child<SpriteRenderer>("EyeR", eyes.transform) });
        boss.knivesParent = Knives(boss);
        // These four are parentless, inactive root objects, so the boss can switch them on and off
        // independently of the face.
        foreach (var name in new[] { "startCamera", "zoomedOutCamera", "deathEffects", "pinkDeathSpeedBurstParticles" })
            Scenes.Set(boss, name, Obj(name, null, false));
        // The energy-ball camera gets a framing transposer and a noise component next to the
        // virtual camera. VirtualCameraScript is handed that camera and the boss holds the script.
        var energyCam = Scenes.Inactive(Scenes.Make<Cinemachine.CinemachineVirtualCamera>("EnergyBallCamera"));
        energyCam.gameObject.AddComponent<Cinemachine.CinemachineFramingTransposer>();
        energyCam.gameObject.AddComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
        var energyCamScript = energyCam.gameObject.AddComponent<VirtualCameraScript>();
        Scenes.Set(energyCamScript, "cinemachineVirtualCamera", energyCam);
        Scenes.Set(boss, "energyBallCamera", energyCamScript);
        Scenes.Set(boss, "brownArenaObj", Fade("BrownArena", null));
        // The death particles and the light are children of the face, so they sit at the face's
        // position and stay inactive while the face is.
        foreach (var name in new[] { "deathLoopSmokeFast", "deathExplosionSmokeFast", "deathExplosionRing", "deathExplosionParticles1",
            "deathExplosionParticles2", "deathExplosionSmoke1", "deathExplosionSmoke2" })
            Scenes.Set(boss, name, Child<ParticleSystem>(name, face.transform));
        Scenes.Set(boss, "deathLoopLight", Child<Light2D>("DeathLoopLight", face.transform));

        // Retags the existing floor rather than building a new one.
        Find("Floor").tag = "GroundTag";
        Scenes.Set(Scenes.Make<SurfaceModifierManagerScript>("SurfaceModifier"), "surfaceArenaModifier", 2);
        // The arena's walls, which stop the projectiles and barrels.
        foreach (var x in new[] { -14f, 14f })
        {
            // One wall at each side, x = -14 and x = 14, both centered at y = 5 with a 2 by 30
            // size, placed on layer 21 and tagged WallTag.
            var wall = GameScene.BuildGround(new Vector2(x, 5f), new Vector2(2f, 30f), "ArenaWall");
            wall.gameObject.layer = 21;
            wall.gameObject.tag = "WallTag";
        }
        // The left hand goes first, at x = -3.5, and the right hand second, at x = 3.5.
        boss.handArray = new[] { Hand(boss, false, -3.5f), Hand(boss, true, 3.5f) };
        BuildEndingVideoPlayer();
        // Activation comes last, so the boss script's Awake and OnEnable run with the data, hands,
        // knives and effects all in place.
        face.gameObject.SetActive(true);
        return boss;
    }

    // The other kami's pooled attacks (TairaData fields) and their scripts; true: on a child.
    static readonly (string field, System.Type script, bool child)[] KamiAttacks =
    {
        ("redProjectileObj", typeof(TairaRedProjectile), false), ("handAfterimageObj", typeof(AfterimageObjScript), false),
        ("cyanTrailObj", typeof(TairaCyanTrail), false), ("cyanArrowObj", typeof(TairaCyanArrow), false), ("cyanTrapObj", typeof(TairaCyanTrap), false),
        ("orangeBucklerObj", typeof(TairaOrangeBuckler), false), ("orangeRockObj", typeof(TairaOrangeRock), false), ("orangeMeteorObj", typeof(TairaOrangeMeteor), false),
        ("purpleSummonObj", typeof(TairaPurpleSummon), false), ("purpleBarrelObj", typeof(TairaPurpleBarrel), false), ("purpleBombObj", typeof(TairaPurpleBomb), false),
        ("jadeOrbObj", typeof(TairaJadeOrb), false), ("jadePillarObj", typeof(TairaJadePillar), false), ("jadeProjectileObj", typeof(TairaJadeProjectile), false),
        ("jadeCometObj", typeof(TairaJadeComet), false), ("blueSpearObj", typeof(TairaBlueSpear), true), ("blueCutObj", typeof(TairaBlueCut), true),
        ("yellowSwordObj", typeof(TairaYellowSword), false), ("yellowJewelObj", typeof(TairaYellowJewel), false), ("yellowMirrorObj", typeof(TairaYellowMirror), true),
        ("yellowMandalaObj", typeof(TairaYellowMandalaBomb), false), ("pinkBulletObj", typeof(TairaPinkBullet), false), ("brownMonolithObj", typeof(TairaBrownMonolith), false),
        ("brownRageBlastObj", typeof(TairaBrownRageBlast), false), ("brownFirstSweepParticlesObj", typeof(TairaBrownStartDust), false), ("greenProjectileObj", typeof(TairaGreenProjectile), false),
    };

    /// <summary>Fills a prefab script's empty serialized fields: the object's own collider, body
    /// and animator; other parts (particles, lights, effects) on children of their own.</summary>
    static void Fill(Component script)
    {
        var go = script.gameObject;
        // Instance fields of the script's own type, public or not. Private fields declared in a
        // base class are not returned by GetFields, so they stay untouched.
        foreach (var f in script.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
        {
            // Only fields Unity would serialize are handled: public ones or those marked
            // [SerializeField]. Fields marked [HideInInspector] are skipped.
            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(HideInInspector), false)) continue;
            var t = f.FieldType;
            var v = f.GetValue(script);
            // Only the first matching branch runs, and only on empty values, so anything already
            // assigned is kept. An empty curve becomes a 0.5 s ramp, a missing GameObject becomes
            // a child named after the field, and a missing component comes from Part. Numbers,
            // strings and other types are left as they are.
            if (t == typeof(AnimationCurve) && ((AnimationCurve)v).length == 0) f.SetValue(script, Curve(0.5f));
            else if (t == typeof(GameObject) && (GameObject)v == null) f.SetValue(script, Obj(f.Name, go.transform));
            else if (typeof(Component).IsAssignableFrom(t) && (Component)v == null) f.SetValue(script, Part(go, t, f.Name));
            else if (t.IsArray && typeof(Component).IsAssignableFrom(t.GetElementType()) && ((System.Array)v).Length == 0)
            {
                // An empty component array becomes one element long. For example, a
                // ParticleSystem[] field named effects gets a single ParticleSystem on
                // "effects/Part".
                var a = System.Array.CreateInstance(t.GetElementType(), 1);
                a.SetValue(Part(go, t.GetElementType(), f.Name), 0);
                f.SetValue(script, a);
            }
        }
    }

    /// <summary>The part a prefab's script holds in <paramref name="field"/>.</summary>
    static T Field<T>(GameObject prefab, string field) where T : Component
    {
        // Includes inactive children and returns the value from the first script that declares the
        // field. The value is cast to T, which throws if the field holds another type. It returns
        // null when no script has the field.
        foreach (var c in prefab.GetComponentsInChildren<MonoBehaviour>(true))
            if (c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) is { } f)
                return (T)f.GetValue(c);
        return null;
    }

    static Component Part(GameObject go, System.Type t, string name)
    {
        // The root is the nearest object, going upwards, with a Rigidbody2D. Without one, reading
        // .gameObject throws.
        var root = go.GetComponentInParent<Rigidbody2D>(true).gameObject;
        // Only a field typed exactly Collider2D shares the root's BoxCollider2D. A field typed
        // BoxCollider2D misses this branch and gets a new collider on its own child.
        if (t == typeof(Collider2D)) return root.GetComponent<BoxCollider2D>();
        // Body, animator and hit effects are shared: the root's existing one is reused, otherwise
        // one is added to the root.
        if (t == typeof(Rigidbody2D) || t == typeof(Animator) || t == typeof(HitEffectsScript))
            return root.GetComponent(t) ?? root.AddComponent(t);
        // An abstract type cannot be added as a component, so the field is left null.
        if (t.IsAbstract) return null;
        // Anything else gets two levels of child objects. For example, a ParticleSystem field
        // trailParticles becomes a ParticleSystem on "trailParticles/Part" under the script's
        // object.
        return Obj("Part", Obj(name, go.transform).transform).AddComponent(t);
    }

    /// <summary>The knives' parent (inactive until a hand casts them) with five knives, each on
    /// its own holder as the parent turns them.</summary>
    static TairaKnivesParent Knives(TairaBossScript boss)
    {
        var parent = Scenes.Inactive(Scenes.Make<TairaKnivesParent>("KnivesParent"));
        Scenes.Set(parent, "tairaBoss", boss);
        Scenes.Set(parent, "rb", parent.gameObject.AddComponent<Rigidbody2D>());
        Scenes.Set(parent, "antecipationParticles", Obj("KnivesAntecipation", parent.transform, false));
        // Five knives, each under its own holder.
        var knives = new TairaKnife[5];
        for (int i = 0; i < knives.Length; i++)
        {
            // The holder is inactive and the knife active, so a knife only appears once its holder
            // is switched on.
            var knife = Child<TairaKnife>("Knife", Obj("KnifeHolder" + i, parent.transform, false).transform);
            var box = knife.gameObject.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            Scenes.Set(knife, "tairaBoss", boss);
            Scenes.Set(knife, "thisCollider", box);
            Scenes.Set(knife, "spriteRenderer", knife.gameObject.AddComponent<SpriteRenderer>());
            Scenes.Set(knife, "aux", Child<Transform>("Aux", knife.transform));
            Scenes.Set(knife, "trailParticles", Child<ParticleSystem>("Trail", knife.transform));
            knives[i] = knife;
        }
        Scenes.Set(parent, "tairaKnives", knives);
        return parent;
    }

    static TairaHandScript Hand(TairaBossScript boss, bool right, float x)
    {
        // Each hand is built inactive at height 3, and nothing in this method activates it.
        var anim = Scenes.Inactive(Scenes.Make<Animator>(right ? "RightHand" : "LeftHand"));
        anim.transform.position = new Vector3(x, 3f, 0f);
        anim.runtimeAnimatorController = GameScene.Controller("TairaHand");
        var hand = anim.gameObject.AddComponent<TairaHandScript>();
        // A trigger collider on the hand's own object, which the hand script holds as
        // thisCollider.
        var box = anim.gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        Scenes.Set(hand, "anim", anim);
        Scenes.Set(hand, "tairaBoss", boss);
        hand.rightHand = right;
        Scenes.Set(hand, "hitEffects", anim.gameObject.AddComponent<HitEffectsScript>());
        Scenes.Set(hand, "thisCollider", box);
        hand.auxPosition = Child<Transform>("Aux", anim.transform);
        hand.spriteRenderer = anim.gameObject.AddComponent<SpriteRenderer>();
        hand.markSpriteRenderer = Child<SpriteRenderer>("Mark", anim.transform);
        hand.virtualPosition = Child<Transform>("Virtual", anim.transform);
        return hand;
    }

    /// <summary>The kami energy ball prefab with the effects its script switches.</summary>
    public static GameObject EnergyBallPrefab()
    {
        // The circle collider is added to the prefab; the script gets its named effects as active
        // children.
        var ball = GameScene.Prefab("KamiEnergyBall", typeof(CircleCollider2D));
        var script = ball.AddComponent<KamiEnergyBallScript>();
        foreach (var name in new[] { "flames", "level10Flames", "outGlare", "pulse" })
            Scenes.Set(script, name, Child<ParticleSystem>(name, ball.transform));
        foreach (var name in new[] { "level10EnabledEffects", "level10DisabledEffects", "hitTutorialObj", "pulseObj", "blackTransitionObj" })
            Scenes.Set(script, name, Obj(name, ball.transform));
        // The mask has a single bit set, the ground layer's. If GroundLayer were 8, the mask would
        // be 1 << 8 = 256.
        Scenes.Set(script, "whatIsGround", (LayerMask)(1 << GameScene.GroundLayer));
        return ball;
    }

    /// <summary>The ending cutscene player (inactive until an ending plays): the video, its
    /// image, three endings' clips, audio and bottom flairs, and two credits screens.</summary>
    public static EndingVideoPlayer BuildEndingVideoPlayer()
    {
        // The root stays inactive until an ending plays.
        var root = Scenes.Inactive(Scenes.Make<Transform>("EndingVideoPlayer"));
        var ending = root.gameObject.AddComponent<EndingVideoPlayer>();
        // The Hud object is a child of the root, so it is the one thing listed for the player to
        // deactivate.
        Scenes.Set(ending, "objsToDeactivate", new[] { Obj("Hud", root) });
        Scenes.Set(ending, "videoPlayer", Child<VideoPlayer>("Video", root, false));
        // Clips, flairs and audio events are parallel arrays. Index 0 is Insurgent, 1 Honor and 2
        // Acceptance in each of them.
        Scenes.Set(ending, "endingClips", new[] { "Ending_Insurgent.mp4", "Ending_Honor.mp4", "Ending_Acceptance.mp4" });
        Scenes.Set(ending, "endingBottomFlairs", new[] { Obj("FlairInsurgent", root, false), Obj("FlairHonor", root, false), Obj("FlairAcceptance", root, false) });
        Scenes.Set(ending, "endingAudios", new[] { new FMODUnity.EventReference { Path = "event:/Ending/Insurgent" },
            new FMODUnity.EventReference { Path = "event:/Ending/Honor" }, new FMODUnity.EventReference { Path = "event:/Ending/Acceptance" } });
        Scenes.Set(ending, "videoPlayerImage", Child<RawImage>("VideoImage", root));
        var credits = Obj("Credits", root, false);
        Scenes.Set(ending, "creditsParentObj", credits);
        Scenes.Set(ending, "creditsScreensArray", new[] { Fade("Credits1", credits.transform), Fade("Credits2", credits.transform) });
        Scenes.Set(ending, "creditsScreenSingleDurationArray", new[] { 1f, 1f, 1f, 1f });
        Scenes.Set(ending, "finalBlackPanelObj", Obj("FinalBlackPanel", root, false));
        // Created with no parent, so this audio object is not under the inactive root.
        Scenes.Set(ending, "sceneEventInstanceScript", Child<FmodEventInstanceScript>("SceneAudio", null));
        Scenes.Set(ending, "skipCutsceneIndicator", Child<Image>("SkipIndicator", root));
        return ending;
    }

    /// <summary>
    /// The pause menu on GameMaster's pauseMenuUI: PauseMenuScript with the skill browser
    /// (PauseKnotScript, an icon per kami, preview video, input hints) in its non-UI part, and the
    /// save-and-quit / surrender button (its events are wired by the test).
    /// </summary>
    public static PauseMenuScript BuildPauseMenu(GameMaster gm, out SaveNQuitButtonScript button)
    {
        var ui = gm.pauseMenuUI.transform;
        // The pause script goes on GameMaster's existing pauseMenuUI object rather than on a new
        // one.
        var menu = ui.gameObject.AddComponent<PauseMenuScript>();
        // The non-UI part is a parentless inactive object, holding the knot, icons, arrows and
        // indicators.
        var notUI = Obj("PauseMenuNotUI", null, false);
        Scenes.Set(menu, "pauseMenuNotUI", notUI);
        menu.invisibleButtonObj = Obj("SkillsButton", ui, false);
        menu.videoPlayer = Child<VideoPlayer>("SkillVideo", ui);
        menu.videoPlayerFadeScript = Fade("SkillVideoFade", ui);
        var icons = new SpriteRenderer[10];
        var inputs = new FadeTextScript[10];
        var videos = new string[10];
        // Ten slots share each index: input hint i, icon i (placed at x = i) and video i.
        for (int i = 0; i < 10; i++)
        {
            inputs[i] = Fade("SkillInput" + i, ui);
            icons[i] = Child<SpriteRenderer>("SkillIcon" + i, notUI.transform);
            icons[i].transform.position = new Vector3(i, 0f, 0f);
            // The enum value's name is used when one is defined, so index i gives
            // "<name>_Skill.mp4". An index with no named member would give its number instead.
            videos[i] = (DataSingleton.Kami)i + "_Skill.mp4";
        }
        menu.skillInputArray = inputs;
        var knot = Child<PauseKnotScript>("Knot", notUI.transform);
        Scenes.Set(knot, "skillIconArray", icons);
        // Ten empty sprite slots, one per icon.
        Scenes.Set(knot, "skillIconSpritesArray", new Sprite[10]);
        Scenes.Set(knot, "upAndDownArrowsObj", Obj("UpAndDownArrows", notUI.transform, false));
        Scenes.Set(knot, "selectSkillsArrow", Child<SpriteRenderer>("SelectSkillsArrow", notUI.transform));
        Scenes.Set(knot, "selectedSkillIndicator", Obj("SelectedSkillIndicator", notUI.transform, false));
        Scenes.Set(knot, "skillVideoArray", videos);
        button = Child<SaveNQuitButtonScript>("SaveNQuitButton", ui);
        Scenes.Set(button, "buttonTextToChange", Text("SaveNQuitLabel", button.transform));
        Scenes.Set(button, "saveNQuitString", "SAVE_AND_QUIT");
        Scenes.Set(button, "surrenderString", "SURRENDER");
        return menu;
    }

    /// <summary>The death screens: the retries ring (inactive until a death shows it) and the
    /// defeat screen with a gem icon per kami, their animators sending the icons' events.</summary>
    public static void BuildDeathScreens()
    {
        var retries = Scenes.Inactive(Scenes.Make<DeathRetriesScript>("DeathRetries"));
        Scenes.Set(retries, "targetNumberText", Text("RetriesNumber", retries.transform));
        // The strings "0" through "10" are indexed by their own value, giving eleven entries.
        Scenes.Set(retries, "numberArray", new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" });
        var balls = new GameObject[10];
        // Ten retry balls are made, all inactive until a death shows them.
        for (int i = 0; i < 10; i++) balls[i] = Obj("RetryBall" + i, retries.transform, false);
        Scenes.Set(retries, "ballArray", balls);
        Scenes.Set(retries, "rotatingObj", Obj("Ring", retries.transform));
        Scenes.Set(retries, "numberFadeInCurve", Curve(0.3f));
        Scenes.Set(retries, "numberFadeOutCurve", Curve(0.3f));

        var parent = Scenes.Make<Transform>("DefeatScreenParent");
        // The defeat screen sits under a parent of its own and stays inactive until a defeat.
        var anim = Scenes.Inactive(Scenes.Make<Animator>("DefeatScreen", parent));
        anim.runtimeAnimatorController = GameScene.Controller("DefeatScreen");
        var defeat = anim.gameObject.AddComponent<DefeatScreenScript>();
        // Eleven icons, each with its own animator, sprite renderer and icon script, all inactive.
        var icons = new GameObject[11];
        for (int i = 0; i < 11; i++)
        {
            var icon = Child<Animator>("KamiIcon" + i, anim.transform, false);
            icon.runtimeAnimatorController = GameScene.Controller("GameOverKamiIcon");
            icon.gameObject.AddComponent<SpriteRenderer>();
            icon.gameObject.AddComponent<GameOverKamiIconScript>();
            icons[i] = icon.gameObject;
        }
        Scenes.Set(defeat, "kamiIconParentObjArray", icons);
        var gems = new Color[10];
        // Each gem gets a distinct color. i = 0 gives (0, 1, 0.5), i = 5 gives (0.5, 0.5, 0.5) and
        // i = 9 gives (0.9, 0.1, 0.5).
        for (int i = 0; i < 10; i++) gems[i] = new Color(i / 10f, 1f - i / 10f, 0.5f, 1f);
        Scenes.Set(defeat, "kamiGemColorsArray", gems);
        // The fields hold the GameObjects, not the fade scripts, and both start inactive.
        Scenes.Set(defeat, "notTheEndObj", Fade("NotTheEnd", anim.transform).gameObject);
        Scenes.Set(defeat, "pressAnyKeyObj", Fade("PressAnyKey", anim.transform).gameObject);
    }

    /// <summary>The hub's deaths rock: an NPC whose dialogue keys are its two lines, with its
    /// trigger, dialogue box and input tip; hidden until the first defeat.</summary>
    public static DeathsRockScript BuildDeathsRock(Vector2 position)
    {
        // The rock is kept inactive while its parts are added and is activated only at the end.
        var go = Obj("DeathsRock", null, false);
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        // A 3 by 3 trigger area around the rock.
        go.GetComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
        // Added before the rock script, so it sits earlier among the object's components.
        go.AddComponent<DeactivateIfNoDefeats>();
        var rock = go.AddComponent<DeathsRockScript>();
        Scenes.Set(rock, "npcDialogueStringKeyArray", new[] { "DEATHS_ROCK_FIRST", "DEATHS_ROCK_COUNT" });
        Scenes.Set(rock, "NpcDialogueBoxFadeTextScript", Fade("DialogueBox", go.transform));
        var tip = Fade("InputTip", go.transform);
        tip.textBoxSpriteRenderer = tip.gameObject.AddComponent<SpriteRenderer>();
        Scenes.Set(rock, "playerInteractionInputTip", tip);
        Scenes.Set(rock, "targetDialogueTextToChange", Text("RockText", go.transform));
        Scenes.Set(rock, "targetDialogueTextBox", Child<SpriteRenderer>("RockTextBox", go.transform));
        // The scripts' Awake and OnEnable run only now, after every field above is set.
        go.SetActive(true);
        return rock;
    }

    /// <summary>
    /// The kami scene of the tenth kill (what the boss's death leaves): its energy ball prefab on
    /// GameMaster carries the ball's script, whose floating head prefab carries the head's script,
    /// animator, dialogue box and absorb effects.
    /// </summary>
    public static void BuildTenthKamiScene()
    {
        GameScene.BuildGameplay(new Vector3(0f, 1f, 0f));
        var ball = EnergyBallPrefab();
        // GameMaster's field points at the ball prefab, and the ball's script points on to the
        // head (last line), linking the two prefabs.
        Scenes.Set(UnityEngine.Object.FindObjectOfType<GameMaster>(), "bossEnergyBallPrefab", ball);
        var head = GameScene.Prefab("FloatingHead").AddComponent<FloatingHeadScript>();
        var anim = head.gameObject.AddComponent<Animator>();
        anim.runtimeAnimatorController = GameScene.Controller("FloatingHead");
        Scenes.Set(head, "bodyAnimator", anim);
        // bodyAnimator is set before Blank runs, and the four objects below are only switched off
        // after it.
        GameScene.Blank(head);
        foreach (var name in new[] { "attemptsWarningObj", "surgeParticlesObj", "endingDialogueCamera", "transitionSceneEffects" })
            ((GameObject)typeof(FloatingHeadScript).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(head)).SetActive(false);
        Scenes.Set(head, "npcCollider", head.gameObject.AddComponent<BoxCollider2D>());
        var trigger = Child<BoxCollider2D>("DialogueTrigger", head.transform);
        trigger.isTrigger = true;
        Scenes.Set(head, "dialogueTrigger", trigger);
        Scenes.Set(head, "NpcDialogueBoxFadeTextScript", Fade("DialogueBox", head.transform));
        var tip = Fade("InputTip", head.transform);
        tip.textBoxSpriteRenderer = tip.gameObject.AddComponent<SpriteRenderer>();
        Scenes.Set(head, "playerInteractionInputTip", tip);
        Scenes.Set(head, "targetDialogueTextToChange", Text("HeadText", head.transform));
        var keys = new string[21];
        // Keys are built from FloatingHeadDialogue values 0 to 20 as "FLOATING_HEAD_" plus each
        // value's name.
        for (int i = 0; i < keys.Length; i++) keys[i] = "FLOATING_HEAD_" + (FloatingHeadScript.FloatingHeadDialogue)i;
        Scenes.Set(head, "npcDialogueStringKeyArray", keys);
        // A single absorb effect, under an inactive "AbsorbEffects" parent.
        Scenes.Set(head, "absorbEffects", new[] { Child<ParticleSystem>("AbsorbEffect", Obj("AbsorbEffects", head.transform, false).transform) });
        Scenes.Set(ball.GetComponent<KamiEnergyBallScript>(), "floatingHeadObj", head.gameObject);
    }
}
