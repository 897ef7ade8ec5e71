// The player's effect statuses, set as enemies' effects and traps set them: an enemy's blow with
// its stun time, the rotating plank, the cyber sickle's swing, the ice fog. The ice knight's strike
// and the player's own items give theirs by the call those make, AddCharacterEffectStatus, and the
// test makes it as they do; no enemy or trap burns or imprisons the player, so burn and imprisonment
// are given by that call too. Effects are level content and not written: each is built and handed
// to the game's pool under its path, then the engine's trigger message is sent as the engine would
// send it. Time runs in frames of 0.02 s.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PlayerStatusTests
{
    private const string SicklePath = "Prefabs/Enemy/Cyber/SickleSoldier/Effect_AttackA_";
    private const string GunPath = "Prefabs/Item/WeaponItem/DoubleGun/Item_SceneIcon_DoubleGun";
    private const string FogPath = "Prefabs/SceneTrapObject/IceField/Effect_IceFog";

    /// <summary>An effect built as its prefab, handed to the pool under its path, then created by the game at the player.</summary>
    private static T Effect<T>(string path, PlayerController player, Action<T> setUp = null) where T : EffectController
    {
        Harness.PoolEffect<T>(path);
        T created = null;
        ToolExpand.CreateEffect(path, null, player.transform.position, Quaternion.identity, e =>
        {
            created = (T)e;
            setUp?.Invoke(created);
        });
        return created;
    }

    private static void Touch(Component effect, PlayerController player) => Engine.Invoke(effect, "OnTriggerEnter", player.GetComponent<Collider>());

    /// <summary>Frames until the player, holding left, walks left again.</summary>
    private static int FramesUntilWalkingLeft(PlayerController player)
    {
        int frames = 0;
        for (; player.rb.velocity.x >= 0 && frames < 1000; frames++)
        {
            Engine.Frame();
        }
        return frames;
    }

    /// <summary>The ice fog trap (its collider opens at frame 15) touching the player.</summary>
    private static void IceFog(PlayerController player)
    {
        Effect_SceneTrap_IceFieldIceFogController fog = Effect<Effect_SceneTrap_IceFieldIceFogController>(FogPath, player, e => e.SetHurtValue(10));
        Engine.Run(16);
        Assert.True(Engine.RunUntil(() => !player.IsAfterHurtAvoidBeHurt, 20));
        Touch(fog, player);
    }

    /// <summary>The attack key, then the shot's animation event.</summary>
    private static void Shoot(PlayerController player)
    {
        Devices.Press(KeyCode.Z);
        Engine.Run(2);
        Devices.Release(KeyCode.Z);
        Engine.Invoke(player, "CreatePlayerWearItemEffect", 1);
    }

    private static bool Frost() => ToolExpand.FindTransformByName(BaseSingleManage<CameraManage>.Instance.CameraTransform, "Effect_ScreenFrost");

    [Fact]
    public void StunImprisonmentAndThePlankStopThePlayerUntilTheirTimeEnds()
    {
        PlayerController player = Harness.NewGame();
        Devices.Press(KeyCode.LeftArrow);
        Engine.Run(5);
        // an enemy's blow that stuns for 1 s
        Touch(Effect<EnemyEffectController>("Prefabs/Enemy/Effect_Hit", player, e => { e.SetHurtValue(10); e.SetHitDizzyTime(1); }), player);
        Assert.Equal(90, player.CharacterData.HP);
        Assert.False(player.AllowInputEvent);
        Assert.InRange(FramesUntilWalkingLeft(player), 48, 52);

        player.AddCharacterEffectStatus(CharacterEffectStatusEnum.禁锢, 2);
        Assert.InRange(FramesUntilWalkingLeft(player), 98, 102);

        // the rotating plank throws the player up and takes control for 0.5 s
        GameObject plank = new GameObject("RotatingPlank");
        plank.AddComponent<Rigidbody>();
        TrapTriggerObject_RotatingPlankController trap = plank.AddComponent<TrapTriggerObject_RotatingPlankController>();
        trap.AttackForce = new Vector3(0, 30);
        Engine.Run(1);
        Touch(trap, player);
        Assert.True(player.rb.velocity.y > 0);
        Assert.InRange(FramesUntilWalkingLeft(player), 24, 27);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void SickleSwingSwapsLeftAndRightUntilTheLongerOfTwoSwingsEnds()
    {
        PlayerController player = Harness.NewGame();
        Enemy_CyberSickleSoldierController soldier = Harness.BuildEnemy<Enemy_CyberSickleSoldierController>("Cyber_SickleSoldier");
        soldier.gameObject.SetActive(true);
        soldier.InitCharacterController();
        soldier.CharacterData.AttackPower = 5;
        void Swing()
        {
            Harness.PoolEffect<EnemyEffectController>(SicklePath + "Left");
            Harness.PoolEffect<EnemyEffectController>(SicklePath + "Right");
            Engine.Invoke(soldier, "CreateAttackEffect", 1);   // the attack clip's animation event
            Engine.Run(2);
            Touch(soldier.GetComponentInChildren<EnemyEffectController>(), player);
        }

        Swing();
        Devices.Press(KeyCode.RightArrow);
        Engine.Run(300);
        Assert.True(player.rb.velocity.x < 0);
        // 6 s in, a second swing: its 10 s outlast the 4 s left of the first
        Swing();
        Engine.Run(450);
        Assert.True(player.rb.velocity.x < 0);
        Engine.Run(100);
        Assert.True(player.rb.velocity.x > 0);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void IceFogFreezesBurnTakesHPOverTimeAndEachEndsTheOther()
    {
        PlayerController player = Harness.NewGame();
        Harness.PoolEffect<EffectController>("Prefabs/Player/Effect/Effect_ScreenFrost");
        IceFog(player);
        Assert.Equal(90, player.CharacterData.HP);
        Assert.True(Frost());

        // burning thaws the frost and takes 5 HP each 0.5 s (the first at once) until its 2 s end
        Assert.True(Engine.RunUntil(() => !player.IsAfterHurtAvoidBeHurt, 20));
        player.AddCharacterEffectStatus(CharacterEffectStatusEnum.燃烧, 2);
        Engine.Run(1);
        Assert.False(Frost());
        Assert.Equal(85, player.CharacterData.HP);
        Engine.Run(59);
        Assert.Equal(75, player.CharacterData.HP);
        Engine.Run(50);
        float burnt = player.CharacterData.HP;
        Assert.InRange(burnt, 65, 70);
        Engine.Run(100);
        Assert.Equal(burnt, player.CharacterData.HP);

        // the fog puts a new burn out
        player.AddCharacterEffectStatus(CharacterEffectStatusEnum.燃烧, 4);
        IceFog(player);
        float hp = player.CharacterData.HP;
        Engine.Run(100);
        Assert.Equal(hp, player.CharacterData.HP);
        Assert.True(Frost());
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void InvisibilityUnlimitedAmmoStrippedWeaponsAndImmunityLastTheirTime()
    {
        PlayerController player = Harness.NewGame();
        // the camouflage suit's invisibility puts the invisible material on the body for its time
        Renderer body = player.GetComponentInChildren<SkinnedMeshRenderer>();
        player.AddCharacterEffectStatus(CharacterEffectStatusEnum.隐身, 3);
        Engine.Run(5);
        Assert.Equal("Item_HidingBody_InvisibleMaterial", Assert.Single(body.materials).name);
        Engine.Run(150);
        Assert.Empty(body.materials);

        // the tactical fill's unlimited ammo: a shot of the double gun spends nothing for its 5 s
        WearWeapon_DoubleGunController gun = Harness.PickUp<WearWeapon_DoubleGunController>(player, GunPath);
        player.AddCharacterEffectStatus(CharacterEffectStatusEnum.无限弹药, 5);
        Shoot(player);
        Engine.Run(230);
        Shoot(player);
        Assert.Equal(6, gun.UseWearItemCount);
        Engine.Run(20);
        Shoot(player);
        Assert.Equal(5, gun.UseWearItemCount);

        // the ice knight's strike strips the weapons; its time is 0, so input comes back at once
        player.AddCharacterEffectStatus(CharacterEffectStatusEnum.剥夺穿戴道具, 0);
        Assert.False(player.AllowInputEvent);
        Assert.Null(player.PlayerData.PlayerWearItem[1]);
        Engine.Run(2);
        Assert.True(player.AllowInputEvent);

        // the shield's immunity: an enemy's blow takes nothing for its 3 s
        player.AddCharacterEffectStatus(CharacterEffectStatusEnum.免疫伤害, 3);
        EnemyEffectController blow = Effect<EnemyEffectController>("Prefabs/Enemy/Effect_Hit", player, e => e.SetHurtValue(10));
        Touch(blow, player);
        Engine.Run(145);
        Touch(blow, player);
        Assert.Equal(100, player.CharacterData.HP);
        Engine.Run(10);
        Touch(blow, player);
        Assert.Equal(90, player.CharacterData.HP);
        Assert.Empty(Harness.Exceptions);
    }
}
