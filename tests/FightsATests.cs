// J7 boss fights: Red, Cyan, Orange, Jade and Purple. Each test builds the fight's scene
// (tests/FightsAScene.cs), lets the intro, hub and attacks run through the game's own code, and
// takes the boss down to its death, the energy ball and the way back to the hub.
using System;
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

        bool salted = false;
        seen = Watch(State, s =>
        {
            salted |= !DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.RED) && orange.saltHudArray[(int)DataSingleton.Kami.RED].gameObject.activeSelf;
            return salted && s.Contains("BossOrangeDevour") && s.Last() == "BossOrangeHubState" && player.PlayerHealth.PlayerCurrentHealth < maxHp;
        }, 60 * 60);
        output.WriteLine(string.Join(" ", seen));
        Assert.True(salted);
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

        Assert.True(PlayerHits(() => purple, () => BossBarScript.BossCurrentHP, () => purple.CanTakeHit && purple.transform.position.y < 1f));

        Assert.True(GameScene.RunUntil(() => purple.CanTakeHit));
        purple.TakeHit(BossBarScript.BossCurrentHP, 1, HitEffectsScript.HitEffect.Basic_Attack, PlayerHitbox());
        Assert.True(GameScene.RunUntil(() => State() == purple.BossPurpleDeathState, 5));
        AssertDeathAndHub(DataSingleton.Kami.PURPLE, retries);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }
}
