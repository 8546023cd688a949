// The player's movement, combat and skills, in the hub as "Hub" holds the player, its
// ground, walls and ledges, and the training dummy.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class PlayerTests
{
    // The hub: a tall wall whose face is at x = 6, a 4 high ledge from x = 18 to 21, and the
    // training dummy; the player starts at a save point (Red: x = 12, Cyan: x = 24).
    static Player Hub(out DummyScript dummy, int savePoint, float dummyX, Action<PlayerData> prefabs = null, params DataSingleton.Kami[] skills)
    {
        GameScene.Reset();
        string kami = string.Join("@", Array.ConvertAll(skills, k => ((int)k).ToString()));
        var slot = new Dictionary<string, string> { ["savePointIndex"] = savePoint.ToString(), ["defeatedKamiList"] = kami, ["unlockedSkillList"] = kami };
        var menu = GameScene.StartRun(0, DataSingleton.GameMode.Default, slot);
        menu.GameData.persistentGameDataDictionary["npcDummyState"] = "1";
        Player player = null;
        DummyScript d = null;
        GameScene.Load("Hub", () =>
        {
            player = GameScene.BuildGameplay(Vector3.zero);
            GameScene.BuildHub(player);
            GameScene.BuildGround(new Vector2(5.5f, 5f), new Vector2(1f, 10f), "Wall");
            GameScene.BuildGround(new Vector2(19.5f, 2f), new Vector2(3f, 4f), "Ledge");
            d = BuildDummy(new Vector2(dummyX, 0f));
            prefabs?.Invoke(player.playerData);
        });
        dummy = d;
        Engine.Run(3);
        // Seated at the save point; any button stands the player up.
        GameScene.Press(Key.E, 2);
        GameScene.Release(Key.E);
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 120));
        return player;
    }

    // The training dummy as the hub holds it (its saved state: head on): hurtbox, animator with
    // Data/Animators/Dummy.json and the hitbox its attack animation turns on.
    static DummyScript BuildDummy(Vector2 position)
    {
        var go = new GameObject("Dummy");
        go.transform.position = position;
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.8f, 1.6f);
        box.offset = new Vector2(0f, 0.8f);
        var anim = go.AddComponent<Animator>();
        anim.runtimeAnimatorController = GameScene.Controller("Dummy");
        var dummy = go.AddComponent<DummyScript>();
        Scenes.Set(dummy, "anim", anim);
        Scenes.Set(dummy, "thisCollider", box);
        Scenes.Set(dummy, "hitEffectsScript", go.GetComponent<HitEffectsScript>());
        var foreshadow = Scenes.Make<Transform>("Foreshadow", go.transform);
        Scenes.Set(dummy, "foreshadowingParticles", new[] { Scenes.Make<ParticleSystem>("Particles", foreshadow) });
        var idle = Scenes.Make<Transform>("IdleParticles", go.transform);
        Scenes.Set(dummy, "realDummyIdleParticles", new[] { Scenes.Make<ParticleSystem>("Particles", idle) });
        GameScene.Blank(dummy);
        var hitbox = Scenes.Make<BoxCollider2D>("Hitbox", go.transform);
        hitbox.isTrigger = true;
        hitbox.size = new Vector2(4f, 2f);
        hitbox.offset = new Vector2(0f, 1f);
        hitbox.gameObject.AddComponent<DummyHitboxScript>();
        hitbox.gameObject.SetActive(false);
        return dummy;
    }

    // Runs frames, noting every state the player passes through.
    static HashSet<PlayerState> Watch(Player player, int frames, Func<bool> until = null)
    {
        var seen = new HashSet<PlayerState>();
        for (int i = 0; i < frames && (until == null || !until()); i++)
        {
            Engine.Step();
            seen.Add(player.StateMachine.CurrentState);
        }
        return seen;
    }

    [Fact]
    public void MovesFightsIsHurtAndDies()
    {
        var player = Hub(out var dummy, 1, 9f);
        Assert.Equal(new Vector3(12f, 0f, 0f), player.transform.position);
        Assert.True(player.IsGrounded);

        // Runs right, then stops.
        Keyboard.current[Key.D].Press();
        var seen = Watch(player, 30);
        Assert.Contains(player.RunState, seen);
        Assert.True(player.transform.position.x > 13f);
        GameScene.Release(Key.D, 30);
        Assert.Equal(player.IdleState, player.StateMachine.CurrentState);

        // Jumps, rises, falls and lands softly.
        float x = player.transform.position.x, top = 0f;
        GameScene.Press(Key.Space);
        Keyboard.current[Key.Space].Release();
        Assert.Equal(player.JumpState, player.StateMachine.CurrentState);
        seen = new HashSet<PlayerState>();
        for (int i = 0; i < 120; i++) { Engine.Step(); seen.Add(player.StateMachine.CurrentState); top = Math.Max(top, player.transform.position.y); }
        Assert.Subset(new HashSet<PlayerState> { player.InAirState, player.SoftLandState, player.IdleState }, seen);
        Assert.True(top > 2.5f, "peak " + top);
        Assert.Equal(0f, player.transform.position.y, 3);

        // Dodge-rolls forward.
        GameScene.Press(Key.K);
        Keyboard.current[Key.K].Release();
        x = player.transform.position.x;
        seen = Watch(player, 40);
        Assert.Contains(player.DodgeRollState, seen);
        Assert.True(player.transform.position.x > x + 1f, "dodge from " + x + " to " + player.transform.position.x);

        // Runs to the ledge, jumps and grabs it; dropping down (S and jump) once the climb has
        // started lets go of the ledge instead of putting the player on top.
        Keyboard.current[Key.D].Press();
        Engine.Run(60);
        Assert.Equal(17.7f, player.transform.position.x, 2);
        GameScene.Press(Key.Space);
        Keyboard.current[Key.Space].Release();
        Keyboard.current[Key.D].Release();
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.LedgeGrabState, 60));
        Engine.Run(22);
        Keyboard.current[Key.S].Press();
        GameScene.Press(Key.Space);
        Keyboard.current[Key.Space].Release();
        Keyboard.current[Key.S].Release();
        Assert.Equal(player.InAirState, player.StateMachine.CurrentState);
        Assert.True(player.transform.position.y < 3f, "at " + player.transform.position);
        Assert.True(GameScene.RunUntil(() => player.IsGrounded, 120));

        // Grabs it again and climbs on top.
        Keyboard.current[Key.D].Press();
        Engine.Run(10);
        GameScene.Press(Key.Space);
        Keyboard.current[Key.Space].Release();
        Keyboard.current[Key.D].Release();
        seen = Watch(player, 120, () => player.StateMachine.CurrentState == player.IdleState && player.transform.position.y > 3f);
        Assert.Contains(player.LedgeGrabState, seen);
        Assert.Equal(4f, player.transform.position.y, 1);
        Assert.True(player.transform.position.x > 18f);

        // Off the ledge to the left.
        Keyboard.current[Key.A].Press();
        Assert.True(GameScene.RunUntil(() => player.transform.position.x < 12f && player.IsGrounded, 240));

        // Attacks the dummy: five quick hits make it strike back, and the player is hurt.
        Assert.True(GameScene.RunUntil(() => player.transform.position.x < 11f, 120));
        GameScene.Release(Key.A, 20);
        int health = player.PlayerHealth.PlayerCurrentHealth;
        seen = new HashSet<PlayerState>();
        for (int i = 0; i < 8 && !seen.Contains(player.HurtState); i++)
        {
            GameScene.Press(Key.J, 2);
            GameScene.Release(Key.J);
            seen.UnionWith(Watch(player, 17));
        }
        Assert.Contains(player.BasicAttackState, seen);
        Assert.True(dummy.HasTakenHit);
        Assert.Contains(player.HurtState, seen);
        Assert.Equal(health - 1, player.PlayerHealth.PlayerCurrentHealth);

        // Wall-slides down the tall wall and wall-jumps off it.
        Engine.Run(60);
        Keyboard.current[Key.A].Press();
        Assert.True(GameScene.RunUntil(() => player.transform.position.x < 6.31f, 240));
        GameScene.Press(Key.Space);
        Keyboard.current[Key.Space].Release();
        seen = Watch(player, 90, () => player.StateMachine.CurrentState == player.WallSlideState);
        Assert.Equal(player.WallSlideState, player.StateMachine.CurrentState);
        GameScene.Press(Key.Space);
        Keyboard.current[Key.Space].Release();
        Keyboard.current[Key.A].Release();
        seen = Watch(player, 30);
        Assert.Contains(player.WallJumpState, seen);
        Assert.Equal(1, player.FacingDirection);
        Assert.True(player.transform.position.x > 7f);

        // A killing blow: the player dies and the death screen comes.
        Engine.Run(120);
        player.TakeHit(player.PlayerHealth.PlayerCurrentHealth, -1, HitEffectsScript.HitEffect.None);
        seen = Watch(player, 30);
        Assert.Contains(player.DeathState, seen);
        Assert.True(player.gameMaster.playerDeathBlackPanel.activeSelf);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // A prefab's script (blank fields filled) and the engine parts it needs.
    static T On<T>(GameObject prefab, params Type[] parts) where T : Component
    {
        foreach (var t in parts) if (prefab.GetComponent(t) == null) prefab.AddComponent(t);
        var script = GameScene.Blank(prefab.AddComponent<T>());
        foreach (var t in prefab.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = GameScene.PlayerAttackLayer;
        return script;
    }

    // The skills' prefabs as the player's data holds them.
    static void SkillPrefabs(PlayerData data)
    {
        On<PlayerScytheVfxScript>(data.vFXplayerScytheSkillObj);
        On<PlayerSpearVfxScript>(data.vFXplayerSpearSkillObj);
        On<PlayerBowProjectileScript>(data.playerBowData.bowProjectile, typeof(Rigidbody2D), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().isTrigger = true;
        var jade = On<PlayerJadeProjectileScript>(data.playerRetaliationData.retaliateProjectileObj, typeof(Rigidbody2D));
        Scenes.Set(jade, "rb", jade.GetComponent<Rigidbody2D>());
        ((Collider2D)typeof(PlayerJadeProjectileScript).GetField("hitbox", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(jade)).isTrigger = true;
        On<PlayerYellowOrbScript>(data.playerFlashData.blinkOrbObj);
        On<PlayerImpactObjScript>(data.playerSlamData.slamDamageObj);
        var decoy = On<PlayerPurpleDecoyScript>(data.playerDecoyData.decoyObj, typeof(BoxCollider2D), typeof(Animator), typeof(Rigidbody2D), typeof(SpriteRenderer));
        Scenes.Make<TrailRenderer>("Trail", decoy.transform);
        decoy.groundCollider = Scenes.Make<BoxCollider2D>("Ground", decoy.transform);
        data.playerDecoyData.purpleDecoyVfxObj.AddComponent<Animator>();
        Scenes.Make<SpriteRenderer>("Sprite", data.playerDecoyData.purpleDecoyVfxObj.transform);
    }

    static void Tap(Key key, int frames = 1)
    {
        GameScene.Press(key, frames);
        GameScene.Release(key);
    }

    [Fact]
    public void SkillsOfDefeatedKamiWorkOnceUnlocked()
    {
        var all = (DataSingleton.Kami[])Enum.GetValues(typeof(DataSingleton.Kami));
        var player = Hub(out var dummy, 2, 28f, SkillPrefabs, Array.FindAll(all, k => (int)k < 10));
        var data = player.playerData;
        Assert.Equal(10, DataSingleton.unlockedSkillList.Count);

        // BROWN hyper armor: a one-damage hit hurts but does not stagger.
        player.TakeHit(1, 1, HitEffectsScript.HitEffect.None);
        var seen = Watch(player, 10);
        Assert.DoesNotContain(player.HurtState, seen);
        Assert.Equal(6, player.PlayerHealth.PlayerCurrentHealth);
        Engine.Run(60);

        // JADE: hurt, the basic attack throws a jade projectile.
        Tap(Key.J);
        Assert.True(player.anim.GetBool("jadeBasicAttack"));
        Engine.Run(10);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PlayerJadeProjectileScript>());
        Engine.Run(30);

        // GREEN regeneration: crouching heals.
        Keyboard.current[Key.S].Press();
        seen = Watch(player, 60 * 5, () => player.PlayerHealth.PlayerCurrentHealth == 7);
        Keyboard.current[Key.S].Release();
        Assert.Contains(player.CrouchState, seen);
        Assert.Equal(7, player.PlayerHealth.PlayerCurrentHealth);
        // The frog comes back after its cooldown, and its animation readies the next heal.
        player.TakeHit(1, 1, HitEffectsScript.HitEffect.None);
        Assert.True(GameScene.RunUntil(() => player.greenSkillScript.HealIsReady, 60 * 20));
        Keyboard.current[Key.S].Press();
        Assert.True(GameScene.RunUntil(() => player.PlayerHealth.PlayerCurrentHealth == 7, 60 * 5));
        Keyboard.current[Key.S].Release();
        Engine.Run(10);

        // RED scythe: a hit dodged in the roll readies the scythe; the next attack swings it.
        Tap(Key.K);
        Assert.True(GameScene.RunUntil(() => PlayerDodgeRollState.canReadyScythe, 30));
        player.TakeHit(1, -1, HitEffectsScript.HitEffect.None);
        Assert.True(player.PlayerHasScytheReady);
        Assert.Equal(7, player.PlayerHealth.PlayerCurrentHealth);
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 60));
        dummy.HasTakenHit = false;
        Tap(Key.J);
        Assert.Equal(player.ScytheState, player.StateMachine.CurrentState);
        Engine.Run(30);
        Assert.True(dummy.HasTakenHit);
        Assert.False(player.PlayerHasScytheReady);
        Engine.Run(30);

        // ORANGE shield: a hit from the front in the parry window is parried.
        GameScene.Press(Key.L, 2);
        Assert.Equal(player.ShieldState, player.StateMachine.CurrentState);
        player.TakeHit(1, -player.FacingDirection, HitEffectsScript.HitEffect.None);
        Keyboard.current[Key.L].Release();
        Assert.Equal(PlayerShieldState.ShieldModifier.parry, player.ShieldState.currentShieldModifier);
        Assert.Equal(7, player.PlayerHealth.PlayerCurrentHealth);
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 120));
        Engine.Run(60);

        // BLUE spear: down and attack, with full charges, thrusts the spear.
        Keyboard.current[Key.S].Press();
        Engine.Run(5);
        Tap(Key.J);
        Keyboard.current[Key.S].Release();
        seen = Watch(player, 60);
        Assert.Contains(player.SpearState, seen);
        Assert.Equal(0, player.SpearCurrentCharges);
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 120));

        // CYAN bow: a held attack charged past the bow's time shoots an arrow on release.
        Keyboard.current[Key.J].Press();
        Engine.Run(60);
        Assert.Equal(Player.PlayerChargedSkills.cyan, player.PlayerCurrentChargedSkill);
        GameScene.Release(Key.J, 2);
        Assert.Equal(player.BowState, player.StateMachine.CurrentState);
        Engine.Run(15);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PlayerBowProjectileScript>());
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 120));

        // PURPLE decoy: charged longer, the release casts the decoy.
        Keyboard.current[Key.J].Press();
        Engine.Run(75);
        Assert.Equal(Player.PlayerChargedSkills.purple, player.PlayerCurrentChargedSkill);
        GameScene.Release(Key.J, 2);
        Assert.Equal(player.DecoyState, player.StateMachine.CurrentState);
        Engine.Run(40);
        Assert.NotNull(PlayerPurpleDecoyScript.instance);
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 120));

        // YELLOW: the dodge in the air is the dash, leaving its orb.
        Tap(Key.Space);
        Engine.Run(10);
        Tap(Key.K);
        Assert.Equal(player.DashState, player.StateMachine.CurrentState);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PlayerYellowOrbScript>());
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 240));

        // BROWN slam: down and jump in the air slams to the ground.
        Tap(Key.Space);
        Engine.Run(20);
        Keyboard.current[Key.S].Press();
        Tap(Key.Space);
        Keyboard.current[Key.S].Release();
        seen = Watch(player, 120, () => player.StateMachine.CurrentState == player.IdleState);
        Assert.Contains(player.ImpactState, seen);
        Assert.Equal(0f, player.transform.position.y, 2);

        // PINK petals: a killing blow gives borrowed time instead of death.
        player.TakeHit(7, -1, HitEffectsScript.HitEffect.None);
        seen = Watch(player, 30);
        Assert.Contains(player.PetalsState, seen);
        Assert.DoesNotContain(player.DeathState, seen);
        Assert.True(player.PetalsBorrowedTimeIsActive);
        Assert.Equal(1, player.PlayerHealth.PlayerCurrentHealth);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }
}
