// The boss fights of Red, Cyan, Orange, Jade and Purple. Each fight's test builds the fight's scene
// (tests/FightsAScene.cs), lets the intro, hub and attacks run through the game's own code, and
// takes the boss down to its death, the energy ball and the way back to the hub. The "AtLevelTen"
// tests run the attacks that only unlock at the top levels.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static FightsAScene;

public class FightsATests
{
    readonly ITestOutputHelper output;
    public FightsATests(ITestOutputHelper output) => this.output = output;

    // Level 9: the walk-in, the hub's attacks, the shadow clones; the player's presses hit the boss;
    // the red mark and the scythe's execution take it to zero, and the death state runs
    // TriggerBossDeath.
    [Fact]
    public void Red()
    {
        BossRed red = null;
        // The scythe (Red's own skill, as the Caterpillar can give it) lets the player execute Red.
        StartFight("Kami - Red", 9, () => red = BuildRed(), gm => gm.SetTargetSkillUnlockedTo(DataSingleton.Kami.RED, true));
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft, maxHp = player.PlayerHealth.PlayerCurrentHealth;
        Assert.Equal(((int)DataSingleton.SavePointLocation.Red).ToString(), Current["savePointIndex"]);
        Assert.True(Current.ContainsKey("rageQuit"));
        Assert.Equal("1", Persistent["metFirstKamiEver"]);
        Assert.Equal(100f + 100f * 0.2f * 9, BossBarScript.BossMaxHealth, 3);
        Assert.Equal(BossBarScript.BossMaxHealth, red.BossHealth);

        // After the clones end one of the two is hidden (the first one, too): "the boss" is the one left.
        BossRed Boss() => UnityEngine.Object.FindObjectOfType<BossRed>();
        object State() => Boss()?.BossRedSM.CurrentState;
        var seen = Watch(State, s => s.Last() == "BossRedHubState", 600);
        Assert.Equal(new[] { "BossRedIntroState", "BossRedHubState" }, seen);
        Assert.True(GameMaster.GameplayInputsAreActive);

        bool clones = false;
        seen = Watch(State, s =>
        {
            clones |= BossRed.shadowCloneActive && red.bossReds.Count == 2;
            return clones && AttacksBackToHub(s, "BossRedHubState") >= 3 && player.PlayerHealth.PlayerCurrentHealth < maxHp;
        }, 60 * 40);
        output.WriteLine(string.Join(" ", seen));
        Assert.True(clones);
        Assert.True(AttacksBackToHub(seen, "BossRedHubState") >= 3);
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < maxHp);

        // The player's basic attack (J, facing the boss) takes the boss's health down.
        Assert.True(PlayerHits(Boss, () => BossBarScript.BossCurrentHP, () => !Boss().ShadowFormActive));

        // Hits (as the player's hitbox deals them) down to the scythe's threshold put the red mark
        // on the boss; a scythe hit then starts the execution, whose animation deals the last blow.
        Assert.True(GameScene.RunUntil(() => !Boss().ShadowFormActive && Boss().CanTakeHit));
        Boss().TakeHit(BossBarScript.BossCurrentHP - 10f, 1, HitEffectsScript.HitEffect.Basic_Attack, PlayerHitbox());
        Assert.True(GameMaster.RedMarkOnEnemyIsActive);
        Assert.True(red.redMarkObj.activeSelf);
        Assert.True(GameScene.RunUntil(() => !Boss().ShadowFormActive && Boss().CanTakeHit));
        Boss().TakeHit(40f, 1, HitEffectsScript.HitEffect.Scythe, PlayerHitbox());
        Assert.Equal(BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted, BossRedExecutionMarkScript.currentExecutionState);
        Assert.Equal(10f, BossBarScript.BossCurrentHP);
        Assert.True(GameScene.RunUntil(() => State() == Boss().BossRedDeathState, 60 * 35));
        AssertDeathAndHub(DataSingleton.Kami.RED, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Level 10: lost souls rise from the floor; one the player strikes dissipates uncounted, the
    // others rise and turn the arena red; once enough have risen the boss's pose starts the red
    // rain and its buff.
    [Fact]
    public void RedLostSoulsAtLevelTen()
    {
        StartFight("Kami - Red", 10, () => BuildRed());
        // The game's own invincibility switch keeps the player standing through the minute the souls take.
        GameMaster.InvencibilityMode = true;
        try { RedLostSouls(); } finally { GameMaster.InvencibilityMode = false; }
    }

    void RedLostSouls()
    {
        var first = BossRed.firstBossRed;
        BossRed Boss() => UnityEngine.Object.FindObjectOfType<BossRed>();
        object State() => Boss()?.BossRedSM.CurrentState;
        Watch(State, s => s.Last() == "BossRedHubState", 600);
        Assert.Equal(first.bossRedData.lostSoulsCountToActivate, first.LostSoulsCountToActivate);

        BossRedLostSoul soul = null;
        Assert.True(GameScene.RunUntil(() => (soul = UnityEngine.Object.FindObjectOfType<BossRedLostSoul>()) != null, 60 * 10));
        soul.TakeHit(1f, 1, HitEffectsScript.HitEffect.Basic_Attack, PlayerHitbox());
        Assert.True(GameScene.RunUntil(() => !soul.gameObject.activeSelf, 60));
        Assert.Equal(0, first.LostSoulsCount);

        // While a decoy stands first in the enemies' targets the player is not their target.
        var decoy = new GameObject("Decoy").transform;
        GameMaster.CurrentTargetForEnemiesList.Insert(0, decoy);
        Engine.Step();
        Assert.False(GameMaster.playerStaticRef.PlayerIsCurrentEnemyTarget);
        GameMaster.CurrentTargetForEnemiesList.Remove(decoy);

        bool redder = false;
        var seen = Watch(State, s =>
        {
            redder |= first.LostSoulsCount > 0 && first.LostSoulsCount < first.LostSoulsCountToActivate && first.arenaWall.color != first.bossRedData.arenaWallDefaultColor;
            return s.Contains("BossRedAttack10") && s.Last() == "BossRedHubState";
        }, 60 * 80);
        output.WriteLine(string.Join(" ", seen));
        // The grounded player, the target again, meets the phantom step; the rotations attack
        // stays locked until a double slash's second dash.
        Assert.Contains("BossRedAttack5", seen);
        Assert.Contains("BossRedAttack4", seen);
        Assert.True(redder);
        // Souls still drifting when the count is reached rise with it and count too.
        Assert.True(first.LostSoulsCount >= first.LostSoulsCountToActivate);
        Assert.Equal(first.bossRedData.arenaWallRedColor.g, first.arenaWall.color.g, 3);
        Assert.True(Boss().LostSoulsBuffActive);
        Assert.Equal(first.bossRedData.lostSoulsBuffAnimSpeed, Boss().Anim.speed);
        Assert.True(GameMaster.IsFightingBoss);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Level 6: the hub's shots, jumps, mark and war banners; the player's presses hit the boss;
    // at zero health the death state runs TriggerBossDeath.
    [Fact]
    public void Cyan()
    {
        BossCyan cyan = null;
        StartFight("Kami - Cyan", 6, () => cyan = BuildCyan());
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft, maxHp = player.PlayerHealth.PlayerCurrentHealth;
        Assert.Equal(((int)DataSingleton.SavePointLocation.Cyan).ToString(), Current["savePointIndex"]);
        Assert.Equal(100f + 100f * 0.2f * 6, BossBarScript.BossMaxHealth, 3);

        object State() => cyan.BossCyanSM.CurrentState;
        var seen = Watch(State, s => s.Last() == "BossCyanHubState", 600);
        Assert.Equal(new[] { "BossCyanIntroState", "BossCyanHubState" }, seen);

        bool banner = false;
        seen = Watch(State, s =>
        {
            banner |= UnityEngine.Object.FindObjectOfType<CyanBannerScript>() != null;
            return banner && AttacksBackToHub(s, "BossCyanHubState") >= 3 && player.PlayerHealth.PlayerCurrentHealth < maxHp;
        }, 60 * 40);
        output.WriteLine(string.Join(" ", seen));
        Assert.True(banner);
        Assert.Contains("BossCyanAttack5", seen);
        Assert.True(AttacksBackToHub(seen, "BossCyanHubState") >= 3);
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < maxHp);

        Assert.True(PlayerHits(() => cyan, () => BossBarScript.BossCurrentHP, () => cyan.CanTakeHit));

        Assert.True(GameScene.RunUntil(() => cyan.CanTakeHit));
        cyan.TakeHit(BossBarScript.BossCurrentHP, 1, HitEffectsScript.HitEffect.Basic_Attack, PlayerHitbox());
        Assert.True(GameScene.RunUntil(() => State() == cyan.BossCyanDeathState, 5));
        AssertDeathAndHub(DataSingleton.Kami.CYAN, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Level 10: the strong winds push the player the way the boss faces until they die down; the
    // kanji attack shows its five kanji one by one, then its last stroke hits the player.
    [Fact]
    public void CyanWindsAndKanjiAtLevelTen()
    {
        BossCyan cyan = null;
        StartFight("Kami - Cyan", 10, () => cyan = BuildCyan());
        var player = GameMaster.playerStaticRef;
        object State() => cyan.BossCyanSM.CurrentState;
        Watch(State, s => s.Last() == "BossCyanHubState", 600);

        float push = 0f;
        int kanji = 0, hpBeforeStroke = 0, hpAfterStroke = 0;
        var seen = Watch(State, s =>
        {
            if (cyan.StrongWindsActive && push == 0f) push = player.CurrentGlobalPushSpeed * cyan.FacingDirection;
            var parent = UnityEngine.Object.FindObjectOfType<CyanKanjiParent>();
            if (parent != null) kanji = Math.Max(kanji, parent.GetComponentsInChildren<Animator>().Length);
            if (s.Last() == "BossCyanAttack10") hpAfterStroke = player.PlayerHealth.PlayerCurrentHealth;
            else if (!s.Contains("BossCyanAttack10")) hpBeforeStroke = player.PlayerHealth.PlayerCurrentHealth;
            return s.Contains("BossCyanAttack8") && s.Contains("BossCyanAttack10") && s.Last() == "BossCyanHubState" && !cyan.StrongWindsActive;
        }, 60 * 60);
        output.WriteLine(string.Join(" ", seen));
        Assert.Equal(cyan.bossCyanData.strongWindsSpeed, push);
        Assert.Equal(0f, player.CurrentGlobalPushSpeed);
        Assert.Equal(5, kanji);
        Assert.True(hpAfterStroke < hpBeforeStroke);
        Assert.True(AttacksBackToHub(seen, "BossCyanHubState") >= 3);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Level 10, after Red: the shield and the attacks behind it, the parry, the salt that takes the
    // player's skill (the scythe), the lick and the devour; at zero health the skill comes back.
    [Fact]
    public void Orange()
    {
        BossOrange orange = null;
        StartFight("Kami - Orange", 10, () => orange = BuildOrange(), gm =>
        {
            DataSingleton.defeatedKamiList.Add(DataSingleton.Kami.RED);
            gm.SetTargetSkillUnlockedTo(DataSingleton.Kami.RED, true);
        });
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft, maxHp = player.PlayerHealth.PlayerCurrentHealth;
        Assert.Equal(((int)DataSingleton.SavePointLocation.Orange).ToString(), Current["savePointIndex"]);
        Assert.Equal(100f + 100f * 0.2f * 10, BossBarScript.BossMaxHealth, 3);

        object State() => orange.BossOrangeSM.CurrentState;
        var seen = Watch(State, s => s.Last() == "BossOrangeHubState", 600);
        Assert.Equal(new[] { "BossOrangeIntroState", "BossOrangeHubState" }, seen);
        Assert.True(orange.ShieldIsActive);

        // With the player in the middle, far enough from the walls, the boss calls the meteor; it
        // falls, explodes on the ground and goes back to the pool.
        var kb = UnityEngine.InputSystem.Keyboard.current;
        bool meteor = false;
        GameMaster.InvencibilityMode = true;
        List<string> meteorSeen;
        try { meteorSeen = Watch(State, s =>
        {
            meteor |= UnityEngine.Object.FindObjectsOfType<BossOrangeMeteorObjScript>(true).Any(m => !m.gameObject.activeSelf);
            if (player.transform.position.x < -0.5f) kb[UnityEngine.InputSystem.Key.D].Press(); else kb[UnityEngine.InputSystem.Key.D].Release();
            return meteor && s.Last() == "BossOrangeHubState";
        }, 60 * 40); }
        finally { GameMaster.InvencibilityMode = false; }
        kb[UnityEngine.InputSystem.Key.D].Release();
        Assert.True(meteor);
        Assert.Contains("BossOrangeAttack5", meteorSeen);

        // Collapse rocks fall, explode on the ground and go back to the pool.
        bool salted = false, rock = false;
        seen = Watch(State, s =>
        {
            salted |= !DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.RED) && orange.saltHudArray[(int)DataSingleton.Kami.RED].gameObject.activeSelf;
            rock |= UnityEngine.Object.FindObjectsOfType<BossOrangeCollapseObjScript>(true).Any(r => !r.gameObject.activeSelf && r.transform.parent == null && r.GetComponent<Animator>().GetBool("explode"));
            return salted && rock && s.Contains("BossOrangeDevour") && s.Last() == "BossOrangeHubState" && player.PlayerHealth.PlayerCurrentHealth < maxHp;
        }, 60 * 60);
        output.WriteLine(string.Join(" ", seen));
        Assert.True(salted);
        Assert.True(rock);
        Assert.Equal(orange.bossOrangeData.devourStacksToReady, orange.PlayerDevourStacks);
        foreach (var state in new[] { "BossOrangeSaltThrow", "BossOrangeShieldOut", "BossOrangeShieldIn", "BossOrangeParry", "BossOrangeLickState", "BossOrangeDevour" })
            Assert.Contains(state, seen);
        Assert.True(AttacksBackToHub(seen, "BossOrangeHubState") >= 3);
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < maxHp);

        Assert.True(PlayerHits(() => orange, () => BossBarScript.BossCurrentHP, () => !orange.ShieldIsActive));

        Assert.True(GameScene.RunUntil(() => orange.CanTakeHit && !orange.ShieldIsActive));
        orange.TakeHit(BossBarScript.BossCurrentHP, 1, HitEffectsScript.HitEffect.Basic_Attack, PlayerHitbox());
        Assert.True(GameScene.RunUntil(() => State() == orange.BossOrangeDeathState, 5));
        // The skill the salt took is given back.
        Assert.Contains(DataSingleton.Kami.RED, DataSingleton.unlockedSkillList);
        Assert.Equal("1", Persistent["ACHIEVEMENT_ORANGE_10"]);
        AssertDeathAndHub(DataSingleton.Kami.ORANGE, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Level 5: the phoenix's teleports, pillars, comets, fire from above; the player's presses hit
    // it; at zero health the death state runs TriggerBossDeath.
    [Fact]
    public void Jade()
    {
        BossCrimson jade = null;
        StartFight("Kami - Jade", 5, () => jade = BuildJade());
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft, maxHp = player.PlayerHealth.PlayerCurrentHealth;
        Assert.Equal(((int)DataSingleton.SavePointLocation.Jade).ToString(), Current["savePointIndex"]);
        Assert.Equal(100f + 100f * 0.2f * 5, BossBarScript.BossMaxHealth, 3);

        object State() => jade.BossCrimsonSM.CurrentState;
        var seen = Watch(State, s => s.Last() == "BossCrimsonHubState", 600);
        Assert.Equal(new[] { "BossCrimsonIntroState", "BossCrimsonHubState" }, seen);
        Assert.Equal(new Vector3(-5f, 0f, 0f), jade.transform.position);

        bool moved = false;
        Vector3 before = default;
        seen = Watch(State, s =>
        {
            if (s.Last() == "CrimsonTeleportState" && before == default) before = jade.transform.position;
            moved |= before != default && s.Last() == "BossCrimsonHubState" && jade.transform.position != before;
            return moved && AttacksBackToHub(s, "BossCrimsonHubState") >= 4 && player.PlayerHealth.PlayerCurrentHealth < maxHp;
        }, 60 * 40);
        output.WriteLine(string.Join(" ", seen));
        Assert.True(moved);
        Assert.True(AttacksBackToHub(seen, "BossCrimsonHubState") >= 4);
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < maxHp);

        Assert.True(PlayerHits(() => jade, () => BossBarScript.BossCurrentHP, () => jade.CanTakeHit && jade.transform.position.y < 1f));

        Assert.True(GameScene.RunUntil(() => jade.CanTakeHit));
        jade.TakeHit(BossBarScript.BossCurrentHP, 1, HitEffectsScript.HitEffect.Basic_Attack, PlayerHitbox());
        Assert.True(GameScene.RunUntil(() => State() == jade.BossCrimsonDeathState, 5));
        AssertDeathAndHub(DataSingleton.Kami.JADE, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Level 10: the fight opens with the explosive wings, the phase change: the phoenix moves to
    // its next health stage, the bar's gems and the animator show it. Later a teleport explosion
    // drops its fire by the player and lands with its explosion.
    [Fact]
    public void JadePhaseChangeAndTeleportExplosionAtLevelTen()
    {
        BossCrimson jade = null;
        StartFight("Kami - Jade", 10, () => jade = BuildJade());
        GameMaster.InvencibilityMode = true;
        try { JadePhaseChange(jade); } finally { GameMaster.InvencibilityMode = false; }
    }

    void JadePhaseChange(BossCrimson jade)
    {
        object State() => jade.BossCrimsonSM.CurrentState;
        var seen = Watch(State, s => s.Contains("CrimsonAtkExplosiveWings") && s.Last() == "BossCrimsonHubState", 60 * 20);
        Assert.Equal(new[] { "BossCrimsonIntroState", "BossCrimsonHubState", "CrimsonAtkExplosiveWings", "BossCrimsonHubState" }, seen);
        Assert.Equal(1, jade.CrimsonCurrentHealthState);
        Assert.Equal(1, jade.Anim.GetInteger("healthModifier"));
        Assert.Equal(new[] { true, true, false }, jade.jadeBarGemsArray.Select(g => g.activeSelf));
        Assert.False(jade.healthPhaseTransitionHitObj.activeSelf);
        Assert.False(jade.FourthPhaseIsActive);
        Assert.True(jade.CanTakeHit);

        GameObject explosion = null;
        seen = Watch(State, s =>
        {
            explosion ??= UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name.StartsWith("teleportExplosionEffects"))?.gameObject;
            return explosion != null && s.Last() == "BossCrimsonHubState";
        }, 60 * 40);
        output.WriteLine(string.Join(" ", seen));
        Assert.Equal("CrimsonAtkTeleportExplosion", seen[seen.Count - 2]);
        Assert.NotNull(explosion);
        Assert.True(jade.transform.position.y < 1f);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Level 6: the hub's decoys, dung, bamboo strikes, barrels and jumps; the arena drops the
    // platform nearest the player and speeds its mechanisms; the player's presses hit the boss; at
    // zero health the death state runs TriggerBossDeath.
    [Fact]
    public void Purple()
    {
        BossPurple purple = null;
        StartFight("Kami - Purple", 6, () => purple = BuildPurple());
        var player = GameMaster.playerStaticRef;
        int retries = DataSingleton.NumberOfRetriesLeft, maxHp = player.PlayerHealth.PlayerCurrentHealth;
        Assert.Equal(((int)DataSingleton.SavePointLocation.Purple).ToString(), Current["savePointIndex"]);
        Assert.Equal(100f + 100f * 0.2f * 6, BossBarScript.BossMaxHealth, 3);

        // A barrel that breaks (here under the player's strike) deals no more damage: the player
        // inside it while it breaks apart is not hurt.
        var barrel = purple.ActivateObjectFromPool(purple.bossPurpleData.purpleBarrelObj, player.transform.position + new Vector3(3f, 0f), Quaternion.Euler(0f, 0f, 0f)).GetComponent<PurpleBarrelScript>();
        barrel.TakeHit(1f, 1, HitEffectsScript.HitEffect.Basic_Attack, PlayerHitbox());
        barrel.transform.position = player.transform.position;
        Engine.Run(10);
        Assert.Equal(maxHp, player.PlayerHealth.PlayerCurrentHealth);
        barrel.ReturnToPool();

        object State() => purple.BossPurpleSM.CurrentState;
        var seen = Watch(State, s => s.Last() == "BossPurpleHubState", 600);
        Assert.Equal(new[] { "BossPurpleIntroState", "BossPurpleHubState" }, seen);
        Assert.True(BossPurple.autoPlatformDropsAreActive);

        bool dropped = false, faster = false, decoy = false;
        float rate = PurpleMechanismsMovementScript.currentMovementSpeedMultiplier;
        seen = Watch(State, s =>
        {
            dropped |= purple.purpleArenaPlatformScriptArray.Any(p => !p.PlatformIsActive);
            faster |= PurpleMechanismsMovementScript.currentMovementSpeedMultiplier > rate;
            decoy |= UnityEngine.Object.FindObjectOfType<PurpleDecoyScript>() != null;
            return dropped && faster && decoy && AttacksBackToHub(s, "BossPurpleHubState") >= 2 && player.PlayerHealth.PlayerCurrentHealth < maxHp;
        }, 60 * 30);
        output.WriteLine(string.Join(" ", seen));
        Assert.True(dropped);
        Assert.True(faster);
        Assert.True(decoy);
        Assert.True(AttacksBackToHub(seen, "BossPurpleHubState") >= 2);
        Assert.True(player.PlayerHealth.PlayerCurrentHealth < maxHp);

        // The acrobatics may leave the boss on a platform: the player waits for it on the floor
        // under it (the platform nearest the player drops), healed while the decoys strike.
        Assert.True(GameScene.RunUntil(() => { player.PlayerHealth.ChangePlayerHealth(player.PlayerHealth.PlayerMaxHealth); FightsBScene.Holding(purple.transform.position.x, State)(); return purple.transform.position.y < 1f; }, 60 * 30));
        Assert.True(PlayerHits(() => purple, () => BossBarScript.BossCurrentHP, () => purple.CanTakeHit && purple.transform.position.y < 1f));

        Assert.True(GameScene.RunUntil(() => purple.CanTakeHit));
        purple.TakeHit(BossBarScript.BossCurrentHP, 1, HitEffectsScript.HitEffect.Basic_Attack, PlayerHitbox());
        Assert.True(GameScene.RunUntil(() => State() == purple.BossPurpleDeathState, 5));
        AssertDeathAndHub(DataSingleton.Kami.PURPLE, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Level 10: from the overclock level the gears run at the overclock rate; the mega crusher
    // (level 8 on) marks the player's lane, speeds the gears, falls to the floor and breaks, then
    // rises back to the pool and the gears go back to their default rate.
    [Fact]
    public void PurpleMegaCrusherAtLevelTen()
    {
        BossPurple purple = null;
        StartFight("Kami - Purple", 10, () => purple = BuildPurple());
        GameMaster.InvencibilityMode = true;
        try { PurpleMegaCrusher(purple); } finally { GameMaster.InvencibilityMode = false; }
    }

    void PurpleMegaCrusher(BossPurple purple)
    {
        var data = purple.bossPurpleData;
        object State() => purple.BossPurpleSM.CurrentState;
        Watch(State, s => s.Last() == "BossPurpleHubState", 600);
        Assert.Equal(data.overclockDefaultMechanismsMultiplier, purple.CurrentMechanismsDefaultRate);
        Assert.True(GameScene.RunUntil(() => PurpleMechanismsMovementScript.currentMovementSpeedMultiplier == purple.CurrentMechanismsDefaultRate, 120));

        BossPurpleMegaCrusher crusher = null;
        bool landed = false, faster = false;
        var seen = Watch(State, s =>
        {
            crusher ??= UnityEngine.Object.FindObjectOfType<BossPurpleMegaCrusher>();
            faster |= PurpleMechanismsMovementScript.currentMovementSpeedMultiplier > purple.CurrentMechanismsDefaultRate;
            landed |= crusher != null && crusher.gameObject.activeSelf && crusher.transform.position.y <= data.megaCrusherFloorHeight
                && crusher.GetComponent<Animator>().GetBool("broken");
            return landed && !crusher.gameObject.activeSelf && s.Last() == "BossPurpleHubState";
        }, 60 * 60);
        output.WriteLine(string.Join(" ", seen));
        Assert.Contains("BossPurpleAttack9", seen);
        Assert.True(faster);
        Assert.True(landed);
        Assert.False(crusher.gameObject.activeSelf);
        Assert.True(BossPurple.autoPlatformDropsAreActive);
        // A platform drops as the crusher leaves: the gears keep the drop rate, not the default
        // that the crusher asked for a frame before, and take the default once it rises again.
        Assert.True(GameScene.RunUntil(() => PurpleMechanismsMovementScript.currentMovementSpeedMultiplier == data.arenaPlatformDropMechanismsMultiplier, 60));
        Engine.Run(30);
        Assert.Equal(data.arenaPlatformDropMechanismsMultiplier, PurpleMechanismsMovementScript.currentMovementSpeedMultiplier);
        Assert.True(GameScene.RunUntil(() => Mathf.Abs(PurpleMechanismsMovementScript.currentMovementSpeedMultiplier - purple.CurrentMechanismsDefaultRate) < 0.01f, 5 * 60));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }
}
