// Weapons and wear items: each is put on the player through an item built as its
// prefab holds it (an ItemController with the wear controller below it), picked up with the
// interact key, then used with the bound keys; cool-downs, use counts and the exchange of two slots.
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ItemsTests
{
    private const string GrenadePath = "Prefabs/Item/Grenade/Item_SceneIcon_Grenade";
    private const string DoubleGunPath = "Prefabs/Item/WeaponItem/DoubleGun/Item_SceneIcon_DoubleGun";
    private const string RiflePath = "Prefabs/Item/WeaponItem/Rifle/Item_SceneIcon_Rifle";
    private const string HidingBodyPath = "Prefabs/Item/HidingBody/Item_SceneIcon_HidingBody";

    [Fact]
    public void WearItemUsedWithItsKeyCoolsDownForTheCataloguedTime()
    {
        PlayerController player = Harness.NewGame();
        WearItem_GrenadeController grenade = Harness.PickUp<WearItem_GrenadeController>(player, GrenadePath);
        Assert.Same(grenade, player.PlayerData.PlayerWearItem[3]);
        Assert.True(grenade.AllowUse);

        Harness.Keys(KeyCode.Q);
        Assert.False(grenade.AllowUse);
        // 10 s in the catalogue, 2.1 s a line (the tap, then the game running on), from the key's first frame
        Assert.InRange(grenade.RemainingCDTime, 7.9f, 8.0f);

        // pressed again during the cool-down: ignored, the cool-down runs on
        Harness.Keys(KeyCode.Q);
        Assert.InRange(grenade.RemainingCDTime, 5.8f, 5.9f);
        Assert.True(Engine.RunUntil(() => grenade.AllowUse, 400));
        Assert.Equal(0f, grenade.RemainingCDTime);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void CamouflageEndsOnItsOwnersHurtAndNotOnAnotherCharacters()
    {
        PlayerController player = Harness.NewGame();
        WearItem_HidingBodyController suit = Harness.PickUp<WearItem_HidingBodyController>(player, HidingBodyPath);
        Enemy_ForestNormalWildBoarController boar = Harness.BuildEnemy<Enemy_ForestNormalWildBoarController>("Forest_NormalWildBoar");
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色受伤, boar);
        Assert.True(suit.AllowUse);
        // the owner hurt while the suit is not in use: it stays ready
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色受伤, player);
        Assert.True(suit.AllowUse);

        Harness.Keys(KeyCode.Q);
        Assert.True(player.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.隐身));
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色受伤, player);
        Assert.False(player.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.隐身));
        Assert.True(suit.RemainingCDTime > 0);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void WeaponFiredWithItsKeySpendsAShotThatComesBackAfterItsReloadTime()
    {
        PlayerController player = Harness.NewGame();
        WearWeapon_DoubleGunController gun = Harness.PickUp<WearWeapon_DoubleGunController>(player, DoubleGunPath);
        Assert.Same(gun, player.PlayerData.PlayerWearItem[1]);
        Assert.Equal(6f, gun.UseWearItemCount);

        Harness.Keys(KeyCode.Z);
        Assert.True(player.CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.WeaponAnimation.DoubleGun.AttackStart"));
        // the clip's animation event that fires the shot (no clip plays on the stand-in)
        Engine.Invoke(player, "CreatePlayerWearItemEffect", 1);
        Assert.Equal(5f, gun.UseWearItemCount);

        Assert.True(Engine.RunUntil(() => gun.UseWearItemCount == 6f, 60));
        Engine.Run(100);
        Assert.Equal(6f, gun.UseWearItemCount);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void EmptyWeaponIgnoresItsKey()
    {
        PlayerController player = Harness.NewGame();
        WearWeapon_DoubleGunController gun = Harness.PickUp<WearWeapon_DoubleGunController>(player, DoubleGunPath);
        Harness.Keys(KeyCode.Z);
        for (int i = 0; i < 6; i++)
        {
            Engine.Invoke(player, "CreatePlayerWearItemEffect", 1);
        }
        Assert.Equal(0f, gun.UseWearItemCount);
        // the clip ends and the animator goes back to idle
        player.CharacterAnimator.Play("Base Layer.Idle", 0, 0f);

        Harness.Keys(KeyCode.Z);
        Assert.False(player.CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.WeaponAnimation.DoubleGun.AttackStart"));
    }

    [Fact]
    public void PauseMenuExchangeSwapsTheTwoWeaponSlotsAndTheirIcons()
    {
        PlayerController player = Harness.NewGame();
        WearWeapon_DoubleGunController gun = Harness.PickUp<WearWeapon_DoubleGunController>(player, DoubleGunPath);
        WearWeapon_RifleController rifle = Harness.PickUp<WearWeapon_RifleController>(player, RiflePath);
        Assert.Same(gun, player.PlayerData.PlayerWearItem[1]);
        Assert.Same(rifle, player.PlayerData.PlayerWearItem[2]);
        Transform gunSlot = gun.IconPanel.parent, rifleSlot = rifle.IconPanel.parent;

        Harness.Keys(KeyCode.Escape);
        Harness.Keys(KeyCode.X);
        Assert.Same(rifle, player.PlayerData.PlayerWearItem[1]);
        Assert.Same(gun, player.PlayerData.PlayerWearItem[2]);
        Assert.Same(rifleSlot, gun.IconPanel.parent);
        Assert.Same(gunSlot, rifle.IconPanel.parent);

        // back in the game the left weapon key uses what is now in the left slot
        Harness.Keys(KeyCode.Escape);
        Harness.Keys(KeyCode.Z);
        Assert.True(player.CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.WeaponAnimation.Rifle.AttackStart"));
    }

    [Fact]
    public void ASecondItemOfAWornTypeIsNotAddedToAnotherSlot()
    {
        PlayerController player = Harness.NewGame();
        WearItem_GrenadeController first = Harness.PickUp<WearItem_GrenadeController>(player, GrenadePath);
        WearItem_GrenadeController second = Harness.PickUp<WearItem_GrenadeController>(player, GrenadePath);
        Assert.Same(first, player.PlayerData.PlayerWearItem[3]);
        Assert.Null(player.PlayerData.PlayerWearItem[4]);
        Assert.Null(second.ownerPlayerController);
    }
}
