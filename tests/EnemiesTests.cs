// Enemies and bosses and the damage between them and the player. Enemy, effect and
// room prefabs are level content and not written: each test builds the prefab it needs (the
// components and child points its scripts look up) and hands it to the game's pool under the
// prefab's path, where the game then takes it as it would a loaded prefab. Collisions and
// animation events are sent as the engine would send them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a new game, builds the enemy or effect object the game would load, and pushes
/// it into PoolManage under its prefab path so the game takes it from there. Hits are driven by
/// calling OnTriggerEnter on the effect with the target's collider and then running frames. The
/// asserts follow the results through HP, shield, toughness, death, trophies and the boss fight's
/// start. Shared game state is reset by each NewGame, so the tests do not depend on each other's
/// order.
/// </summary>
public class EnemiesTests
{
    /// <summary>
    /// The pushed boar and the save entry's ResourcePrefabPath both use this path; if they
    /// differed, EnemyManage would not take the built object.
    /// </summary>
    private const string BoarPath = "Prefabs/RandomMap/Forest/EnemyPrefabs/Forest_NormalWildBoar";

    /// <summary>A wild boar loaded from save data by EnemyManage, as a continued game loads its enemies.</summary>
    private static Enemy_ForestNormalWildBoarController LoadBoar(PlayerController player, CharacterDataClass data, int money = 0, int crystals = 0)
    {
        // BuildEnemy returns an inactive object with rigidbody, collider, animator and the child
        // points, like a prefab that has not been spawned yet.
        Enemy_ForestNormalWildBoarController boar = Harness.BuildEnemy<Enemy_ForestNormalWildBoarController>("Forest_NormalWildBoar");
        // The push has to come before LoadEnemyListData, which resolves the enemy by this path.
        BaseSingleManage<PoolManage>.Instance.Push(BoarPath, boar.gameObject);
        BaseSingleManage<EnemyManage>.Instance.LoadEnemyListData(new List<EnemySaveFileDataClass>
        {
            new EnemySaveFileDataClass
            {
                // The entry places the boar 5 units to the player's right, with the given stats
                // and trophy counts.
                ResourcePrefabPath = BoarPath,
                CharacterTransformPosition = player.transform.position + Vector3.right * 5,
                BodyQuaternion = Quaternion.identity,
                CharacterData = data,
                TrophyMoneyCount = money,
                TrophyCrystalCount = crystals,
            },
        });
        // Runs 10 frames so the load has gone through before the boar is returned.
        Engine.Run(10);
        return boar;
    }

    /// <summary>An effect prefab with a collider, handed to the pool under its path, then created by the game.</summary>
    private static T CreateEffect<T>(string path, CharacterController owner, Vector3 position, Action<T> setUp) where T : EffectController
    {
        // The object is named after the last path segment, e.g. "Effect_Slash" for
        // "Prefabs/Player/Effect_Slash".
        GameObject go = new GameObject(path.Split('/').Last());
        // It stays inactive, as a pooled prefab would be.
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        go.AddComponent<T>();
        BaseSingleManage<PoolManage>.Instance.Push(path, go);
        // created is set only inside the callback, so it stays null unless ToolExpand.CreateEffect
        // has run the callback by the time it returns.
        T created = null;
        ToolExpand.CreateEffect(path, owner, position, Quaternion.identity, effect =>
        {
            created = (T)effect;
            setUp(created);
        });
        return created;
    }

    /// <summary>The player's attack effect, open, with the given damage.</summary>
    private static PlayerEffectController Slash(PlayerController player, float hurtValue) =>
        CreateEffect<PlayerEffectController>("Prefabs/Player/Effect_Slash", player, player.transform.position, e =>
        {
            // With its damage set and its collider opened, the slash can hurt on its first
            // trigger.
            e.SetHurtValue(hurtValue);
            e.OpenClosedCollider(true);
        });

    private static void Hit(EffectController effect, Component target)
    {
        // Sends the trigger the engine would send, then runs 5 frames for the damage to apply; the
        // target must carry a Collider.
        Engine.Invoke(effect, "OnTriggerEnter", target.GetComponent<Collider>());
        Engine.Run(5);
    }

    /// <summary>
    /// Inactive objects are searched too, so pooled objects and hidden UI count.
    /// </summary>
    private static IEnumerable<T> All<T>() where T : Component => Engine.Roots().SelectMany(g => g.GetComponentsInChildren<T>(true));

    /// <summary>
    /// Counts objects whose name starts with the given name and whose parent is named "Pool", i.e.
    /// objects back in the pool.
    /// </summary>
    private static int Pooled(string name) =>
        All<Transform>().Count(t => t.name.StartsWith(name) && t.parent != null && t.parent.name == "Pool");

    /// <summary>
    /// Three 40-damage slashes on 100 HP leave 60, then 20, then death on the third.
    /// </summary>
    [Fact]
    public void EnemyLoadedByEnemyManageDiesUnderPlayerAttacksAndDropsItsTrophy()
    {
        PlayerController player = Harness.NewGame();
        Enemy_ForestNormalWildBoarController boar = LoadBoar(player, new CharacterDataClass { MaxHP = 100, HP = 100, MaxToughness = 60, Toughness = 60, BeHurtLevel = 2 }, 3, 2);
        Assert.True(boar.gameObject.activeSelf);
        Assert.Single(BaseSingleManage<EnemyManage>.Instance.EnemySaveFileDataList);
        CharacterController dead = null;
        // The death event listener records which controller died, so the test can check that it
        // was this boar.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色死亡, c => dead = c);

        PlayerEffectController slash = Slash(player, 40);
        Hit(slash, boar);
        Hit(slash, boar);
        Assert.Equal(20, boar.CharacterData.HP);
        Assert.False(boar.IsDeath);
        Hit(slash, boar);
        Assert.True(boar.IsDeath);
        Assert.Same(boar, dead);
        // Once the boar is dead, its save entry is removed.
        Assert.Empty(BaseSingleManage<EnemyManage>.Instance.EnemySaveFileDataList);

        // The death clip reaches its end (the engine would play it); 3.5 s later the death ends.
        boar.CharacterAnimator.Play("Base Layer.Death", 0, 1f);
        // In these tests 150 frames are 3 s, so 200 frames (4 s) covers the 3.5 s the death takes.
        Engine.Run(200);
        Assert.False(boar.gameObject.activeSelf);
        // The coin and crystal counts match the 3 money and 2 crystals given to LoadBoar.
        Assert.Equal(3, Pooled("Effect_Coin"));
        Assert.Equal(2, Pooled("Effect_Crystal"));
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void BossFightStartedAtItsEntryShowsThePortraitThenTheBossHPBar()
    {
        // The boss is set up by hand as its room would set it up, with an interactive entry object
        // as its child.
        PlayerController player = Harness.NewGame();
        Enemy_CyberBoss_GunmanController boss = Harness.BuildEnemy<Enemy_CyberBoss_GunmanController>("Cyber_Boss_Gunman");
        GameObject entry = new GameObject("BossFightInteractive") { tag = "InteractiveItem" };
        entry.transform.SetParent(boss.transform, false);
        BoxCollider entryCollider = entry.AddComponent<BoxCollider>();
        entry.AddComponent<BossFightInteractiveController>().BossController = boss;
        // The boss's room sets it up as RandomMapRoomController does.
        boss.gameObject.SetActive(true);
        boss.InitCharacterController();
        BaseSingleManage<EnemyManage>.Instance.AddEnemySaveFileDataDictionaryItem(boss);
        Engine.Run(10);
        // The boss HP bar is found by its name prefix and stays hidden until the fight starts.
        UI_HPController hpBar = All<UI_HPController>().Single(c => c.name.StartsWith("UI_BossHP"));
        Assert.False(hpBar.gameObject.activeSelf);

        // Touching the entry and pressing R opens the portrait panel and takes input from the
        // player.
        Engine.Invoke(player, "OnCollisionEnter", new Collision(entryCollider));
        Harness.Keys(KeyCode.R);
        UI_BossFightPortraitPanelController portrait = Harness.Find<UI_BossFightPortraitPanelController>();
        Assert.True(portrait.gameObject.activeSelf);
        Assert.Equal("感染体圣枪射手", portrait.GetComponentsInChildren<Text>().Single(t => t.name == "Text_BossName").text);
        Assert.False(player.AllowInputEvent);
        // RunUntil gives the portrait up to 500 frames to hand over to the boss's Debut state.
        Assert.True(Engine.RunUntil(() => boss.CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Debut"), 500));
        Assert.False(portrait.gameObject.activeSelf);

        // The debut clip ends with the boss's StartBossFight animation event.
        Engine.Send(boss, "StartBossFight");
        Assert.True(Engine.RunUntil(() => hpBar.gameObject.activeSelf, 500));
        Assert.True(boss.AllowAction);
        Assert.True(player.AllowInputEvent);
        Assert.False(entry.activeSelf);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void EnemyDamageIsReducedByItsPercentageThenTakenByTheShieldBeforeHP()
    {
        // Worked numbers: 100 damage less 20% is 80; the shield of 30 takes 30, and the remaining
        // 50 leave HP at 100 - 50 = 50.
        PlayerController player = Harness.NewGame();
        Enemy_ForestNormalWildBoarController boar = LoadBoar(player, new CharacterDataClass { MaxHP = 100, HP = 100, DamageReductionPercentage = 20, ShieldValue = 30, MaxToughness = 60, Toughness = 60, BeHurtLevel = 2 });
        Hit(Slash(player, 100), boar);
        Assert.Equal(0, boar.CharacterData.ShieldValue);
        Assert.Equal(50, boar.CharacterData.HP);
        // The hurt number shows 80, the damage after the reduction but before the shield takes its
        // part.
        Assert.Contains(All<Text>(), t => t.name.StartsWith("UI_HurtNumberText") && t.text == "80");

        // a shield larger than the hit takes all of it, and HP does not rise, the enemy's nor the player's
        boar.CharacterData.ShieldValue = 30;
        // 10 damage less 20% is 8, which the shield of 30 absorbs, leaving 22 and HP unchanged.
        Hit(Slash(player, 10), boar);
        Assert.Equal(22, boar.CharacterData.ShieldValue);
        Assert.Equal(50, boar.CharacterData.HP);
        player.CharacterData.HP = 50;
        player.CharacterData.ShieldValue = 30;
        // The enemy's 10 damage all goes to the player's shield (30 to 20), and the player's HP
        // stays at 50.
        Hit(CreateEffect<EnemyEffectController>("Prefabs/Enemy/Effect_Hit", boar, player.transform.position, e => e.SetHurtValue(10)), player);
        Assert.Equal(20, player.CharacterData.ShieldValue);
        Assert.Equal(50, player.CharacterData.HP);
    }

    [Fact]
    public void BrokenToughnessStunsTheEnemy()
    {
        PlayerController player = Harness.NewGame();
        // MaxToughness 10 is broken by one hit that takes 10 toughness, and a dizzy time of 2 is
        // set for the stun.
        Enemy_ForestNormalWildBoarController boar = LoadBoar(player, new CharacterDataClass { MaxHP = 100, HP = 100, MaxToughness = 10, Toughness = 10, BeHurtLevel = 2 });
        PlayerEffectController slash = CreateEffect<PlayerEffectController>("Prefabs/Player/Effect_Heavy", player, player.transform.position, e =>
        {
            e.SetHurtValue(5);
            e.SetHurtToughnessValue(10);
            e.SetHitDizzyTime(2);
            e.OpenClosedCollider(true);
        });
        Hit(slash, boar);
        Assert.True(boar.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩));
    }

    [Fact]
    public void BossIgnoresHitsUntilItsFightStarts()
    {
        PlayerController player = Harness.NewGame();
        Enemy_CyberBoss_GunmanController boss = Harness.BuildEnemy<Enemy_CyberBoss_GunmanController>("Cyber_Boss_Gunman");
        boss.gameObject.SetActive(true);
        boss.InitCharacterController();
        PlayerEffectController slash = Slash(player, 100);
        float maxHP = boss.CharacterData.MaxHP;
        // Before StartBossFight, a 100-damage slash leaves the boss at full HP.
        Hit(slash, boss);
        Assert.Equal(maxHP, boss.CharacterData.HP);
        boss.StartBossFight();
        Hit(slash, boss);
        Assert.Equal(maxHP - 100, boss.CharacterData.HP);
    }

    [Fact]
    public void FireTrapHurtsThePlayerOnlyWhileItsCollidersAreOpen()
    {
        PlayerController player = Harness.NewGame();
        float hp = player.CharacterData.HP;
        // As AutoCreateTrapController creates its trap: no owner, the trap's damage set.
        Effect_SceneTrap_VolcanicFireController fire = CreateEffect<Effect_SceneTrap_VolcanicFireController>("Prefabs/SceneTrap/Effect_SceneTrap_VolcanicFire", null, player.transform.position, e => e.SetHurtValue(20));
        Collider fireCollider = fire.Colliders[0];
        // In these frames the collider is closed at frame 30 and open at frame 65; with Hit's 5
        // frames added, it is closed again at frame 125.
        Engine.Run(30);
        Assert.False(fireCollider.enabled);
        Engine.Run(35);
        Assert.True(fireCollider.enabled);
        Hit(fire, player);
        Assert.True(player.CharacterData.HP < hp);
        Engine.Run(55);
        Assert.False(fireCollider.enabled);
    }
}
