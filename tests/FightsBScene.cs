// What the kami fight scenes of Blue, Brown, Pink, Green and Yellow hold, built on what every
// fight holds (tests/FightsAScene.cs: gameplay objects, walls, boss bar, hit effects, energy ball,
// the boss's body with its hitbox and player collider): each boss's arena objects, its data
// (Data/Boss<X>Data.json) with blank prefabs carrying the scripts the code finds on them.
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class FightsBScene
{
    public static T Data<T>(string file) where T : ScriptableObject
    {
        var data = GameScene.LoadData<T>(file);
        GameScene.FillPrefabs(data);
        return data;
    }

    static Player Arena(float left = -12f, float right = 12f) => FightsAScene.BuildArena(-6f, left, right);

    /// <summary>Kami - Blue: the boss with the posture sliders, the phantom cuts HUD and mark, the
    /// statues army (rows of statues the manager picks from), the floor and tornado particles.</summary>
    public static BossBlue BuildBlue()
    {
        Arena();
        var blue = FightsAScene.Boss<BossBlue>(new Vector2(2f, 0f), typeof(BossBlueHitboxScript));
        var data = Data<BossBlueData>("BossBlueData.json");
        data.phantomCutsMarkObj = FightsAScene.Prefab<BossBlueMarkScript>("PhantomCutsMark");
        // Named apart from the mark and afterimage: the boss's pool matches names by substring.
        data.phantomCutObj = Animated<BossBluePhantomCut>("BlueSlash", "BossBluePhantomCut");
        data.phantomCutsAfterimageObj = FightsAScene.Prefab<BossBluePhantomCutsAfterimage>("PhantomCutsAfterimage", typeof(SpriteRenderer));
        // A statue of the army jumps off screen, drops its sword and falls on the player (its body is its hitbox).
        data.loyalArmyStatueObj = Animated<BossBlueAnimatedStatue>("AnimatedStatue", "BossBlueAnimatedStatue", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animator));
        data.loyalArmyStatueObj.GetComponent<BoxCollider2D>().isTrigger = true;
        blue.bossBlueData = data;
        blue.blueVirtualPosition = FightsAScene.Point("VirtualPosition", blue.transform, 0f, 1f);
        blue.phantomCutsHudAnimator = Scenes.Inactive(Scenes.Make<Animator>("PhantomCutsHud"));
        var floor = Scenes.Make<BlueFloorParticlesScript>("FloorParticles");
        JsonUtility.FromJsonOverwrite("{\"curve\":{\"keys\":[{\"time\":0,\"value\":0},{\"time\":0.5,\"value\":1}]}}", floor);
        Scenes.Set(floor, "particles", new[] { Scenes.Make<ParticleSystem>("Floor", floor.transform) });
        blue.blueFloorParticlesScript = floor;
        blue.tornadoSuccParticles = new[] { Scenes.Make<ParticleSystem>("TornadoSucc", blue.transform) };
        var army = Scenes.Make<BossBlueStatuesManager>("StatuesArmy");
        Scenes.Set(army, "bossBlue", blue);
        foreach (var (row, y) in new[] { ("firstRowStatues", 0f), ("secondRowStatues", 0.5f), ("thirdRowStatues", 1f) })
        {
            var statues = new GameObject[6];
            for (int i = 0; i < statues.Length; i++)
                (statues[i] = Scenes.Make<SpriteRenderer>(row + i, army.transform).gameObject).transform.position = new Vector3(-10f + 4f * i, y, 0f);
            Scenes.Set(army, row, statues);
        }
        blue.statuesManager = army;
        Scenes.Set(blue, "postureSliderLeft", Scenes.Make<Image>("PostureLeft"));
        Scenes.Set(blue, "postureSliderRight", Scenes.Make<Image>("PostureRight"));
        FightsAScene.Fill(blue, blue.transform);
        blue.gameObject.SetActive(true);
        return blue;
    }

    static GameObject Animated<T>(string name, string controller, params Type[] more) where T : Component
    {
        var go = FightsAScene.Prefab<T>(name, more);
        (go.GetComponent<Animator>() ?? go.AddComponent<Animator>()).runtimeAnimatorController = GameScene.Controller(controller);
        return go;
    }

    /// <summary>Kami - Brown: the boss with the seismic impact (its anticipation and the shockwave
    /// that rises from the whole floor), the super slam's track indicator, and prefabs for the pushing
    /// stones, monoliths, slam rocks, pillars and rage blast.</summary>
    public static BossBrown BuildBrown()
    {
        Arena();
        var brown = FightsAScene.Boss<BossBrown>(new Vector2(3f, 0.2f), typeof(BossBrownHitboxScript));
        var data = Data<BossBrownData>("BossBrownData.json");
        var stone = Animated<BossBrownPushingStoneScript>("PushingStone", "BossBrownPushingStone", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer));
        var stoneScript = stone.GetComponent<BossBrownPushingStoneScript>();
        stone.GetComponent<Rigidbody2D>().gravityScale = 0f;
        stone.GetComponent<BoxCollider2D>().isTrigger = true;
        stone.layer = FightsAScene.HitboxLayer;
        Scenes.Set(stoneScript, "rb", stone.GetComponent<Rigidbody2D>());
        Scenes.Set(stoneScript, "stoneCollider", stone.GetComponent<BoxCollider2D>());
        Scenes.Set(stoneScript, "anim", stone.GetComponent<Animator>());
        Scenes.Set(stoneScript, "slideParticles", new[] { Scenes.Make<ParticleSystem>("Slide", Scenes.Make<Transform>("SlideParticles", stone.transform)) });
        data.pushingStoneObj = stone;
        var monolith = Animated<BossBrownMonolithScript>("Monolith", "BossBrownMonolith", typeof(SpriteRenderer));
        Scenes.Set(monolith.GetComponent<BossBrownMonolithScript>(), "anim", monolith.GetComponent<Animator>());
        data.monolithObj = monolith;
        data.slamObj = Animated<BossBrownSlamRockScript>("SlamRock", "BossBrownEffect");
        data.rageBlastObj = Animated<BossBrownRageBlast>("RageBlast", "BossBrownEffect");
        data.superSlamPillarObj = FightsAScene.Prefab<BossBrownSlamPillarScript>("SlamPillar");
        data.diveAfterimageObj = FightsAScene.Prefab<BossBrownDiveAfterimage>("DiveAfterimage");
        data.diveEffectsLoop = FightsAScene.Prefab<ReturnToBossBrownPoolScript>("DiveEffectsLoop");
        brown.bossBrownData = data;
        // The seismic impact's shockwave rises from the whole floor, up to a jump's height.
        var seismic = Scenes.Inactive(Scenes.Make<BoxCollider2D>("SeismicImpactHit"));
        seismic.gameObject.layer = FightsAScene.HitboxLayer;
        seismic.isTrigger = true;
        seismic.size = new Vector2(24f, 1.5f);
        seismic.transform.position = new Vector3(0f, 0.75f, 0f);
        var seismicScript = seismic.gameObject.AddComponent<BossBrownSeismicHitScript>();
        Scenes.Set(seismicScript, "hitbox", seismic);
        FightsAScene.Fill(seismicScript, seismic.transform);
        brown.seismicImpactHitObj = seismic.gameObject;
        brown.orangeVirtualPosition = FightsAScene.Point("VirtualPosition", brown.transform, 0f, 1f);
        Scenes.Set(brown, "materialWhite", new Material());
        Scenes.Set(brown, "materialDefault", new Material());
        FightsAScene.Fill(brown, brown.transform);
        brown.gameObject.SetActive(true);
        return brown;
    }

    /// <summary>Kami - Pink: the boss with the bar's fire, the petals and the cat eyes of the HUD,
    /// the rotating axes the bullet rings hang from, and the bullet prefab (every bullet kind, the
    /// walking cat and the tiger are the same pooled object).</summary>
    public static BossPink BuildPink()
    {
        Arena(-8f, 8f);
        var pink = FightsAScene.Boss<BossPink>(new Vector2(2f, 0f), typeof(BossPinkHitboxScript));
        var data = Data<BossPinkData>("BossPinkData.json");
        var bullet = Animated<BossPinkBasicBulletScript>("BasicBullet", "BossPinkBullet", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer));
        bullet.layer = FightsAScene.HitboxLayer;
        bullet.GetComponent<Rigidbody2D>().gravityScale = 0f;
        bullet.GetComponent<CircleCollider2D>().isTrigger = true;
        var bulletScript = bullet.GetComponent<BossPinkBasicBulletScript>();
        Scenes.Set(bulletScript, "anim", bullet.GetComponent<Animator>());
        Scenes.Set(bulletScript, "spriteRenderer", bullet.GetComponent<SpriteRenderer>());
        var afterimage = Scenes.Make<AfterimageObjScript>("ShurikenAfterimage", bullet.transform);
        JsonUtility.FromJsonOverwrite("{\"imageFadeCurve\":{\"keys\":[{\"time\":0,\"value\":1},{\"time\":0.3,\"value\":0}]}}", afterimage);
        Scenes.Set(afterimage, "spriteRendererToCopy", bullet.GetComponent<SpriteRenderer>());
        Scenes.Set(afterimage, "spriteRenderers", new[] { Scenes.Make<SpriteRenderer>("Image0", afterimage.transform), Scenes.Make<SpriteRenderer>("Image1", afterimage.transform) });
        Scenes.Set(bulletScript, "shurikenAfterimage", afterimage);
        data.basicBulletObj = bullet;
        data.pinkVfxObj = FightsAScene.Prefab<PinkVfxObjScript>("PinkVfx");
        pink.bossPinkData = data;
        pink.pinkVirtualPosition = FightsAScene.Point("VirtualPosition", pink.transform, 0f, 1f);
        pink.bossPinkAxisArray = new BossPinkAxisScript[4];
        for (int i = 0; i < 4; i++) pink.bossPinkAxisArray[i] = Scenes.Make<BossPinkAxisScript>("Axis" + i);
        FightsAScene.Fill(pink, pink.transform);
        pink.gameObject.SetActive(true);
        return pink;
    }

    /// <summary>Kami - Green: the frog summoner (no body to hit) with its cameras, its buff effects
    /// and the static beetle, and the prefabs it summons from: the roots, the minions (inactive,
    /// as their roots bring them in) with their hitboxes, the big beetle, the vine whip and the
    /// broken parts.</summary>
    public static BossGreen BuildGreen()
    {
        Arena();
        var green = FightsAScene.Boss<BossGreen>(new Vector2(0f, 4f), null);
        green.GetComponent<Rigidbody2D>().gravityScale = 0f;
        var data = Data<BossGreenData>("BossGreenData.json");
        data.summonRootsObj = Animated<BossGreenSummonRootsScript>("SummonRoots", "BossGreenSummonRoots");
        data.hornetObj = Minion<BossGreenHornet>("Hornet", typeof(BossGreenHornetHitboxScript), "greenHornet");
        data.bombardierObj = Minion<BossGreenBombardier>("Bombardier", null, null);
        data.spiderObj = Minion<BossGreenSpider>("Spider", typeof(BossGreenSpiderHitboxScript), "greenSpider");
        data.mantisObj = Minion<BossGreenMantisScript>("Mantis", typeof(BossGreenMantisHitboxScript), "greenMantis");
        data.bigBeetleObj = Minion<BossGreenBigBeetle>("BigBeetle", typeof(BossGreenBigBeetleHitboxScript), "greenBigBeetle");
        var projectile = Animated<BossGreenBombardierProjectile>("BombardierProjectile", "BossGreenBombardierProjectile", typeof(CircleCollider2D));
        projectile.GetComponent<CircleCollider2D>().isTrigger = true;
        projectile.layer = FightsAScene.HitboxLayer;
        Scenes.Set(projectile.GetComponent<BossGreenBombardierProjectile>(), "hitbox", projectile.GetComponent<CircleCollider2D>());
        Scenes.Set(projectile.GetComponent<BossGreenBombardierProjectile>(), "anim", projectile.GetComponent<Animator>());
        data.bombardierProjectileObj = projectile;
        data.vineWhipObj = FightsAScene.Prefab<BossGreenVineScript>("VineWhip", typeof(BoxCollider2D));
        data.vineWhipObj.GetComponent<BoxCollider2D>().isTrigger = true;
        data.destroyedPartsObj = FightsAScene.Prefab<BossGreenBreakableParts>("DestroyedParts");
        green.bossGreenData = data;
        Scenes.Set(green, "Anim", green.GetComponent<Animator>());
        Scenes.Set(green, "spriteRenderer", green.GetComponent<SpriteRenderer>());
        Scenes.Set(green, "auxTransform", FightsAScene.Point("Aux", green.transform, 0f, 0.5f));
        FightsAScene.Fill(green, green.transform, false);
        green.bigBeetleRef = null; // a runtime slot, not the prefab Fill finds
        green.gameObject.SetActive(true);
        return green;
    }

    /// <summary>A minion prefab, inactive until its roots bring it in: the minion's body (its hurtbox,
    /// on the layer the player's attacks hit), Animator, the walkers' feet (a solid box with the
    /// minion collision check) or the fliers' hitbox child.</summary>
    static GameObject Minion<T>(string name, Type hitboxScript, string owner) where T : Component
    {
        var go = Animated<T>(name, "BossGreen" + name, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer));
        go.layer = FightsAScene.BossLayer;
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        var minion = go.GetComponent<T>();
        foreach (var (field, value) in new (string, object)[] { ("rb", go.GetComponent<Rigidbody2D>()), ("hurtbox", go.GetComponent<BoxCollider2D>()),
            ("anim", go.GetComponent<Animator>()), ("spriteRenderer", go.GetComponent<SpriteRenderer>()), ("hitEffects", UnityEngine.Object.FindObjectOfType<HitEffectsScript>()) })
            FightsAScene.Set(minion, field, value);
        if (hitboxScript != null)
        {
            var hitbox = Scenes.Make<BoxCollider2D>("Hitbox", go.transform);
            hitbox.isTrigger = true;
            hitbox.gameObject.layer = FightsAScene.HitboxLayer;
            var script = hitbox.gameObject.AddComponent(hitboxScript);
            FightsAScene.Set(script, owner, minion);
            FightsAScene.Set(script, "hitbox", hitbox);
        }
        if (typeof(T) == typeof(BossGreenHornet)) go.GetComponent<Rigidbody2D>().gravityScale = 0f;
        else
        {
            var feet = Scenes.Make<BoxCollider2D>("Feet", go.transform);
            feet.size = new Vector2(0.8f, 1f);
            var collision = feet.gameObject.AddComponent<BossGreenMinionCollision>();
            Scenes.Set(collision, "colliderr", feet);
            FightsAScene.Set(minion, "groundCollider", feet);
            FightsAScene.Set(minion, "minionCollision", collision);
            FightsAScene.Set(minion, "onlyBlocksBossCollider", feet);
        }
        if (typeof(T) == typeof(BossGreenMantisScript))
        {
            var counter = Scenes.Inactive(Scenes.Make<BoxCollider2D>("CounterCheck", go.transform));
            counter.isTrigger = true;
            FightsAScene.Set(counter.gameObject.AddComponent<BossGreenMantisCounterColliderScript>(), "greenMantis", minion);
            FightsAScene.Set(counter.GetComponent<BossGreenMantisCounterColliderScript>(), "hitbox", counter);
            FightsAScene.Set(minion, "counterCheckCollider", counter.gameObject);
        }
        go.SetActive(false);
        return go;
    }

    /// <summary>Kami - Yellow (either side): the fight manager with its banners and the three relics the
    /// player picks from (mirror, sword, jewels: trigger, light, prompt), the boss rising from below
    /// with its body and turning head, the mirror (laser, radiate lasers, afterimage) around it, the
    /// flying sword and the three orbiting jewels, and the prefabs of the blink's dash mark, the homing shot and the mandala bombs.</summary>
    public static BossYellow BuildYellow()
    {
        var player = Arena(-9f, 9f);
        var yellow = FightsAScene.Boss<BossYellow>(new Vector2(0f, -3f), typeof(BossYellowHitboxScript));
        // The floating boss rises from under the floor: its body blocks nothing.
        yellow.GetComponent<Rigidbody2D>().gravityScale = 0f;
        yellow.GetComponent<BoxCollider2D>().isTrigger = true;
        var data = Data<BossYellowData>("BossYellowData.json");
        var dash = Animated<YellowDashObjScript>("DashObj", "YellowDash");
        Scenes.Set(dash.GetComponent<YellowDashObjScript>(), "anim", dash.GetComponent<Animator>());
        data.dashObj = dash;
        var shot = FightsAScene.Prefab<YellowBasicHomingProjectileScript>("HomingShot", typeof(Rigidbody2D), typeof(CircleCollider2D));
        shot.layer = FightsAScene.HitboxLayer;
        shot.GetComponent<Rigidbody2D>().gravityScale = 0f;
        shot.GetComponent<CircleCollider2D>().isTrigger = true;
        Scenes.Set(shot.GetComponent<YellowBasicHomingProjectileScript>(), "rb", shot.GetComponent<Rigidbody2D>());
        Scenes.Set(shot.GetComponent<YellowBasicHomingProjectileScript>(), "hitbox", shot.GetComponent<CircleCollider2D>());
        data.homingShotProjectile = shot;
        data.mandalaBombObj = FightsAScene.Prefab<BossYellowMandalaBomb>("MandalaBomb");
        yellow.bossYellowData = data;
        yellow.playerBossCollider = yellow.gameObject.GetComponentInChildren<BossPlayerColliderScript>(true).GetComponent<Collider2D>();
        // The head turns (its animation event aligns the head sprite to the facing) apart from the body.
        var head = yellow.gameObject.AddComponent<Animator>();
        head.runtimeAnimatorController = GameScene.Controller("BossYellowHead");
        yellow.bodyAndHeadAnims = new[] { yellow.GetComponent<Animator>(), head };
        Scenes.Set(yellow, "spriteRenderersToFlashWhenHit", new[] { yellow.GetComponent<SpriteRenderer>(), Scenes.Make<SpriteRenderer>("Head", yellow.transform) });
        Scenes.Set(yellow, "materialWhite", new Material());
        Scenes.Set(yellow, "materialDefault", new Material());
        yellow.yellowVirtualPosition = FightsAScene.Point("VirtualPosition", yellow.transform, 0f, 1f);

        var mirror = Scenes.Make<YellowMirrorScript>("Mirror", yellow.yellowVirtualPosition);
        var laser = Laser("Laser", mirror.transform);
        var radiate = Scenes.Make<RadiateParentScript>("Radiate", mirror.transform);
        Scenes.Set(radiate, "yellowMirror", mirror);
        Scenes.Set(radiate, "radiateLasers", new[] { Laser("RadiateLaser0", radiate.transform).gameObject, Laser("RadiateLaser1", radiate.transform).gameObject });
        Scenes.Set(mirror, "laserScript", laser);
        Scenes.Set(mirror, "radiateParentScript", radiate);
        Scenes.Set(mirror, "anim", mirror.gameObject.AddComponent<Animator>());
        Scenes.Set(mirror, "lasersPulseParticles", new[] { Scenes.Make<ParticleSystem>("Pulse", Scenes.Make<Transform>("PulseParticles", mirror.transform)) });
        var afterimage = Scenes.Make<AfterimageObjScript>("Afterimage", mirror.transform);
        JsonUtility.FromJsonOverwrite("{\"imageFadeCurve\":{\"keys\":[{\"time\":0,\"value\":1},{\"time\":0.3,\"value\":0}]}}", afterimage);
        Scenes.Set(afterimage, "spriteRenderers", new[] { Scenes.Make<SpriteRenderer>("Image0", afterimage.transform) });
        Scenes.Set(mirror, "afterimageObj", afterimage);
        FightsAScene.Fill(mirror, mirror.transform, false);
        yellow.yellowMirror = mirror;
        // The sword flies by its body (a trigger that feels the ground) and cuts with its hitbox child.
        var sword = Scenes.Make<YellowSwordScript>("Sword");
        sword.transform.position = new Vector3(0f, 3f, 0f);
        sword.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
        sword.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        sword.gameObject.AddComponent<Animator>().runtimeAnimatorController = GameScene.Controller("BossYellowSword");
        var swordHitbox = Scenes.Make<BoxCollider2D>("SwordHitbox", sword.transform);
        swordHitbox.isTrigger = true;
        swordHitbox.size = new Vector2(1.5f, 1.5f);
        swordHitbox.gameObject.layer = FightsAScene.HitboxLayer;
        swordHitbox.gameObject.AddComponent<YellowSwordHitboxScript>();
        FightsAScene.Fill(sword, sword.transform, false);
        yellow.yellowSword = sword;
        yellow.yellowJewels = Scenes.Make<YellowJewelsScript>("Jewels", yellow.yellowVirtualPosition);
        var jewels = new YellowJewelChildScript[3];
        for (int i = 0; i < jewels.Length; i++) jewels[i] = Jewel(yellow.yellowJewels.transform, i * 120f * Mathf.Deg2Rad);
        Scenes.Set(yellow.yellowJewels, "jewels", jewels);

        var manager = Scenes.Make<YellowFightManagerScript>("YellowFightManager");
        Scenes.Set(manager, "player", player);
        Scenes.Set(manager, "bossYellow", yellow);
        Scenes.Set(manager, "playerStartPositionLeft", new Vector2(-8f, 0.8f));
        Scenes.Set(manager, "playerStartPositionRight", new Vector2(8f, 0.8f));
        Scenes.Set(manager, "numberOfRelicsPerLevel", new[] { 1, 1, 1, 2, 2, 2, 3, 3, 3, 3 });
        var relics = new YellowRelicChooseScript[3];
        var banners = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var relic = relics[i] = Scenes.Make<YellowRelicChooseScript>((YellowFightManagerScript.Relics)i + "Relic");
            relic.transform.position = new Vector3(0.5f + 3.5f * i, 0.8f, 0f);
            var trigger = relic.gameObject.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(1.5f, 2f);
            JsonUtility.FromJsonOverwrite("{\"relicIndex\":" + i + ",\"lightCurve\":{\"keys\":[{\"time\":0,\"value\":0},{\"time\":0.5,\"value\":1}]}}", relic);
            foreach (var (field, value) in new (string, object)[] { ("managerScript", manager), ("bossYellow", yellow), ("triggerObj", trigger),
                ("relicTransform", Scenes.Make<Transform>("Relic", relic.transform)), ("relicChooseLight", Scenes.Inactive(Scenes.Make<UnityEngine.Rendering.Universal.Light2D>("Light", relic.transform))) })
                Scenes.Set(relic, field, value);
            var prompt = Scenes.Inactive(Scenes.Make<FadeTextScript>("Prompt", relic.transform));
            JsonUtility.FromJsonOverwrite("{\"curve\":{\"keys\":[{\"time\":0,\"value\":0},{\"time\":0.3,\"value\":1}]}}", prompt);
            Scenes.Set(relic, "relicInput", prompt);
            banners[i] = Scenes.Make<Transform>("Banner" + i, manager.transform).gameObject;
        }
        Scenes.Set(manager, "relicChooseScripts", relics);
        Scenes.Set(manager, "relicBanners", banners);
        FightsAScene.Fill(manager, manager.transform, false);
        yellow.yellowFightManager = manager;
        FightsAScene.Fill(yellow, yellow.transform, false);
        yellow.ProjectileToUseMirrorOn = null; // a runtime slot, not the prefab Fill finds
        yellow.gameObject.SetActive(true);
        return yellow;
    }

    /// <summary>The player walks to each relic named (e.g. "MirrorRelic") and picks it (Interact, E).</summary>
    public static bool PickRelics(params string[] names)
    {
        foreach (var name in names)
        {
            var relic = Array.Find(UnityEngine.Object.FindObjectsOfType<YellowRelicChooseScript>(), r => r.name == name);
            if (!PlayerHits(relic, () => InputHandler.CurrentInteractive == (IInteractive)relic, 300)) return false;
            GameScene.Press(Key.E);
            GameScene.Release(Key.E);
        }
        return true;
    }

    /// <summary>A jewel orbiting the boss: its body, the saw charge indicator, the trail, the ground
    /// collider it bounces with and its hit-and-hurt box.</summary>
    static YellowJewelChildScript Jewel(Transform parent, float angle)
    {
        var jewel = Scenes.Make<YellowJewelChildScript>("Jewel", parent);
        jewel.transform.localPosition = new Vector3(4f * Mathf.Cos(angle), 4f * Mathf.Sin(angle), 0f);
        jewel.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
        jewel.gameObject.AddComponent<Animator>().runtimeAnimatorController = GameScene.Controller("YellowJewel");
        var hitbox = Scenes.Make<CircleCollider2D>("Hitbox", jewel.transform);
        hitbox.isTrigger = true;
        hitbox.gameObject.layer = FightsAScene.HitboxLayer;
        hitbox.gameObject.AddComponent<HitEffectsScript>();
        Scenes.Set(hitbox.gameObject.AddComponent<YellowJewelHitboxScript>(), "childScript", jewel);
        foreach (var (field, value) in new (string, object)[] { ("groundCollider", Scenes.Make<CircleCollider2D>("Ground", jewel.transform)), ("jewelHitbox", hitbox.GetComponent<YellowJewelHitboxScript>()),
            ("jewelSawChargeIndicator", Scenes.Make<SpriteRenderer>("SawCharge", jewel.transform)), ("trailParticles", Scenes.Make<Transform>("Trail", jewel.transform).gameObject) })
            Scenes.Set(jewel, field, value);
        return jewel;
    }

    /// <summary>A laser beam (the mirror's, or one of the radiate's), inactive until fired.</summary>
    static YellowLaserScript Laser(string name, Transform parent)
    {
        var laser = Scenes.Inactive(Scenes.Make<YellowLaserScript>(name, parent));
        laser.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
        laser.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        laser.gameObject.AddComponent<Animator>().runtimeAnimatorController = GameScene.Controller("YellowLaser");
        Scenes.Set(laser, "laserGroundHitParticles", new[] { Scenes.Make<ParticleSystem>("GroundHit", Scenes.Make<Transform>("GroundHitParticles", laser.transform)) });
        return laser;
    }

    /// <summary>The player walks up to the target and presses the basic attack (J) facing it, jumping
    /// (Space) first when it is above reach, until <paramref name="done"/> (false after <paramref name="max"/> frames).</summary>
    public static bool PlayerHits(Component target, Func<bool> done, int max = 60 * 20)
    {
        var player = GameMaster.playerStaticRef;
        var kb = UnityEngine.InputSystem.Keyboard.current;
        for (int i = 0; i < max && !done(); i++)
        {
            float dx = target.transform.position.x - player.transform.position.x, dy = target.transform.position.y - player.transform.position.y;
            var toward = dx > 0 ? Key.D : Key.A;
            kb[dx > 0 ? Key.A : Key.D].Release();
            if (Mathf.Abs(dx) > 1.2f || player.FacingDirection != Math.Sign(dx)) kb[toward].Press(); else kb[toward].Release();
            bool near = Mathf.Abs(dx) <= 1.6f, swing = i % 20 == 0;
            if (near && dy > 1.2f && i % 40 == 0) kb[Key.Space].Press(); else if (i % 40 == 20) kb[Key.Space].Release();
            if (near && (dy <= 1.2f ? swing : i % 40 == 8)) kb[Key.J].Press(); else kb[Key.J].Release();
            Engine.Step();
        }
        foreach (var k in new[] { Key.A, Key.D, Key.J, Key.Space }) kb[k].Release();
        Engine.Step();
        return done();
    }

    /// <summary>Wraps a Watch state: each frame the player first runs away from the boss while
    /// nearer than <paramref name="distance"/>.</summary>
    public static Func<object> KeepingAway(Component boss, float distance, Func<object> state) => () =>
    {
        var kb = Keyboard.current;
        float dx = boss.transform.position.x - GameMaster.playerStaticRef.transform.position.x;
        kb[Key.A].Release();
        kb[Key.D].Release();
        if (Mathf.Abs(dx) < distance) kb[dx > 0 ? Key.A : Key.D].Press();
        return state();
    };

    /// <summary>Wraps a Watch state: each frame the player first runs to <paramref name="x"/> and stays there.</summary>
    public static Func<object> Holding(float x, Func<object> state) => () =>
    {
        float dx = x - GameMaster.playerStaticRef.transform.position.x;
        Keyboard.current[Key.A].Release();
        Keyboard.current[Key.D].Release();
        if (Mathf.Abs(dx) > 0.5f) Keyboard.current[dx > 0 ? Key.D : Key.A].Press();
        return state();
    };

    /// <summary>Wraps a Watch state: each frame the player first dodge-rolls (K, every half second)
    /// through the boss when it is within reach and <paramref name="when"/> holds.</summary>
    public static Func<object> Rolling(Component boss, Func<bool> when, Func<object> state)
    {
        int frame = 0;
        return () =>
        {
            bool near = Mathf.Abs(boss.transform.position.x - GameMaster.playerStaticRef.transform.position.x) < 2.5f;
            if (near && when() && frame++ % 30 == 0) Keyboard.current[Key.K].Press(); else Keyboard.current[Key.K].Release();
            return state();
        };
    }

    public static bool PlayerHits(Component boss, Func<float> health, int max = 60 * 20)
    {
        float before = health();
        return PlayerHits(boss, () => health() < before, max);
    }
}
