/*
 * Runs a ranged weapon that fires only while it has charges. Each shot spends one charge and
 * starts a timer that adds charges back until the maximum is reached. The Animator integer
 * "AttackIndex" drives the shot type: above 1 with (index - 1) % 4 == 0 is heavy. A heavy shot
 * picks the heavy looping clip, fixed base damage 40, the heavy bullet, a stronger shake, a
 * magenta charge marker and no aim IK. Holding the key builds hold time only after the first shot
 * and re-enters the key-down path once that time reaches UseWearItemGetKeyTime.
 * UpdateUIIconUseCount redraws the charge bar after every spend or refill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using static ToolExpand;
using Random = UnityEngine.Random;

/// <summary>
/// 随身武器(武器-逆火射线步枪)
/// </summary>
public class WearWeapon_LaserRifleController : PlayerWeaponController
{
    /// <summary>
    /// Seconds the fire key has been held while AttackIndex is above 1, scaled by the owner's
    /// objectTimeScale. It is reset to 0 on release and whenever the hold is cut off.
    /// </summary>
    private float useWearItemGetKeyTime;

    /// <summary>
    /// Muzzle transform, looked up by the name "ShotPoint" under the spawned weapon on the first
    /// shot and then cached. The shot flash follows it every update.
    /// </summary>
    private Transform shotPoint;


    /// <summary>
    /// Sets the ranged stats and binds the key-down, hold, key-up and IK callbacks to this class's
    /// overrides. It also starts the timer that keeps the current-charge marker in step with the
    /// count.
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.远程;
        weaponPrefabPath = LoadResourcesPrefabsPath + "LaserRifle/LaserRifle";
        UIIconResourcePath = "Prefabs/UI/UI_PlayerWearItemWeaponIcon_LaserRifle";
        AttackRangeX = 20f;
        AttackRangeY = 5f;
        maxAttackIndex = -1;
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        // The hold handler compares accumulated hold time against this value.
        UseWearItemGetKeyTime = 0.25f;
        InitialUseWearItemMaxCount = 10;
        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        UseWearItemGetKey = UseWearItemGetKeyAction;
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;
        IKAnimation = IKAnimationAction;

        //当使用次数自增累加触发器,目的是为了更改UI显示方式
        TimeExpand.StartCountdownTiming(this, ownerPlayerController, "UpdateCurrentUseCountItem", 0, -1, delegate
        {
            // The timer callback does nothing until the icon UI exists. The last delegate stops
            // the timer once this component is destroyed, because Unity's bool check on a
            // destroyed object is false.
            if (!UIIconController) return;

            var _currentUseCountItem = UIIconController.GetChildControl<RectTransform>("CurrentUseCountItem");
            if (!_currentUseCountItem) return;

            // The current-charge marker shows only while a charge is left. It is magenta when the
            // shot type is heavy, e.g. AttackIndex 5 gives (5 - 1) % 4 == 0, and green otherwise,
            // e.g. index 3.
            if (UseWearItemCount > 0)
            {
                var _image = _currentUseCountItem.GetComponent<Image>();
                if (_image)
                    _image.color = ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1
                                   && (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") - 1) % 4 == 0
                        ? Color.magenta
                        : Color.green;

                _currentUseCountItem.gameObject.SetActive(true);
            }
            else
            {
                _currentUseCountItem.gameObject.SetActive(false);
            }
        }, null, null, delegate { return !this; });

        return this;
    }


    /// <summary>
    /// Picks the clip from AttackIndex. An index of 1 or less plays AttackStart and an index above
    /// 1 plays AttackLooping. Indices 5, 9, 13 and so on play AttackLooping_Heavy instead.
    /// </summary>
    protected override string GetAttackAnimation()
    {
        string _animation = "Base Layer.WeaponAnimation.LaserRifle.AttackStart";
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            _animation = "Base Layer.WeaponAnimation.LaserRifle.AttackLooping";

            if ((ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") - 1) % 4 == 0)
                _animation = "Base Layer.WeaponAnimation.LaserRifle.AttackLooping_Heavy";
        }

        return _animation;
    }


    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // With no charge left, the press is ignored and the base attack path is never entered.
        if (UseWearItemCount <= 0) return;

        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }

    protected override void UseWearItemGetKeyAction(IPlayerWearItemController playerWearItemController = null)
    {
        // Ends the hold as if the key were released when charges run out or the owner leaves the
        // attack and idle states; this also zeroes the hold timer.
        if (UseWearItemCount <= 0
            || !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机))
        {
            UseWearItemGetKeyUpAction();
            return;
        }

        // Hold time is counted only after the first shot, so holding through the index-1 start
        // shot builds no time.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;
        // The timer is not reset here, so once the threshold is met every further frame of the
        // hold re-enters the key-down path until release or a cutoff.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime)
            UseWearItemGetKeyDownAction();
    }

    /// <summary>
    /// The owner's stacked weapon key presses are cleared only when the hold passed the threshold
    /// while attacking. A short tap leaves them in place.
    /// </summary>
    protected override void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && ownerPlayerController != null
            && ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
            ownerPlayerController.ClearWeaponKeyDownStack();
        // Always zeroed, so the next hold starts counting from scratch.
        useWearItemGetKeyTime = 0;
    }


    protected override void IKAnimationAction(int layerIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // The heavy indices above 1, where (index - 1) % 4 == 0, skip the aim IK. Other indices
        // apply it only in the start, loop and end clips.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1
            && (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") - 1) % 4 == 0)
            return;

        // The state test always reads layer 0; layerIndex is only passed through to the base.
        var _stateInfo = ownerPlayerController.CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        if (_stateInfo.IsName("Base Layer.WeaponAnimation.LaserRifle.AttackLooping")
            || _stateInfo.IsName("Base Layer.WeaponAnimation.LaserRifle.AttackStart")
            || _stateInfo.IsName("Base Layer.WeaponAnimation.LaserRifle.AttackEnd"))
            base.IKAnimationAction(layerIndex);
    }


    /// <summary>
    /// The charge is spent and the refill timer started before the muzzle lookup, so both happen
    /// even when the method then returns early without spawning a shot.
    /// </summary>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex
        , IPlayerWearItemController playerWearItemController = null)
    {
        // This guard keeps the count from going below zero when an effect event fires with no
        // charge left.
        if (UseWearItemCount <= 0) return;

        //计算特效生产时的数值
        UseWearItemCount--;
        UpdateUIIconUseCount();

        //充能时间延时
        TimeExpand.StartCountdownTiming(this, ownerPlayerController, "AddUseWearItemCount", 1, -1, delegate
        {
            // Each tick of the refill timer restores one charge and redraws the bar. The last
            // delegate stops the timer once the count reaches UseWearItemMaxCount.
            UseWearItemCount++;
            UpdateUIIconUseCount();
        }, null, null, delegate { return UseWearItemCount >= UseWearItemMaxCount; });


        // Lazy lookup: it needs the spawned weapon object, and without it the shot is dropped for
        // this call.
        if (!shotPoint)
        {
            if (!currentCreateWeapon) return;
            shotPoint = ToolExpand.FindTransformByName(currentCreateWeapon, "ShotPoint");
        }
        if (!shotPoint) return;

        // Like the icon and animation checks, this test needs AttackIndex > 1, so AttackIndex 1
        // is never heavy here.
        var _isHeavyAttack = ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1
                             && (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") - 1) % 4 == 0;
        // Heavy shots shake for 0.15 at strength 15 along X; normal shots shake for 0.1 at
        // strength 10.
        var shakeTime = _isHeavyAttack ? 0.15f : 0.1f;      //抖动时间
        var shakeStrengthX = _isHeavyAttack ? 15 : 10;      //抖动强度
        //若启用重型射击,则伤害值为40
        var attackPower = _isHeavyAttack ? 40 : PlayerWearItemData.ItemHurtValue;
        //攻击力百分比(如:+1%,仅数值,不含计算符号)
        var attackPowerStrengthenPercentage = 0f;
        var critProbability = PlayerWearItemData.ItemCritProbability;

        // The owner's damage bonus and crit chance are added only when an owner exists; otherwise
        // the item's own values stand.
        if (ownerPlayerController)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }

        // Power becomes base * (1 + bonus); e.g. a heavy shot of 40 with a bonus value of 0.5
        // gives 60.
        attackPower += attackPower * attackPowerStrengthenPercentage;

        // The muzzle flash spawns at the shot point, and the shot sound, normal or heavy, is
        // created on the flash's GameObject.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "LaserRifle/Effect_Shot"
            , ownerPlayerController, shotPoint.position, shotPoint.rotation, delegate(EffectController ec_Shot)
            {
                ec_Shot.SetUpdateCallBack(delegate
                {
                    // The update callback re-pins the flash to the muzzle each update, so it
                    // follows the weapon as it moves.
                    ec_Shot.transform.position = shotPoint.position ;
                });

                //生成音效
                var _soundPath = SoundResourcesPrefabsPath
                         + (_isHeavyAttack ? "LaserRifle/Attack_Heavy" : "LaserRifle/Attack");
                BaseSingleManage<SoundManage>.Instance
                    .CreateSound(SoundTypeEnum.特效音效, ec_Shot.gameObject, _soundPath
                        , delegate(AudioSource audioSource)
                        {
                            audioSource.Play();
                        });
            });

        // The bullet gets the damage computed above, the item's toughness damage and hurt level,
        // and the hit effect and sound paths.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath
                                + (_isHeavyAttack ? "LaserRifle/Effect_BulletHeavy" : "LaserRifle/Effect_Bullet")
            , ownerPlayerController, shotPoint.position, shotPoint.rotation, delegate(EffectController _effectController)
            {
                _effectController.SetHurtValue(attackPower);
                _effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                _effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                // The crit roll happens once, when the bullet spawns, using the summed crit
                // chance.
                _effectController.SetIsCrit(RandomProbability(critProbability));
                _effectController.SetHitDizzyTime(defaultHitDizzyTime);

                _effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "LaserRifle/Effect_Hit");
                _effectController.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "LaserRifle/Hit");

                // A normal bullet is pushed along its own right axis at 50 and collides at once.
                // It is set to exist for 1 and to disappear on trigger.
                if (!_isHeavyAttack)
                {
                    _effectController.SetAllowExistTime(1);                                //子弹存在的时间
                    _effectController.SetIsTriggerDisappear(true);                         //是否为触发消失

                    _effectController.AddForce(_effectController.transform.right * 50f);  //给予力
                    _effectController.OpenClosedCollider(true, true);
                }
                else
                {
                    // A heavy bullet gets no force. Its collider opens at event key 10 and closes
                    // at 15, so it can only hurt inside that window.
                    _effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        //子弹前摇
                        { 10, delegate {
                            _effectController.OpenClosedCollider(true, true);
                        }},
                        { 15, delegate
                        {
                            _effectController.OpenClosedCollider(false, true);
                        }}
                    });
                }

                //设置参考实体对象
                _effectController.SetAttackTransform(_effectController.transform);

            });

        //相机抖动
        BaseSingleManage<CameraManage>.Instance.Shake(shakeTime, Vector3.right * shakeStrengthX);
    }


    /// <summary>
    /// Keeps UseWearItemMaxCount - 1 slot items under the list panel. It shows a slot only when its
    /// position is below the charge count and tints the shown slots by how full the charges are.
    /// </summary>
    protected override void UpdateUIIconUseCount()
    {
        if (!UIIconController) return;
        var _useCountPanel = UIIconController.GetChildControl<RectTransform>("UseCountPanel");
        var _useCountItemListPanel = UIIconController.GetChildControl<RectTransform>("UseCountItemListPanel");
        if (!_useCountPanel || !_useCountItemListPanel) return;

        //通过使用次数与最大使用次数计算
        var needChildCount = UseWearItemMaxCount - 1;
        // The fill ratio picks the slot colour: green at 0.6 or more, yellow at 0.3 or more, red
        // below that.
        var _useCountPercentage = UseWearItemCount / UseWearItemMaxCount;
        var _useCountImageColor = _useCountPercentage >= 0.6f ? Color.green : _useCountPercentage >= 0.3f ? Color.yellow : Color.red;

        //若战备体数值子组件不足够则生产
        if (_useCountItemListPanel.childCount < needChildCount)
        {
            // Each pooled item is parented to the list, reset to identity transform and given an
            // equal share of the list height. For example, a list 90 high with max 10 charges has
            // 9 slots of 10.
            for (var i = 0; i < needChildCount; i++)
            {
                BaseSingleManage<PoolManage>.Instance
                    .Get<GameObject>("Prefabs/UI/UI_PlayerWearItemUseCountItem", Vector3.negativeInfinity, delegate (GameObject go)
                {
                    if (!go) return;
                    go.transform.SetParent(_useCountItemListPanel);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;

                    var rt = go.GetComponent<RectTransform>();
                    if (rt)
                    {
                        var _itemSize = _useCountItemListPanel.rect.height / needChildCount;
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _itemSize);
                    }

                    go.SetActive(true);
                }, false);
            }
        }

        //计算战备体UI数量
        for (var i = 0; i < _useCountItemListPanel.childCount; i++)
        {
            // Slot i hides when i + 1 >= UseWearItemCount. With 4 charges, slots 0 to 2 show and
            // the rest hide; the separate current-charge marker accounts for the remaining charge.
            var _child = _useCountItemListPanel.GetChild(i);

            //因为是从右向左显示,UI数值减一(初体物体不属于此文件夹内物体)
            if (i + 1 >= UseWearItemCount)
                _child.gameObject.SetActive(false);
            else
            {
                var _image = _child.GetComponent<Image>();
                if (_image)
                {
                    // The image type is set to Simple before recolouring, so the slot draws as a
                    // plain tinted image.
                    _image.type = Image.Type.Simple;
                    _image.color = _useCountImageColor;
                }

                _child.gameObject.SetActive(true);
            }
        }

        // The panel is shown only after every slot has been updated.
        _useCountPanel.gameObject.SetActive(true);
    }
}
