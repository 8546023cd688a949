// The boss fights of Blue, Brown, Pink, Green and Yellow: each fight from its intro through the
// attacks the boss picks, hits both ways, to the death, the saved victory, the energy ball and the hub;
// then, per boss, the attacks and summons that only higher levels (or other relics, the other arena
// side) unlock.
using UnityEngine;
using Xunit;

public class FightsBTests
{
    [Fact]
    public void BlueFight()
    {
        FightsAScene.StartFight("Kami - Blue", 4, () => FightsBScene.BuildBlue());
        var blue = Object.FindObjectOfType<BossBlue>();
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft;
        Assert.Equal(blue.BossBlueIntroState, blue.BossBlueSM.CurrentState);
        Assert.Equal(DataSingleton.Kami.BLUE, DataSingleton.Instance.CurrentKami);
        Assert.Equal(1400f, BossBarScript.BossMaxHealth);
        Assert.Equal(400f, blue.MaxPosture);

        // The intro ends in the hub; the boss walks up, draws, runs its combo and sheathes.
        Assert.True(GameScene.RunUntil(() => blue.BossBlueSM.CurrentState == blue.BossBlueHubState, 600), GameScene.Log);
        Assert.True(GameMaster.GameplayInputsAreActive);
        int health = player.PlayerHealth.PlayerCurrentHealth;
        var seen = FightsAScene.Watch(() => blue.BossBlueSM.CurrentState, s => blue.BossBlueSM.CurrentState == blue.BossBlueSwordOutState, 900);
        Assert.Equal(blue.BossBlueSwordOutState, blue.BossBlueSM.CurrentState);
        Assert.Contains("BossBlueSwordInState", seen);
        Assert.True(FightsAScene.AttacksBackToHub(seen, "BossBlueHubState") >= 2, string.Join(",", seen));
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < health, string.Join(",", seen));

        // The player's sword takes health and posture.
        float posture = blue.CurrentPosture;
        Assert.True(FightsBScene.PlayerHits(blue, () => BossBarScript.BossCurrentHP), GameScene.Log);
        Assert.True(blue.CurrentPosture < posture);

        // A blow that empties the posture breaks it, and the break ends the fight.
        blue.TakeHit(blue.CurrentPosture, 1, HitEffectsScript.HitEffect.Basic_Attack, null);
        Assert.True(GameScene.RunUntil(() => blue.BossBlueSM.CurrentState == blue.BossBluePostureBreakState, 10));
        Assert.True(GameScene.RunUntil(() => blue.BossBlueSM.CurrentState == blue.BossBlueDeathState, 200));
        FightsAScene.AssertDeathAndHub(DataSingleton.Kami.BLUE, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void BlueArmyAndPhantomCutsAtLevel10()
    {
        FightsAScene.StartFight("Kami - Blue", 10, () => FightsBScene.BuildBlue());
        var blue = Object.FindObjectOfType<BossBlue>();
        var player = GameMaster.playerStaticRef;
        Assert.True(GameScene.RunUntil(() => blue.BossBlueSM.CurrentState == blue.BossBlueHubState, 600), GameScene.Log);
        // While the boss idles (the player keeping away) a statue of its army leaves its row,
        // jumps off screen, drops its sword over the player and falls on it.
        int health = player.PlayerHealth.PlayerCurrentHealth;
        Assert.True(GameScene.RunUntil(() => BossBlueAnimatedStatue.instance != null, 120));
        var statue = BossBlueAnimatedStatue.instance;
        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<SpriteRenderer>(true), r => r.name.Contains("RowStatues") && !r.gameObject.activeSelf));
        var seen = FightsAScene.Watch(FightsBScene.KeepingAway(blue, 5f, () => blue.BossBlueSM.CurrentState), s => player.PlayerHealth.PlayerCurrentHealth < health, 300);
        Assert.Equal(new[] { "BossBlueHubState" }, seen);
        Assert.Null(BossBlueAnimatedStatue.instance);
        Assert.True(GameScene.RunUntil(() => !statue.gameObject.activeSelf, 200));

        // A cut the player rolls through marks it with a stack of phantom cuts; the boss
        // sheathing its sword sets them off on the player.
        seen = FightsAScene.Watch(FightsBScene.Rolling(blue, () => blue.ShouldApplyPhantomCutStack, () => blue.BossBlueSM.CurrentState), s => BossBlueMarkScript.instance.BlueMarkStacks > 0, 60 * 20);
        Assert.True(BossBlueMarkScript.instance.BlueMarkStacks > 0, string.Join(",", seen));
        Assert.True(blue.phantomCutsHudAnimator.gameObject.activeSelf);
        health = player.PlayerHealth.PlayerCurrentHealth;
        seen = FightsAScene.Watch(FightsBScene.KeepingAway(blue, 6f, () => blue.BossBlueSM.CurrentState), s => Object.FindObjectOfType<BossBluePhantomCut>() != null, 600);
        Assert.True(Object.FindObjectOfType<BossBluePhantomCut>() != null, string.Join(",", seen));
        Assert.Equal(blue.BossBlueSwordOutState, blue.BossBlueSM.CurrentState);
        Assert.True(GameScene.RunUntil(() => player.PlayerHealth.PlayerCurrentHealth < health, 60));
        // After its last cut the mark goes back to the pool and its dark background goes off.
        var mark = BossBlueMarkScript.instance;
        Assert.True(GameScene.RunUntil(() => !mark.gameObject.activeSelf, 60));
        Assert.False(NpcScene.Get<GameObject>(mark, "darkBg").activeSelf);

        // The tornado pull, a combo finisher from level 5, brings its wave particles out of the pool
        // when the pull starts.
        seen = FightsAScene.Watch(() => blue.BossBlueSM.CurrentState, s => System.Array.Exists(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("tornadoWaveParticles")), 60 * 60);
        Assert.Equal("BossBlueAttack3", seen[^1]);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void BrownFight()
    {
        FightsAScene.StartFight("Kami - Brown", 6, () => FightsBScene.BuildBrown());
        var brown = Object.FindObjectOfType<BossBrown>();
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft;
        Assert.Equal(brown.BossBrownIntroState, brown.BossBrownSM.CurrentState);
        Assert.Equal(DataSingleton.Kami.BROWN, DataSingleton.Instance.CurrentKami);
        Assert.Equal(1600f, BossBarScript.BossMaxHealth);

        Assert.True(GameScene.RunUntil(() => brown.BossBrownSM.CurrentState == brown.BossBrownHubState, 600), GameScene.Log);
        int health = player.PlayerHealth.PlayerCurrentHealth;
        // The boss picks its attacks by distance and cooldowns: the pushing stone and the monolith
        // rise from the arena, the claw and slam come back to the hub (a hit player makes it laugh).
        // The player holds x 4, so the monolith, which rises by the player, stands away from the stone.
        var seen = FightsAScene.Watch(FightsBScene.Holding(4f, () => brown.BossBrownSM.CurrentState), s => s.Contains("BossBrownAttack5") && s[s.Count - 1] == "BossBrownHubState", 60 * 30);
        Assert.Contains("BossBrownAttack3", seen);
        Assert.Contains("BossBrownLaughState", seen);
        Assert.True(FightsAScene.AttacksBackToHub(seen, "BossBrownHubState") >= 2, string.Join(",", seen));
        Assert.Single(brown.ActiveMonoliths);
        Assert.Single(brown.ActivePushingStones);
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < health);

        // The hub reads the level at each choice: at level 10 the boss dives after the player (kept
        // 3.5 away) and rises again, and climbs a monolith for the super slam, leaving each for another attack.
        DataSingleton.BossFightLevel = 10;
        System.Func<string, System.Func<System.Collections.Generic.List<string>, bool>> left = a => s => s.Contains(a) && s[s.Count - 1].StartsWith("BossBrownAttack") && s[s.Count - 1] != a;
        // The super slam leaves the boss at its ground height (0.65, above this floor), and a dive from
        // there stays above it: the watch goes on until a dive under the floor is left.
        float diveY = 1f;
        seen = FightsAScene.Watch(FightsBScene.KeepingAway(brown, 3.5f, () =>
        {
            if (brown.BossBrownSM.CurrentState == brown.BossBrownAttack7) diveY = brown.transform.position.y;
            return brown.BossBrownSM.CurrentState;
        }), s => left("BossBrownAttack7")(s) && diveY < 0f, 60 * 40);
        Assert.True(left("BossBrownAttack7")(seen), string.Join(",", seen));
        // A moment after the dive it stands on the floor again, where the player's sword reaches it.
        Engine.Run(60);
        Assert.Equal(0f, brown.transform.position.y, 2);
        // Its rays along the floor reach the arena's walls, 24 apart.
        Assert.Equal(24f, brown.CheckDistanceToWallLeft() + brown.CheckDistanceToWallRight(), 2);
        Assert.True(FightsBScene.PlayerHits(brown, () => BossBarScript.BossCurrentHP), GameScene.Log);
        if (!seen.Contains("BossBrownAttack6")) seen = FightsAScene.Watch(FightsBScene.KeepingAway(brown, 4.5f, () => brown.BossBrownSM.CurrentState), left("BossBrownAttack6"), 60 * 40);
        Assert.True(left("BossBrownAttack6")(seen), string.Join(",", seen));

        Assert.True(FightsBScene.PlayerHits(brown, () => BossBarScript.BossCurrentHP), GameScene.Log);
        brown.TakeHit(BossBarScript.BossCurrentHP, 1, HitEffectsScript.HitEffect.Basic_Attack, null);
        Assert.True(GameScene.RunUntil(() => brown.BossBrownSM.CurrentState == brown.BossBrownDeathState, 10));
        FightsAScene.AssertDeathAndHub(DataSingleton.Kami.BROWN, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void BrownSeismicImpactFromLevel5()
    {
        FightsAScene.StartFight("Kami - Brown", 5, () => FightsBScene.BuildBrown());
        var brown = Object.FindObjectOfType<BossBrown>();
        var player = GameMaster.playerStaticRef;
        Assert.True(GameScene.RunUntil(() => brown.BossBrownSM.CurrentState == brown.BossBrownHubState, 600), GameScene.Log);
        // With the player kept at a distance the boss builds up and releases the shockwave that
        // rises from the whole floor; the hit player makes it laugh.
        int health = player.PlayerHealth.PlayerCurrentHealth;
        var seen = FightsAScene.Watch(FightsBScene.KeepingAway(brown, 4.5f, () => brown.BossBrownSM.CurrentState), s => s.Contains("BossBrownAttack2") && s[s.Count - 1] != "BossBrownAttack2", 60 * 20);
        int i = seen.IndexOf("BossBrownAttack2");
        Assert.True(i >= 0 && seen[i + 1] == "BossBrownLaughState", string.Join(",", seen));
        Assert.Equal(health - 1, player.PlayerHealth.PlayerCurrentHealth);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void PinkFight()
    {
        FightsAScene.StartFight("Kami - Pink", 4, () => FightsBScene.BuildPink());
        var pink = Object.FindObjectOfType<BossPink>();
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft;
        Assert.Equal(pink.BossPinkIntroState, pink.BossPinkSM.CurrentState);
        Assert.Equal(DataSingleton.Kami.PINK, DataSingleton.Instance.CurrentKami);
        Assert.Equal(1f, BossBarScript.BossMaxHealth);

        // One hit while she plays (her first life is a single point) is a fake death: she rises
        // again with her full health and starts teleporting around the arena to cast.
        Assert.True(GameScene.RunUntil(() => GameMaster.GameplayInputsAreActive, 600), GameScene.Log);
        Assert.True(FightsBScene.PlayerHits(pink, () => BossBarScript.BossCurrentHP), GameScene.Log);
        Assert.True(GameScene.RunUntil(() => pink.BossPinkSM.CurrentState == pink.BossPinkDeathState, 10));
        int health = player.PlayerHealth.PlayerCurrentHealth;
        var seen = FightsAScene.Watch(() => pink.BossPinkSM.CurrentState, s => s.Count >= 6, 60 * 30);
        Assert.True(pink.PinkDiedOnceAlready);
        Assert.Equal(1400f, BossBarScript.BossMaxHealth);
        Assert.Equal(new[] { "BossPinkDeathState", "BossPinkAttack4", "BossPinkAttack3", "BossPinkAttack1", "BossPinkAttack2", "BossPinkAttack1" }, seen);
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < health);
        Assert.True(Object.FindObjectOfType<BossPinkBasicBulletScript>() != null);

        Assert.True(FightsBScene.PlayerHits(pink, () => BossBarScript.BossCurrentHP), GameScene.Log);
        pink.TakeHit(BossBarScript.BossCurrentHP, 1, HitEffectsScript.HitEffect.Basic_Attack, null);
        Assert.True(GameScene.RunUntil(() => pink.BossPinkSM.CurrentState == pink.BossPinkDeathState, 10));
        FightsAScene.AssertDeathAndHub(DataSingleton.Kami.PINK, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void PinkWalkingCatAndTigerAtLevel10()
    {
        FightsAScene.StartFight("Kami - Pink", 10, () => FightsBScene.BuildPink());
        var pink = Object.FindObjectOfType<BossPink>();
        var player = GameMaster.playerStaticRef;
        Assert.True(GameScene.RunUntil(() => GameMaster.GameplayInputsAreActive, 600), GameScene.Log);
        Assert.True(FightsBScene.PlayerHits(pink, () => BossBarScript.BossCurrentHP), GameScene.Log);
        // Risen from her fake death she sends a cat walking across the arena; while it walks she
        // drops out of sight and the cat turns into the tiger, which leaps over the player (standing
        // mid-arena).
        BossPinkBasicBulletScript cat = null;
        var arc = new System.Collections.Generic.List<Vector3>();
        var seen = FightsAScene.Watch(FightsBScene.Holding(0f, () =>
        {
            if (pink.BossPinkSM.CurrentState == pink.BossPinkAttackTiger) arc.Add(cat.transform.position);
            else cat = pink.CatReference ?? cat;
            return pink.BossPinkSM.CurrentState;
        }), s => s.Contains("BossPinkAttackTiger") && s[s.Count - 1] != "BossPinkAttackTiger", 60 * 30);
        Assert.True(cat != null && seen.Contains("BossPinkAttackTiger"), string.Join(",", seen) + GameScene.Log);
        float x = player.transform.position.x;
        Assert.True(arc.Exists(p => p.x < x) && arc.Exists(p => p.x > x) && arc.Exists(p => p.y > arc[0].y + 0.8f), string.Join(" ", arc));
        Assert.True(pink.BossPinkSM.CurrentState != pink.BossPinkDeathState && GameMaster.IsFightingBoss);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void GreenFight()
    {
        FightsAScene.StartFight("Kami - Green", 4, () => FightsBScene.BuildGreen());
        var green = Object.FindObjectOfType<BossGreen>();
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft;
        Assert.Equal(DataSingleton.Kami.GREEN, DataSingleton.Instance.CurrentKami);
        Assert.Equal(600f, BossBarScript.BossMaxHealth);

        // After the intro the frog spends its health summoning, from roots in the zones away from
        // the player: two hornets at once, then (at this level) a third minion, a bombardier.
        Assert.True(GameScene.RunUntil(() => GameMaster.GameplayInputsAreActive, 600), GameScene.Log);
        Assert.True(GameScene.RunUntil(() => BossBarScript.BossCurrentHP == 0 && green.activeMinions.TrueForAll(m => ((Component)m).gameObject.activeSelf), 900), GameScene.Log);
        Assert.Equal(new[] { BossGreen.GreenMinionType.Hornet, BossGreen.GreenMinionType.Hornet, BossGreen.GreenMinionType.Bombardier },
            green.activeMinions.ConvertAll(m => m.MinionType));
        int health = player.PlayerHealth.PlayerCurrentHealth;
        Assert.True(GameScene.RunUntil(() => player.PlayerHealth.PlayerCurrentHealth < health, 600));

        // The player's sword (jumping at the hornets) kills them; with no health and no minion
        // left the frog dies.
        foreach (var minion in green.activeMinions.ConvertAll(m => (Component)m))
            Assert.True(FightsBScene.PlayerHits(minion, () => !minion.gameObject.activeSelf), minion.name + GameScene.Log);
        Assert.Empty(green.activeMinions);
        Assert.True(GameScene.RunUntil(() => !GameMaster.BossCanDie, 200));
        FightsAScene.AssertDeathAndHub(DataSingleton.Kami.GREEN, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void GreenMantisAndSpiderAtLevel6()
    {
        FightsAScene.StartFight("Kami - Green", 6, () => FightsBScene.BuildGreen());
        var green = Object.FindObjectOfType<BossGreen>();
        var player = GameMaster.playerStaticRef;
        Assert.True(GameScene.RunUntil(() => GameMaster.GameplayInputsAreActive, 600), GameScene.Log);
        // The mantis comes first (off its cooldown it has priority) with a bombardier; it leaps
        // at the player, whose sword kills it.
        int health = player.PlayerHealth.PlayerCurrentHealth;
        Assert.True(GameScene.RunUntil(() => green.activeMinions.Count == 2 && green.activeMinions.TrueForAll(m => ((Component)m).gameObject.activeSelf), 300));
        Assert.Equal(new[] { BossGreen.GreenMinionType.Mantis, BossGreen.GreenMinionType.Bombardier }, green.activeMinions.ConvertAll(m => m.MinionType));
        var mantis = (Component)green.activeMinions[0];
        Assert.True(FightsBScene.PlayerHits(mantis, () => !mantis.gameObject.activeSelf), player.PlayerHealth.PlayerCurrentHealth + GameScene.Log);
        Assert.True(GameMaster.IsFightingBoss && player.PlayerHealth.PlayerCurrentHealth < health);
        Assert.DoesNotContain(green.activeMinions, m => m.MinionType == BossGreen.GreenMinionType.Mantis);

        // Each summon costs the frog 200 health. Refilled, it summons on: hornets, the mantis again
        // (which the player cuts down), and the spider, forced once passed over four times running.
        green.SetHealthTo(BossBarScript.BossMaxHealth);
        System.Func<BossGreen.GreenMinionType, Component> active = type => (Component)green.activeMinions.Find(m => m.MinionType == type && ((Component)m).gameObject.activeSelf);
        for (int i = 0; i < 3 && active(BossGreen.GreenMinionType.Spider) == null; i++)
        {
            player.PlayerHealth.ChangePlayerHealth(player.PlayerHealth.PlayerMaxHealth);
            Assert.True(GameScene.RunUntil(() => active(BossGreen.GreenMinionType.Spider) != null || active(BossGreen.GreenMinionType.Mantis) != null, 60 * 15), string.Join(",", green.activeMinions.ConvertAll(m => m.MinionType)));
            mantis = active(BossGreen.GreenMinionType.Mantis);
            if (mantis != null) Assert.True(FightsBScene.PlayerHits(mantis, () => !mantis.gameObject.activeSelf), GameScene.Log);
        }
        Assert.NotNull(active(BossGreen.GreenMinionType.Spider));
        Assert.Contains(green.activeMinions, m => m.MinionType == BossGreen.GreenMinionType.Hornet);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void GreenBigBeetleAtLevel10()
    {
        FightsAScene.StartFight("Kami - Green", 10, () => FightsBScene.BuildGreen());
        var green = Object.FindObjectOfType<BossGreen>();
        // In this mode the big beetle comes with the fight: it drops in through its intro while the
        // camera hovers on it, then the fight starts and it jumps and walks after the player.
        var beetle = green.bigBeetleRef;
        Assert.True(beetle != null && beetle.gameObject.activeSelf, GameScene.Log);
        Assert.True(GameScene.RunUntil(() => beetle.currentState == BossGreenBigBeetle.BigBeetleState.intro, 600), GameScene.Log);
        Assert.True(GameScene.RunUntil(() => GameMaster.GameplayInputsAreActive, 600), GameScene.Log);
        var seen = new System.Collections.Generic.HashSet<BossGreenBigBeetle.BigBeetleState>();
        Assert.True(GameScene.RunUntil(() => { seen.Add(beetle.currentState); return seen.Contains(BossGreenBigBeetle.BigBeetleState.jump) && beetle.currentState == BossGreenBigBeetle.BigBeetleState.walk; }, 60 * 15), string.Join(",", seen));
        Assert.True(beetle.IsGrounded && beetle.transform.position.y > -0.5f, beetle.transform.position.ToString());
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void YellowSwordAndMirrorOnTheRightSideAtLevel4()
    {
        FightsAScene.StartFight("Kami - Yellow", 4, () => FightsBScene.BuildYellow(), menu => menu.SetYellowArenaSideRight());
        var yellow = Object.FindObjectOfType<BossYellow>();
        var player = GameMaster.playerStaticRef;
        Assert.Equal(DataSingleton.SavePointLocation.Yellow_Right, DataSingleton.CurrentSavePointIndex);
        Assert.True(player.transform.position.x > 0f);
        // Two relics at this level: the sword first gives its three attacks, the mirror its reflect.
        Assert.True(GameScene.RunUntil(() => GameMaster.GameplayInputsAreActive, 300), GameScene.Log);
        Assert.True(FightsBScene.PickRelics("SwordRelic", "MirrorRelic"), GameScene.Log);
        Assert.True(yellow.UnlockedSwordSlash && yellow.UnlockedSwordThrust && yellow.UnlockedSwordFlurry && yellow.UnlockedMirrorReflect && !yellow.UnlockedMirrorLaser);
        Assert.True(GameScene.RunUntil(() => yellow.BossYellowSM.CurrentState == yellow.BossYellowHubState, 600), GameScene.Log);

        // From the hub the sword flies at the player to slash, thrusts itself into the floor and
        // comes back, and cuts a flurry around the player.
        int health = player.PlayerHealth.PlayerCurrentHealth;
        var sword = yellow.yellowSword;
        var used = new System.Collections.Generic.HashSet<string>();
        Assert.True(GameScene.RunUntil(() => { used.UnionWith(System.Array.FindAll(new[] { "slash", "thrust", "flurry" }, sword.anim.GetBool)); return used.Count == 3 && !sword.IsStuck; }, 60 * 40),
            string.Join(",", used) + GameScene.Log);
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < health);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void YellowJewelsAtLevel2()
    {
        FightsAScene.StartFight("Kami - Yellow", 2, () => FightsBScene.BuildYellow(), menu => menu.SetYellowArenaSideLeft());
        var yellow = Object.FindObjectOfType<BossYellow>();
        var player = GameMaster.playerStaticRef;
        Assert.True(GameScene.RunUntil(() => GameMaster.GameplayInputsAreActive, 300), GameScene.Log);
        Assert.True(FightsBScene.PickRelics("JewelsRelic"), GameScene.Log);
        Assert.True(yellow.UnlockedJewelsOrbit && yellow.UnlockedJewelsAccelerate && !yellow.UnlockedJewelsRicochet && !yellow.UnlockedMirrorReflect);
        Assert.True(GameScene.RunUntil(() => yellow.BossYellowSM.CurrentState == yellow.BossYellowHubState, 600), GameScene.Log);

        // The jewels orbit the boss; one that stays near the player charges its saw and cuts. With
        // the player keeping away, the boss speeds its jewels up.
        int health = player.PlayerHealth.PlayerCurrentHealth;
        var jewels = yellow.yellowJewels.gameObject.GetComponentsInChildren<YellowJewelChildScript>();
        var away = FightsBScene.KeepingAway(yellow, 5f, () => null);
        bool sawed = false;
        Assert.True(GameScene.RunUntil(() => { away(); sawed |= System.Array.Exists(jewels, j => j.HitboxIsActive); return sawed && yellow.yellowJewels.accelerateIsActive; }, 60 * 20));
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < health);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void YellowFight()
    {
        FightsAScene.StartFight("Kami - Yellow", 3, () => FightsBScene.BuildYellow(), menu => menu.SetYellowArenaSideLeft());
        var yellow = Object.FindObjectOfType<BossYellow>();
        Assert.True(yellow != null, GameScene.Log);
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft;
        Assert.Equal(yellow.BossYellowBeforeFightState, yellow.BossYellowSM.CurrentState);
        Assert.Equal(DataSingleton.SavePointLocation.Yellow_Left, DataSingleton.CurrentSavePointIndex);

        // The player walks to the mirror and picks it (Interact): one relic at this level.
        Assert.True(GameScene.RunUntil(() => GameMaster.GameplayInputsAreActive, 300), GameScene.Log);
        Assert.True(FightsBScene.PickRelics("MirrorRelic"), player.transform.position + GameScene.Log);
        Assert.Equal(yellow.BossYellowIntroState, yellow.BossYellowSM.CurrentState);
        Assert.True(yellow.UnlockedMirrorReflect && yellow.UnlockedMirrorLaser && yellow.UnlockedMirrorRadiate && !yellow.UnlockedSwordSlash);
        Assert.True(GameScene.RunUntil(() => yellow.BossYellowSM.CurrentState == yellow.BossYellowHubState, 600), GameScene.Log);
        Assert.Equal(1300f, BossBarScript.BossMaxHealth);

        // It hovers after the player, blinks at it and fires homing shots; from the hub the mirror
        // leaves the boss to fire its laser at the player and to radiate its lasers from above the
        // arena, and comes back to circle the boss.
        int health = player.PlayerHealth.PlayerCurrentHealth;
        var mirror = yellow.yellowMirror;
        var laser = mirror.gameObject.GetComponentInChildren<YellowLaserScript>(true);
        var radiate = mirror.GetComponentInChildren<RadiateParentScript>();
        var seen = FightsAScene.Watch(() => laser.laserIsActive ? laser : radiate.radiateIsActive ? radiate : yellow.BossYellowSM.CurrentState,
            s => s.Contains("RadiateParentScript") && s.Contains("YellowLaserScript") && FightsAScene.AttacksBackToHub(s, "BossYellowHubState") >= 3, 60 * 40);
        Assert.True(seen.Contains("RadiateParentScript") && seen.Contains("YellowLaserScript"), string.Join(",", seen));
        Assert.Equal(new[] { "BossYellowHubState", "BossYellowAttack0", "BossYellowHubState" }, seen.GetRange(0, 3));
        Assert.Contains("BossYellowAttack1", seen);
        Assert.True(GameScene.RunUntil(() => mirror.transform.parent == yellow.yellowVirtualPosition && !mirror.CheckIfMirrorIsUsingSkill(), 60 * 10));
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < health);

        Assert.True(FightsBScene.PlayerHits(yellow, () => BossBarScript.BossCurrentHP), GameScene.Log);
        yellow.TakeHit(BossBarScript.BossCurrentHP, 1, HitEffectsScript.HitEffect.Basic_Attack, null);
        Assert.True(GameScene.RunUntil(() => yellow.BossYellowSM.CurrentState == yellow.BossYellowDeathState, 10));
        FightsAScene.AssertDeathAndHub(DataSingleton.Kami.YELLOW, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }
}
