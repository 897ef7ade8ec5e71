/*
 * Implements a forward-stab wearable that dashes its owner along the facing direction and damages
 * enemies on the path. A key press passes the AllowUse gate, starts the cooldown and spawns the
 * stab effect. Inside the effect callback the damage is computed and an action keyed 1 is
 * registered. That action moves the owner, then hurts every enemy in the box swept between the old
 * and new positions. Installing subscribes to the character-death event and uninstalling removes
 * it; in between, an enemy death resets the cooldown of each blocked controller that
 * UpdateBehavior has recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class WearItem_ForwardStabController : PlayerWearItemController
{
    /// <summary>
    /// Dash length in world units: the target point is the owner's position plus the facing
    /// direction times this, and it is also the BoxCast distance.
    /// </summary>
    private float distanceX = 15;
    /// <summary>
    /// Controllers recorded by UpdateBehavior, each at most once;
    /// EnemyDeathResetPlayerWearItemState walks this list to end their cooldowns.
    /// </summary>
    private List<IPlayerWearItemController> existWearItemList = new List<IPlayerWearItemController>();
    //待命状态前的操作
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
		//控制器初始化
        PlayerWearItemData = playerWearItemData;
        // PlayerWearItemData must be non-null here even though the parameter defaults to null,
        // since its cooldown is read straight away.
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        // Binds the key-down hook to this class's override so the stab runs when the item is used.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    //使用装扮物品时的按下操作
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController)
    {
        // A null argument means the stab is used by this controller itself.
        if (playerWearItemController == null) { playerWearItemController = this; }
        if (playerWearItemController is PlayerWearItemController)
        {
            PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
            // Presses made while AllowUse is false are ignored, so no second stab spawns while it
            // stays blocked.
            if (wearItemController.AllowUse == false) return;
            wearItemController.AllowUse = false;
            wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

			//前刺特效
            ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "ForwardStab/Effect_ForwardStab", ownerPlayerController, Vector3.negativeInfinity, default(Quaternion), (effectController) =>
           {
               //播放音效
               BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "ForwardStab/ForwardStab", (audioSource) =>
               {
                   // Unity's bool conversion also treats a destroyed AudioSource as missing, so
                   // playback is skipped then.
                   if (!audioSource) return;
                   audioSource.Play();
               }, true);

               //计算伤害
               float attackPower = PlayerWearItemData.ItemHurtValue;
               float totalAttackPowerStrengthenPercentage = 0;
               float critProbability = PlayerWearItemData.ItemCritProbability;
               if (ownerPlayerController)
               {
                   totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                   critProbability += ownerPlayerController.TotalCritProbability;
               }
               // The bonus is a fraction added on top: base 20 with a 0.5 total strengthening
               // gives 20 + 20 * 0.5 = 30.
               attackPower = attackPower + attackPower * totalAttackPowerStrengthenPercentage;

               //设置特效属性
               effectController.transform.position = ownerPlayerController.transform.position;
               // Captured before the dash so the damage box can later span from here to where
               // BodyDirection ends up.
               Vector3 beforePosition = ownerPlayerController.BodyDirection.position;
               effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
               effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "ForwardStab/Effect_Hit");
               effectController.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "ForwardStab/Hit");
               effectController.SetHurtValue(attackPower);

               // The dash and the hits run in the action keyed 1 rather than now, so the owner
               // moves only when the effect fires that key.
               effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() { { 1,
                    () =>
                    {
                        Vector3 position = ownerPlayerController.transform.position + ownerPlayerController.BodyDirection.right * distanceX;
                        // Sweeps a box 2.5 tall and 20 deep along the facing direction up to
                        // distanceX on the scene layer, so a slope or obstacle ahead bends or
                        // shortens the dash.
                        if (Physics.BoxCast(ownerPlayerController.BodyDirection.position, new Vector3(0, 1.25F, 10),ownerPlayerController.BodyDirection.right, out RaycastHit hit, Quaternion.identity, distanceX, LayerMask.GetMask("SceneObjectLayer")))
                        {
                           if (hit.transform.CompareTag("GroundSlope"))
                            {
                                // Starts from the top of the slope's bounds, at the edge chosen by
                                // which way the slope's right axis points in x.
                                float y = hit.collider.bounds.max.y;
                                float x = hit.transform.right.x > 0 ? hit.collider.bounds.min.x : hit.collider.bounds.max.x;
                                // Lowers y by the horizontal distance from that edge times the
                                // tangent of the slope angle (right axis against its x-only part);
                                // top 5, edge x 0, target x 4 and 30 degrees give 5 - 4 * 0.577 ≈
                                // 2.69, then 2.79 after the 0.1 lift.
                                y -= Mathf.Abs(position.x - x) * Mathf.Tan(Vector3.Angle(hit.transform.right, hit.transform.right.x * Vector3.right) * Mathf.Deg2Rad);
                                y += 0.1f;
                                // Keeps x at least one right-axis length past the chosen edge on
                                // the slope's side; z becomes 0 because the two-argument
                                // constructor is used.
                                position = new Vector3(hit.transform.right.x > 0 ? Mathf.Max(position.x, x + hit.transform.right.magnitude) : Mathf.Min(position.x, x - hit.transform.right.magnitude), y);
                            }
                            else
                            {
                                // Any other scene hit stops the dash at the hit point's x while
                                // keeping the target height.
                                position = new Vector3(hit.point.x, position.y);
                            }
                        }
                        // The damage box below reads BodyDirection again after this move to find
                        // where the dash ended.
                        ownerPlayerController.transform.position = position;
                        effectController.transform.position = ownerPlayerController.transform.position;
                        // Half the displacement, so a box centred at beforePosition + v covers the
                        // whole dash; a 15-unit dash in x gives v = (7.5, 0, 0).
                        Vector3 v = (ownerPlayerController.BodyDirection.position - beforePosition) / 2;
                        // Absolute values keep the half extents positive whichever way the owner
                        // dashed; adding Vector3.up on the next line gives one extra unit of
                        // height on each side.
                        Vector3 halfExtents = new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y));
                        Collider[] cdrs = Physics.OverlapBox(beforePosition + v, halfExtents + Vector3.up, Quaternion.identity, LayerMask.GetMask("EnemyLayer"));
                        if (cdrs != null && cdrs.Length > 0)
                        {
                               foreach (Collider cdr in cdrs)
                               {
                                    EnemyController ec = cdr.GetComponent<EnemyController>();
                                    // Colliders on the enemy layer without an EnemyController are
                                    // skipped.
                                    if (ec) effectController.Hurt(ec);
                               }
                        }

                    } },
                });
           });
        }
    }

    //装备物品的控制器的持续操作
    public override void UpdateBehavior(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null) { playerWearItemController = this; }
        // The Contains check keeps each controller listed once no matter how often this runs.
        if (!existWearItemList.Contains(playerWearItemController))
        {
            existWearItemList.Add(playerWearItemController);
        }
    }

    //敌人死亡重置所有装扮物品状态的方法
    void EnemyDeathResetPlayerWearItemState(CharacterController enemyController)
    {
        // The event passes any CharacterController, so only deaths of EnemyController instances
        // count.
        if (enemyController is EnemyController && enemyController.IsDeath)
        {
            if (existWearItemList.Count > 0)
            {
                for (int i = 0; i < existWearItemList.Count; i++)
                {
                    if (existWearItemList[i] is PlayerWearItemController)
                    {
                        PlayerWearItemController p = existWearItemList[i] as PlayerWearItemController;
                        // Only controllers still blocked get reset, so an enemy death ends any
                        // running cooldown early.
                        if (!p.AllowUse) { p.ResetPlayerWearItemState(); }
                    }
                }
            }
        }
    }

    //安装佩戴装扮物品
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        // Paired with the removal in UninstallPlayerWearItem; without it the death handler would
        // keep resetting cooldowns after the item is taken off.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色死亡, EnemyDeathResetPlayerWearItemState);
    }

    //卸载佩戴装扮物品
    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色死亡, EnemyDeathResetPlayerWearItemState);
    }
}
