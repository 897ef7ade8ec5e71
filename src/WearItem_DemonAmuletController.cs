/*
 * Implements the demon amulet wear item. Use is gated on HP: the owner must have more than 5% of
 * MaxHP, and using the item costs exactly that 5% and grants a 0.8 attack-damage status for 8.
 * UpdateBehavior re-evaluates the HP gate and raises the availability events. The key-down handler
 * depends on the isAllowUse value from the most recent update, then applies the self-damage, shows
 * a hurt number, raises the hurt event and adds the buff.
 */
using System;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 道具-恶魔护符
/// </summary>
[Serializable]
public class WearItem_DemonAmuletController : PlayerWearItemController
{
    //生命值高于此比例才允许使用   同时也是自伤掉血的比例
    private float beHurtPercentage = 0.05f;
    //附加的攻击力比例
    private float additionalAttackPowerPercentage = 0.8f;
    //是否允许使用
    private bool isAllowUse = true;
    /// <summary>
    /// Sets the cooldown from the item data and the buff duration to 8, and binds the key-down
    /// handler.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        this.PlayerWearItemData = playerWearItemData;
        this.UseWearItemCDTime = this.PlayerWearItemData.ItemCDTime;
        this.EffectiveUsingTime = 8;

        this.UseWearItemGetKeyDown =new UnityAction<ToolExpand.IPlayerWearItemController>(this.UseWearItemGetKeyDownAction);

        return this;
    }

    /// <summary>
    /// 更新道具行为
    /// </summary>
    /// <param name="playerWearItemController"></param>
    public override void UpdateBehavior(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // A null caller means the item is checked for itself. A copying controller passes itself,
        // so the events name the copy.
        if(playerWearItemController == null)playerWearItemController =this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController playerWearItemBase = playerWearItemController as PlayerWearItemController;

        // During cooldown the gate is not re-evaluated, so isAllowUse keeps its last value until
        // the item is usable again.
        if (!this.ownerPlayerController || !playerWearItemBase.AllowUse) return;

        // For example, with MaxHP 200 the threshold is 10. HP 10 makes the item unusable and HP 11
        // allows it, and the matching event is raised on every update.
        this.isAllowUse = this.ownerPlayerController.PlayerData.HP > this.ownerPlayerController.PlayerData.MaxHP * this.beHurtPercentage;

        //道具处于可用状态
        if (this.isAllowUse) BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.道具解除不可用状态, playerWearItemBase as ToolExpand.IPlayerWearItemController);
        //道具失去可用
        else BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.道具进入不可用状态, playerWearItemBase as ToolExpand.IPlayerWearItemController);

    }

    /// <summary>
    /// 使用道具佩戴道按键按下动作
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null) playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController playerWearItemBase = playerWearItemController as PlayerWearItemController;

        //是否可以使用   如果不允许使用  或者 道具正处于冷却   都是禁止使用  return
        if (this.isAllowUse == false||!playerWearItemBase.AllowUse) return;

        // AllowUse is cleared before the cooldown so that a repeated press is ignored.
        playerWearItemBase.AllowUse = false;
        playerWearItemBase.EnterCDState(playerWearItemBase.UseWearItemCDTime);

        if (this.ownerPlayerController)
        {
            //计算自伤掉血值
            float theHurtValue = this.ownerPlayerController.PlayerData.MaxHP * this.beHurtPercentage;
            // HP is checked again because it may have fallen since the last update. If it is too
            // low, the method returns with the cooldown already started and with no damage or
            // buff.
            if (this.ownerPlayerController.PlayerData.HP <= theHurtValue) return;

            //添加角色受伤数据
            CharacterHurtData characterHurtData = new CharacterHurtData();
            characterHurtData.BeHurter = this.ownerPlayerController;
            characterHurtData.HurtValue = theHurtValue;
            characterHurtData.IsBeAttackForce = false;
            characterHurtData.BeAttackDirection = -this.ownerPlayerController.BodyDirection.right;
            characterHurtData.BeAttackForce = Vector3.zero;

            //角色掉血
            this.ownerPlayerController.PlayerData.HP -= theHurtValue;
            //设置角色受伤数字
            BaseSingleManage<UI_HurtNumberTextManage>.Instance.CreateHurtNumberText(characterHurtData);
            // For example, with MaxHP 200 and HP 150 the owner drops to 140 before this event,
            // then gains the 0.8 attack-damage status for 8.
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色受伤, this.ownerPlayerController);

            //添加攻击力提升状态效果
            this.ownerPlayerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.攻击伤害提升, this.EffectiveUsingTime, this.additionalAttackPowerPercentage);

            //角色身上状态特效
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(
                SoundTypeEnum.特效音效,
                this.ownerPlayerController.transform.position,
                this.SoundResourcesPrefabsPath + "DemonAmulet/DemonAmulet",
                this.ownerPlayerController,
                (audioSource) =>
                {
                    audioSource.Play();

                    EffectController effectController = audioSource.transform.GetChildComponent<EffectController>();
                    // The effect under the sound object is kept for 10.
                    if (effectController) effectController.SetAllowExistTime(10);
                });
        }
    }

}
