/*
 * Spins two shurikens around the owner's body until the owner is hurt or dies. A press locks the
 * item, raises the item-enters-active event, enters the effective-using state with 0 and spawns
 * both effects. Each effect is stored in a list keyed by the controller that used it. Listeners
 * added at install send hurt and death events to AllEndCallBack, which ends every recorded
 * controller: its shurikens are pooled, its entry is removed, its state is stopped and its
 * cooldown begins. Uninstall ends the item the same way and removes the listeners.
 */
using System.Collections.Generic;
using static ToolExpand;
using UnityEngine;

/// <summary>
/// 道具手里剑护盾控制器
/// </summary>
public class WearItem_ShurikenShieldController : PlayerWearItemController
{
    /// <summary>
    /// 所有手里剑
    /// </summary>
    private Dictionary<PlayerWearItemController, List<EffectController>> ec_ShurikenShieldDictionary = new Dictionary<PlayerWearItemController, List<EffectController>>();

    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null)
            playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController))
            return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (!wearItemController.AllowUse)
            return;
        wearItemController.AllowUse = false;
        //创建道具
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<IPlayerWearItemController>(EventEnum.道具进入持续激活状态, wearItemController);
        // Passes 0 rather than a duration; EndCallBack ends this state on hurt, death or
        // uninstall.
        wearItemController.EnterEffectiveUsingState(0);
        // One list per controller, created on first use and reused on later presses if it is still
        // present.
        if (!ec_ShurikenShieldDictionary.ContainsKey(wearItemController))
            ec_ShurikenShieldDictionary.Add(wearItemController, new List<EffectController>());
        //创建手里剑
        int effectCount = 2;//创建数量
        float radius = 10;//创建位置半径
        float rotationAngle = 2;//旋转速度
        string effectPrefabPath = LoadResourcesPrefabsPath + "ShurikenShield/Effect_ShurikenShield";
        for (int i = 0; i < effectCount; i++)
        {
            // Start offset from the body: i = 0 gives (-10, 0, 0) and i = 1 gives (10, 0, 0), so
            // the shurikens begin on opposite sides at radius 10.
            Vector3 direction = (i * 2 - 1) * Vector3.right * radius;
            // The Vector2 casts drop z, placing the shuriken at z 0.
            Vector3 createPosition = (Vector2)ownerPlayerController.BodyDirection.position + (Vector2)direction;//每次生成的道具位置
            //创建道具
            CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, Quaternion.identity, effectController => {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "ShurikenShield/Shuriken", audioSource => {
                    // The sound loops, since the shuriken itself has no time limit.
                    audioSource.loop = true;
                    audioSource.Play();
                });
                // Guards against recording the same pooled effect twice in the list.
                if (!ec_ShurikenShieldDictionary[wearItemController].Contains(effectController))
                    ec_ShurikenShieldDictionary[wearItemController].Add(effectController);
                float angle = 0;
                //获取攻击力和暴击率
                float attackPower = PlayerWearItemData.ItemHurtValue;
                float coefficientOfPower = 0;
                float critProbability = PlayerWearItemData.ItemCritProbability;
                if (ownerPlayerController)
                {
                    coefficientOfPower += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                    critProbability += ownerPlayerController.TotalCritProbability;
                }
                attackPower += attackPower * coefficientOfPower;
                effectController.SetHurtValue(attackPower);
                effectController.SetIsCrit(RandomProbability(critProbability));
                effectController.SetIsNeedHitGoundWallEffect(false);
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "ShurikenShield/Effect_Hit");
                // Exist time -1 with an open collider: the shuriken keeps hitting until
                // EndCallBack pools it.
                effectController.SetAllowExistTime(-1);
                effectController.OpenClosedCollider(true);
                // Each update rotates the start offset by angle degrees about z and adds it to the
                // body position. At 2 degrees per update, a full orbit takes 180 updates. Both
                // shurikens share the same angle, so they stay opposite. With no owner, movement
                // stops.
                effectController.SetUpdateCallBack(() => {
                    if (!ownerPlayerController)
                        return;
                    effectController.transform.position = (Vector2)ownerPlayerController.BodyDirection.position + (Vector2)(Quaternion.AngleAxis(angle, Vector3.forward) * direction);
                    angle += rotationAngle;
                });
            });
        }
    }

    /// <summary>
    /// 所有道具结束回调
    /// </summary>
    /// <param name="characterController"></param>
    private void AllEndCallBack(CharacterController characterController)
    {
        if (ec_ShurikenShieldDictionary == null || ec_ShurikenShieldDictionary.Count <= 0)
            return;
        // Copies the keys first, because EndCallBack removes entries and removing from a
        // Dictionary while enumerating its Keys throws.
        PlayerWearItemController[] keys = new PlayerWearItemController[ec_ShurikenShieldDictionary.Count];
        ec_ShurikenShieldDictionary.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
            EndCallBack(characterController, keys[i]);
    }

    /// <summary>
    /// 效果结束回调
    /// </summary>
    private void EndCallBack(CharacterController characterController, IPlayerWearItemController playerWearItemController = null)
    {
        // Hurt and death events fire for any character, so only the owner's events end the
        // shurikens.
        if (!characterController.Equals(ownerPlayerController))
            return;
        if (playerWearItemController == null)
            playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController))
            return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        // A controller that is not locked, or has no recorded shurikens, has nothing to end.
        if (wearItemController.AllowUse || !ec_ShurikenShieldDictionary.ContainsKey(wearItemController))
            return;
        if (ec_ShurikenShieldDictionary[wearItemController] != null && ec_ShurikenShieldDictionary[wearItemController].Count > 0)
        {
            // Returns each recorded shuriken to the pool, walking from the end of the list.
            for (int i = ec_ShurikenShieldDictionary[wearItemController].Count - 1; i >= 0; i--)
                ec_ShurikenShieldDictionary[wearItemController][i].PushPool();//从注册池中移除效果
            ec_ShurikenShieldDictionary.Remove(wearItemController);
        }
        // Ends the active state, then starts the cooldown with the controller's own cooldown time.
        wearItemController.StopEffectiveUsingState();
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);
    }

    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        // Registered on install and removed on uninstall, so these events are handled only while
        // the item is installed.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色受伤, AllEndCallBack);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色死亡, AllEndCallBack);
    }

    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        // Passing the owner satisfies EndCallBack's owner check, so uninstalling while active
        // pools the shurikens and starts the cooldown.
        EndCallBack(ownerPlayerController, playerWearItemController);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色受伤, AllEndCallBack);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色死亡, AllEndCallBack);
    }
}
