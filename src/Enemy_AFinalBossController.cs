/*
 * Runs a two-stage final boss. It sets stats and a stage-dependent list of attack delegates, picks
 * one at random on a countdown while fighting, and spawns the timed effects, hitboxes, projectiles
 * and sounds each attack needs. InitCharacterController reads the shared stage field, so it runs
 * once at spawn and again from ChangeToStageTwo after stage is raised to 2; that second run swaps
 * the base HP and the attack list. Fighting picks an entry, whose method only starts an animation,
 * sometimes after a move or teleport. The public Create… methods, which nothing in this class
 * calls, spawn the actual effects. Death in stage one plays a stage-change sequence, while in
 * stage two it saves and ends the fight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Paths, stats and the attack list are all set in InitCharacterController. The weapon and hand
/// transforms are looked up by child name once and kept across the stage change.
/// </summary>
public class Enemy_AFinalBossController : EnemyBossController {

    /// <summary>
    /// 武器遮罩;
    /// </summary>
    private Transform weapon;

    /// <summary>
    /// 右手特效生成点;
    /// </summary>
    private Transform rightHandPoint;

    /// <summary>
    /// 左手特效生成点;
    /// </summary>
    private Transform leftHandPoint;

    /// <summary>
    /// 初始化角色控制;
    /// </summary>
    public override void InitCharacterController( CharacterSaveFileDataClass characterSaveFileData = null ) {
        // These paths are prefixes. Effect prefabs are loadResourcesPrefabsPath plus a name such
        // as "StageOne/Effect_Bullet", and sounds are soundResourcesPrefabsPath plus a clip name,
        // so every Create method depends on them being set before it runs.
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_AFinalBoss/BossPrefab/AFinalBoss";
        loadResourcesPrefabsPath = "Prefabs/Enemy/AFinalBoss/";
        soundResourcesPrefabsPath = "Enemy/AFinalBoss/";
        // The null checks make each child lookup happen only on the first call. When
        // ChangeToStageTwo calls this method again, the cached transforms are reused and the
        // weapon is not hidden a second time here.
        if ( !weapon ) {
            weapon = base.transform.FindTransformByName( "Bow" );

            // 隐藏武器;
            HideWeapon();
        }
        // A hand point stays null if its child is missing; every hand-effect method below checks
        // for that and returns early.
        if ( !leftHandPoint ) {
            leftHandPoint = base.transform.FindTransformByName( "LeftHandPoint" );
        }
        if ( !rightHandPoint ) {
            rightHandPoint = base.transform.FindTransformByName( "RightHandPoint" );
        }

        EnemyName = "陨石派首领";
        // 固定武器攻击惯用手为右手;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        // FightingMoveSpeed copies Speed as it stands at this point, before the base
        // initialization runs.
        FightingMoveSpeed = Speed;
        // CloseAttackDistance (10) is also used below as the inside or outside distance of several
        // attacks, so changing it changes which attacks are eligible at a given range.
        CloseAttackDistance = 10.0f;
        // A first delay between 0 and 0.3 seconds. After the first attack, Fighting replaces it
        // with initialAttackIntervalTime plus or minus half of itself.
        AttackIntervalTime = Random.Range( 0.0f, 0.3f );
        // AtMapIndex scales HP and every SetHurtValue below through the factor (AtMapIndex − 1),
        // which is 5 here.
        AtMapIndex = 6;
        nextGameScene = GameSceneEnum.结局动画;
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/RuneBanner/Item_SceneIcon_RuneBanner";

        // Stage two starts from 1700 base HP instead of 1500. The formula is base + 5 × base × r,
        // so for r = 0.1 stage one gets 1500 + 750 = 2250 and stage two gets 1700 + 850 = 2550.
        float initialMaxHP = stage == 2 ? 1700.0f : 1500.0f;
        CharacterData = new CharacterDataClass {
            MaxHP = initialMaxHP + ( AtMapIndex - 1 ) * initialMaxHP * Random.Range( randomAdditionalHPMin, randomAdditionalHPMax ),
            AttackPower = 10.0f,
            AdditionalAttackPowerPercentage = Random.Range( randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax ),
            CritProbability = 50.0f,
            MaxToughness = 400.0f,
            RestoreToughnessTime = 20.0f,
            RestoreToughnessValue = 50.0f,
            BeHurtLevel = 3.0f
        };

        // HP and toughness start full on every call, so the switch to stage two also refills the
        // bar to the stage-two maximum.
        CharacterData.HP = CharacterData.MaxHP;
        CharacterData.Toughness = CharacterData.MaxToughness;

        isRandomBodyDirection = false;

        // Everything above is assigned before the base call; the ground probe, default attack time
        // and attack list come after it. defaultAttackTime becomes max(0, AttackIntervalTime −
        // 0.5), which is 0 for the 0–0.3 range set above unless the base call changed that value.
        base.InitCharacterController( characterSaveFileData );

        // 获取地面射线碰撞信息;
        GetGround( out groundHitInfo );

        // 设置默认的攻击时间;
        defaultAttackTime = Mathf.Max( 0.0f, AttackIntervalTime - 0.5f );

        // A fresh WeaponAttackMethod is built on every call, so the stage-one list is discarded
        // when stage two initializes. The back jump is added first in both stages. Its negative
        // InsideDistance of −10 is read in Fighting as a 10-unit backward wall probe, not as a
        // range limit.
        attackMethods = new WeaponAttackMethod();
        // 允许使用后跳的方法放在第一位，单个添加，因为第一个和最后一个只能有一个;
        attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate {
            AttackMethodAction = BackJumpAttackMethod,
            InsideDistance = -10.0f
        } );
        // In Fighting, entries with no InsideDistance and no OutsideDistance get no range test. A
        // positive InsideDistance requires the target within that horizontal distance, and a
        // positive OutsideDistance requires it at least that far away. ReadyAttackCDTime is not
        // read in this class.
        switch ( stage ) {
            // Stage one holds the sword attacks. With CloseAttackDistance 10, the throw-teleport
            // needs the target within 7.5, and the jump shock and the pull-thunder within 10. Sand
            // whirlwind and flash attack need it at least 10 away, while the falling swords and
            // forward stab have no range test.
            case 1:
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = NormalAttackFallingSwordsAttackMethod } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = DoubleAttackForwardStabAttackMethod } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = NormalAttackThrowSwordTeleportAttackMethod, ReadyAttackCDTime = 15.0f, InsideDistance = 7.5f } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = JumpUpSkyCollectEnergyDownShockAttackMethod, ReadyAttackCDTime = 20.0f, InsideDistance = CloseAttackDistance } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = SwordAdsorptionThunderAttackAttackMethod, ReadyAttackCDTime = 20.0f, InsideDistance = CloseAttackDistance } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = SandWhirlwindAttackMethod, OutsideDistance = CloseAttackDistance } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = FlashNormalAttackAttackMethod, OutsideDistance = CloseAttackDistance } );
                break;
            // Stage two holds the punches and waves. Ray wave, flash self-detonation and forward
            // punch need the target at least 10 away, and the control-reversing wave needs it
            // within 10. The sky punch and ground pound need it within 7.5, and the energy punch
            // and double punch have no range test.
            case 2:
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = RayWaveAttackMethod, OutsideDistance = CloseAttackDistance } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = ReversePlayerControlWaveThunderAttackAttackMethod, InsideDistance = CloseAttackDistance } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = JumpSkyPunchDownShockCubeAttackAttackMethod, InsideDistance = 7.5f } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = FlashSelfDetonationAttackMethod, OutsideDistance = CloseAttackDistance } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = AccumulatingEnergyPunchAttackMethod } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = ForwardPunchThunderAttackAttackMethod, OutsideDistance = CloseAttackDistance } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = DoublePunchAttackAttackMethod } );
                attackMethods.AddAttackMethodDate( new WeaponAttackMethodDate { AttackMethodAction = PoundTheGroundAttackMethod, InsideDistance = 7.5f } );
                break;
        }

        // FightingStatus is set to the stage number, 1 or 2. ShowWeapon reads this parameter and
        // writes it back when it rebinds the animator.
        if ( CharacterAnimator ) {
            CharacterAnimator.SetFloat( "FightingStatus", stage );
        }

        // 攻击结束;
        AttackEnd();
    }

    /// <summary>
    /// 战斗状态;
    /// </summary>
    protected override void Fighting() {
        // Nothing happens without a target or while actions are blocked. Death sets AllowAction to
        // false, so a dying boss stops here.
        if ( !targetController || !AllowAction ) { return; }

        // 如果目标已经死亡;
        if ( targetController.IsDeath ) {
            // Clearing the target makes the first guard return on every later call until a new
            // target is set.
            targetController = null;

            // 设置待机;
            ResetToIdle();
            return;
        }

        // 如果允许改变方向则朝向目标;
        if ( isAllowChangeDirection ) { FaceToTarget( (Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking ); }

        // 如果正在攻击返回;
        if ( isAttacking ) { return; }

        // 如果已经初始化攻击方法;
        if ( attackMethods != null && attackMethods.AttackMethodDateList.Count > 0 ) {
            // 开始倒计时执行一次;
            ToolExpand.TimeExpand.StartCountdownTiming( this, this, "Attack", AttackIntervalTime, 0, () => {
                // The countdown is keyed "Attack" on this object and waits AttackIntervalTime. Its
                // trailing predicate requires AllowAction, no hurt or death animation and no stun.
                // AllowAction is checked again here because the callback runs later than the
                // scheduling.
                if ( !AllowAction ) { return; }

                // 进入攻击流程;
                WeaponAttackMethodDate weaponAttackMethodDate = RandomWeaponAttackMethod( attackMethods );
                // 循环次数，当前如果随机到的数据符合，则直接跳出循环;
                int count = 25;

                // 如果随机出来的攻击方法需要的条件不满足，或者与前一次攻击方法相同（除非恰巧没有其他攻击方法可选择），则重新随机获取;
                // 如果两者都不允许连续攻击，则也重新获取;
                while ( weaponAttackMethodDate.InsideDistance != 0.0f || weaponAttackMethodDate.OutsideDistance != 0.0f
                    || ( lastAttackMethodDate != null
                      && ( lastAttackMethodDate.Equals( weaponAttackMethodDate ) || ( lastAttackMethodDate.IsNotAllowContinuous && weaponAttackMethodDate.IsNotAllowContinuous ) ) ) ) {
                    // The loop is entered only when the draw has a distance rule, or repeats the
                    // last attack (by Equals, or both entries flagged IsNotAllowContinuous). An
                    // unconstrained, non-repeating draw skips it entirely. Each pass spends one of
                    // 25 tries, so at most 24 rerolls happen; then the break keeps whatever was
                    // drawn last, even if it still fails a test.
                    count--;
                    if ( count <= 0 ) { break; }

                    // 如果与前一次攻击方法相同;
                    if ( lastAttackMethodDate != null && ( lastAttackMethodDate.Equals( weaponAttackMethodDate ) || ( lastAttackMethodDate.IsNotAllowContinuous && weaponAttackMethodDate.IsNotAllowContinuous ) ) ) {
                        // A repeat is rejected before any range test, so a repeated draw never
                        // reaches the distance checks below.
                        weaponAttackMethodDate = RandomWeaponAttackMethod( attackMethods );
                        continue;
                    }

                    // Only horizontal distance counts. Vertical separation, such as a target far
                    // above the boss, is ignored by every range rule below.
                    float distanceX = Mathf.Abs( transform.position.x - targetController.transform.position.x );

                    // InsideDistance小于0表示为后方没有墙则可以使用;
                    if ( weaponAttackMethodDate.InsideDistance < 0.0f ) {
                        // This casts from the body backwards (−right) for |InsideDistance| units,
                        // which is 10 for the back jump, against SceneObjectLayer. The empty
                        // branch accepts the draw when nothing is hit or the hit is not tagged
                        // Wall, so only a Wall close behind the boss causes a reroll. A negative
                        // value also skips the range test in the else-if.
                        if ( !Physics.Raycast( new Ray( BodyDirection.position, -BodyDirection.right ), out RaycastHit hit, Mathf.Abs( weaponAttackMethodDate.InsideDistance ), LayerMask.GetMask( "SceneObjectLayer" ) )
                            || !hit.transform.CompareTag( "Wall" ) ) { }
                        else {
                            weaponAttackMethodDate = RandomWeaponAttackMethod( attackMethods );
                            continue;
                        }
                    }
                    else if ( weaponAttackMethodDate.InsideDistance > 0.0f && distanceX > weaponAttackMethodDate.InsideDistance ) {
                        // A positive InsideDistance is a maximum range. At 12 units away, both the
                        // 7.5 throw-teleport and the 10-limited attacks are rerolled; at 6 units,
                        // both pass.
                        weaponAttackMethodDate = RandomWeaponAttackMethod( attackMethods );
                        continue;
                    }

                    // A positive OutsideDistance is a minimum range. A target 8 units away rejects
                    // the stage-one sand whirlwind and flash attack (limit 10), while a target 12
                    // away keeps them.
                    if ( weaponAttackMethodDate.OutsideDistance > 0.0f && distanceX < weaponAttackMethodDate.OutsideDistance ) {
                        weaponAttackMethodDate = RandomWeaponAttackMethod( attackMethods );
                        continue;
                    }

                    // 如果随机到后跳，则攻击距离如果限制了则进行下次随机;
                    if ( weaponAttackMethodDate.AttackMethodAction == BackJumpAttackMethod && distanceX > 5.0f ) {
                        weaponAttackMethodDate = RandomWeaponAttackMethod( attackMethods );
                        continue;
                    }

                    // Reaching this point means every test passed, so the draw is kept.
                    break;
                }

                // The chosen entry is stored as both current and last, so the next draw compares
                // against it. This happens before the null check, so a null draw also clears the
                // memory of the previous attack.
                currentAttackMethodDate = weaponAttackMethodDate;

                // 存储当前随机的当作上一次随机到的设置;
                lastAttackMethodDate = currentAttackMethodDate;

                // 攻击方法为空，表示没有可用的方法;
                if ( currentAttackMethodDate == null ) { return; }

                // These flags lock the boss for the attack. isAttacking makes Fighting return
                // before scheduling again, and isAllowChangeDirection stops it turning toward the
                // target. This class never sets isAttacking back to false itself.
                isAttacking = true;
                isAllowChangeDirection = false;
                noForceDirection = 0.0f;
                // defaultAttackTime is zeroed and AttackIntervalTime is redrawn for the next
                // countdown as initialAttackIntervalTime plus or minus half of it. For an initial
                // value of 2, the next wait lies between 1 and 3 seconds.
                allowBreakAnimation = false;

                // 设置默认的攻击时间;
                defaultAttackTime = 0.0f;

                // 计算初始化间隔加上随机偏差;
                AttackIntervalTime = initialAttackIntervalTime + Random.Range( -initialAttackIntervalTime / 2.0f, initialAttackIntervalTime / 2.0f );

                // 随机获取一个攻击方法，执行对应攻击方法的Action，如果没有则AttackEnd();
                currentAttackMethodDate.AttackMethodAction?.Invoke();
            }, null, () => AllowAction && !CurrentAnimationStatus.IsInEnumParams( CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡 ) && !IsCurrentInCharacterEffectStatus( CharacterEffectStatusEnum.晕眩 ), null, null, defaultAttackTime );
        }
    }

    /// <summary>
    /// 死亡事件;
    /// </summary>
    protected override void Death() {
        // 重置局部时间;
        PartialTimeRestart();

        // Blocking actions first stops Fighting and the pending attack callback, since both check
        // AllowAction.
        AllowAction = false;

        // 设置刚体的速度为原点;
        rb.velocity = Vector3.zero;
        // 切换刚体重力可用;
        rb.useGravity = true;

        // 移除计时器;
        ToolExpand.TimeExpand.RemoveDictionaryKey( this );

        // 移除列表中是为该对象的UI;
        BaseSingleManage<UIManage>.Instance.RemoveDictionaryKey( transform );

        // 销毁时将列表中所有元素进行归还;
        if ( ExistCreateEffectList != null ) {
            // This pops from the end until the list is empty. It terminates only because each
            // PushPool takes the effect out of ExistCreateEffectList; otherwise Count would never
            // fall.
            while ( ExistCreateEffectList.Count > 0 ) { ExistCreateEffectList[ExistCreateEffectList.Count - 1].PushPool(); }
        }

        // 移除可能存在的以该对象为Master的音源;
        AudioSource masterAudioSource = SoundManage.Instance.GetGameObjectAudioSource( gameObject );
        // The audio source found for this object is stopped; if the lookup returns none, nothing
        // is stopped.
        if ( masterAudioSource ) { masterAudioSource.Stop(); }

        // 播放死亡动画;
        switch ( stage ) {
            // Stage one does not end the fight. The weapon is hidden, the ChangeStage state
            // restarts from its first frame (normalized time 0) and the transition effect is
            // spawned. ChangeToStageTwo is the method that raises stage to 2 and reinitializes.
            case 1:
                HideWeapon();
                CharacterAnimator.Play( "Base Layer.ChangeStage", 0, 0.0f );

                // 生成阶段二切换特效;
                CreateChangeToStageTwoEffect();
                break;
            // Stage two is the real death. Enemy save data is cleared, exiting with a save is
            // allowed and the game file is written, all before the death animation starts.
            case 2:
                BaseSingleManage<EnemyManage>.Instance.ClearEnemySaveFileDataDictionary();
                // 切换允许退出保存游戏;
                BaseSingleManage<GameManage>.Instance.SetAllowExitSaveGame( true );
                // 保存当前游戏文件;
                FileManage.Instance.SaveGameDataFile();
                PlayDeathAnimation();
                break;

        }

        // 显示加载遮罩;
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel( 1.0f,
                                                                                0.8f,
                                                                                null,
                                                                                true );

        //设置跟随目标为自身;
        CameraManage.Instance.SetFollowTarget( transform, false );

        // 播放Boss死亡遮罩音效;
        SoundManage.Instance.CreateCommonGameObjectSoundAsync( SoundTypeEnum.特效音效, transform.position, "Environment/EnemyBossDeathLoadingMask", null, ( AudioSource audioSource ) => {
            // The sound may arrive with no source, and the check avoids calling Play on a missing
            // one; every sound callback in this class uses the same guard.
            if ( !audioSource ) { return; }

            audioSource.Play();
        } );
    }

    /// <summary>
    /// 解锁穿戴道具;
    /// </summary>
    protected override void UnlockWearItem() {
        // The base unlock runs on every kill. The extra reward below is granted only when
        // PlayLoopCount equals exactly 2, not on later loops.
        base.UnlockWearItem();

        // 存档次数为2次，则第一次击杀时赠送符文剑饰品;
        if ( FileManage.IsExistInstance
         && FileManage.Instance.CurrentSaveGameDataFile != null && FileManage.Instance.CurrentSaveGameDataFile.PlayLoopCount == 2 ) {
            // If the item table is null or empty, the lookup is skipped but the file is still
            // saved. If the sword entry is missing or already unlocked, the early return skips the
            // save as well.
            if ( GameManage.Instance.TotalItemData != null && GameManage.Instance.TotalItemData.Count > 0 ) {
                PlayerWearItemDataClass itemData = GameManage.Instance.TotalItemData.Find( ( PlayerWearItemDataClass item ) => item.ItemSceneIconResourcePath == "Prefabs/Item/WeaponItem/RuneKnightSword/Item_SceneIcon_RuneKnightSword" );
                if ( itemData == null || itemData.IsUnlock ) { return; }

                // The flag is set before the panel is requested. The panel gets its name, frame,
                // icon and text only when ShowHidePanel returns a component.
                itemData.IsUnlock = true;
                UI_GetItemPanelController getItemPanel = BaseSingleManage<UIManage>.Instance.ShowHidePanel<UI_GetItemPanelController>( BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_GetItemPanel", true, CanvasUILayerEnum.顶层, null, false );
                if ( getItemPanel ) { getItemPanel.InitGetItemPanel( itemData.ItemName, "NotInstantiate/Images/Icons/OtherIcons/Item_Frame", itemData.ItemUIIconResourcePath, "获得道具，现在可以在初始时选择该道具" ); }
            }

            FileManage.Instance.SaveGameDataFile();
        }
    }

    // 生成阶段二切换特效;
    public void CreateChangeToStageTwoEffect() {
        // This passes null where the other effects pass this, and parents the effect to the boss
        // at zero offset so it follows the body during the change. Event 50 adds a 2-second shake
        // at strength 15, and event 165 adds a 0.15-second shake at strength 55.
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "Effect_ChangeToStageTwo", null, transform.position, Quaternion.identity, ( EffectController effectController ) => {
            effectController.transform.SetParent( transform );
            effectController.transform.localPosition = Vector3.zero;

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 50, () => {
                    CameraManage.Instance.Shake( 2.0f, new Vector3( 15.0f, 15.0f ) );
                } },
                { 165, () => {
                    CameraManage.Instance.Shake( 0.15f, new Vector3( 55.0f, 55.0f ) );
                } },
            } );

            // 播放音效;
            SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "ChangeToStageTwo", ( AudioSource audioSource ) => {
                if ( !audioSource ) { return; }

                audioSource.Play();
            }, true );
        }, false, true );
    }

    // 显示武器;
    public void ShowWeapon() {
        // This does nothing if the Bow child was not found, and in that case the animator is left
        // untouched too.
        if ( weapon ) {
            // Rebind restarts the animator, so FightingStatus is read first and written back
            // afterwards. Direction is set from the rounded facing: 1 when facing right, −1 when
            // facing left. Each caller starts its own CrossFade right after this, from the rebound
            // state.
            weapon.gameObject.SetActive( true );

            // 获取当前战斗状态;
            float fightingStatus = CharacterAnimator.GetFloat( "FightingStatus" );
            // 重置动画;
            CharacterAnimator.Rebind();

            // 设置起始动画参数;
            CharacterAnimator.SetFloat( "Direction", Mathf.RoundToInt( BodyDirection.right.x ) );
            // 设置起始动画参数;
            CharacterAnimator.SetFloat( "FightingStatus", fightingStatus );
        }
    }

    // 隐藏武器;
    public void HideWeapon() {
        // This only deactivates the Bow object. Unlike ShowWeapon it leaves the animator alone, so
        // it does not disturb a running animation.
        if ( weapon ) {
            weapon.gameObject.SetActive( false );
        }
    }

    // 生成阶段二降临自阳特效;
    public void CreateStageTwoEffect() {
        // Unlike the transition effect, this one is created with this as owner and an exist time
        // of −1, and it stays parented to the boss at zero offset. Nothing in this class calls it.
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "Effect_StageTwo", this, transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 设置允许存在时间;
            effectController.SetAllowExistTime( -1.0f );
            // 设置父物体;
            effectController.transform.SetParent( transform );
            // 设置位置;
            effectController.transform.localPosition = Vector3.zero;
        }, false, true );
    }

    // 阶段二切换;
    public void ChangeToStageTwo() {
        // 第一阶段才可以切换至第二阶段;
        if ( stage >= 2 ) { return; }

        // stage must be raised before InitCharacterController, which reads it to choose 1700 base
        // HP, the stage-two attack list and the FightingStatus value.
        stage = 2;

        // Re-running initialization refills HP and toughness, rebuilds attackMethods and calls
        // AttackEnd, but keeps the cached weapon and hand transforms. Afterwards, if the body
        // faces exactly 180° about Y, lastBodyQuaternion is set to identity before
        // ChangeBodyRotation(false, true) turns the body at once.
        InitCharacterController();

        // 如果身体方向完全相反，则设置初始朝向解决问题;
        if ( Quaternion.Angle( BodyDirection.rotation, Quaternion.Euler( 0, 180.0f, 0 ) ) == 0.0f ) { lastBodyQuaternion = Quaternion.Euler( 0, 0, 0 ); }
        // 立即转向身体;
        ChangeBodyRotation( false, true );

        // 过渡遮罩;
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel( 0.8f,
                                                                                1.0f,
                                                                                () => {
                                                                                    // 重设定相机跟随;
                                                                                    CameraManage.Instance.ResetFollowTarget();
                                                                                    // 重设允许玩家行动和事件触发;
                                                                                    PlayerManage.Instance.SetAllowAction( true );
                                                                                    // Player control and boss action are restored only
                                                                                    // inside this mask callback, so neither side acts
                                                                                    // until the mask transition calls it. In the same
                                                                                    // callback the boss re-targets, clears
                                                                                    // IsAvoidBeHurt, shows its UI, zeroes rb.velocity
                                                                                    // and sets rb.useGravity to false.
                                                                                    PlayerManage.Instance.SetAllowInputEvent( true );
                                                                                    // 显示玩家UI;
                                                                                    PlayerManage.Instance.ShowHideUIList( true );

                                                                                    // 设置目标;
                                                                                    SetTarget( targetController );

                                                                                    // 允许行动;
                                                                                    AllowAction = true;
                                                                                    // 切换为允许受伤;
                                                                                    IsAvoidBeHurt = false;
                                                                                    // 显示自身UI;
                                                                                    ShowHideUIList(true);
                                                                                    // 设置角色物体的速度为原点;
                                                                                    rb.velocity = Vector3.zero;
                                                                                    // 切换刚体重力为不可用;
                                                                                    rb.useGravity = false;
                                                                                },
                                                                                true,
                                                                                false,
                                                                                string.Empty,
                                                                                string.Empty,
                                                                                5.0f );
    }

    // 开始Boss战斗;
    public override void StartBossFight() {
        // Every guard must pass or neither the dialogue nor the fight starts. Both managers must
        // exist, and the player must have a PlayerControl and PlayerData.
        if ( !GameManage.IsExistInstance || !PlayerManage.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl || BaseSingleManage<PlayerManage>.Instance.PlayerData == null ) { return; }

        // 创建临时列表;
        List<string> dialogueTextList = new List<string>();

        // The three lines go into the queue in this order, and the queue is handed to the dialogue
        // panel.
        dialogueTextList.Add( "弱肉强食，是原始世界的法则。" );
        dialogueTextList.Add( "你我同是陨石之力的受益者，我不认为破坏陨石是个理智的选择。" );
        dialogueTextList.Add( "哪怕你拥有重铸时间的能力，我也会一次次又一次地击败你。" );

        // 对话队列;
        Queue<string> dialogueTextQueue = new Queue<string>( dialogueTextList );

        // 显示NPC对话面板;
        UIManage.Instance.ShowHidePanelAsync<UI_NPCDialoguePanelController>( UIManage.Instance.Canvas,
                                                                             "Prefabs/UI/UI_NPCDialoguePanel",
                                                                             true,
                                                                             CanvasUILayerEnum.中间层,
                                                                             null,
                                                                             ( UI_NPCDialoguePanelController uic ) => {
                                                                                 // base.StartBossFight is reached only through the
                                                                                 // panel's callBack, shown 7 units above the boss. If
                                                                                 // the panel component is null, this return skips it
                                                                                 // and the fight does not start.
                                                                                 if ( !uic ) { return; }

                                                                                 // 开始独白;
                                                                                 uic.InitNPCDialoguePanel( showPosition: transform.position + Vector3.up * 7.0f,
                                                                                                           dialogueTextQueue: dialogueTextQueue,
                                                                                                           autoTime: 0.0f,
                                                                                                           callBack: () => {
                                                                                                               // 开始战斗;
                                                                                                               base.StartBossFight();
                                                                                                           } );
                                                                             },
                                                                             false );
    }

    /// <summary>
    /// 后跳方法;
    /// </summary>
    private void BackJumpAttackMethod() {
        // This hides the weapon and cross-fades into BackJump; no movement is applied here.
        // Fighting picks it only when no Wall lies within 10 units behind and the target is within
        // 5.
        Debug.Log( "后跳" );

        // 隐藏武器;
        HideWeapon();

        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.BackJump", 0.25f );
    }

    /// <summary>
    /// 普通攻击落剑方法;
    /// </summary>
    private void NormalAttackFallingSwordsAttackMethod() {
        // The weapon stays hidden while MoveToCloseRangeAttack closes to 7.5 units. It is shown
        // again only in the arrival callback, right before the animation starts.
        Debug.Log( "普通攻击落剑" );

        // 进入近身攻击，移动需要的距离;
        HideWeapon();
        MoveToCloseRangeAttack( 7.5f, () => {
            // 显示武器;
            ShowWeapon();

            CharacterAnimator.CrossFadeInFixedTime( "Base Layer.NormalAttackFallingSwords", 0.25f );
        } );
    }

    /// <summary>
    /// Spawns the main slash plus a follow-up. The slash prefab is chosen by facing; its event 0
    /// opens the hitbox and schedules a diagonal line of falling swords, and event 15 closes the
    /// hitbox. Nothing in this class calls this method.
    /// </summary>
    public void CreateNormalAttackFallingSwordsEffect() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "NormalAttackFallingSwords", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );

        // Knockback, shake time and shake strength are passed to OpenClosedCollider when the
        // hitbox opens; the other melee effects use the same 10, 0.15 and 10×10 values.
        Vector3 attackForce = new Vector3( 10.0f, 0.0f );

        float cameraShakeTime = 0.15f;
        Vector3 cameraShakeStrength = Vector2.one * 10.0f;

        // 生成一个特效;
        string effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_NormalAttackFallingSwords_NormalAttack" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
        // Damage is 25 + (AtMapIndex − 1) × 25 × AdditionalAttackPowerPercentage. With AtMapIndex
        // 6 and a percentage of 0.2, that is 25 + 5 × 25 × 0.2 = 50. The same pattern with 20 or
        // 30 as the base is used throughout.
        ToolExpand.CreateEffect( effectPreabsPath, this, transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            effectController.transform.SetParent( transform );
            // The position is set after parenting and flattened to z = 0 by the Vector2 cast, so
            // the effect sits at the boss's x and y.
            effectController.transform.position = (Vector2)transform.position;

            // 设置伤害;
            effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 0, () => {
                    // 打开碰撞并且播放音效;
                    effectController.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );

                    // 间隔距离;
                    float intervalDistanceX = 10.0f;
                    // Swords are placed 10 apart in x, each 3.5 lower than the one before, and
                    // spawned 0.1 seconds apart.
                    float intervalDistanceY = 3.5f;
                    // createPositionX starts 5 ahead of the boss, and createDirectionX is where a
                    // run of createCount × 10 = 40 units would end. If that end leaves the camera
                    // limits, the start is moved so the run fits. Example: facing left from x = 0
                    // with a left limit of −30, the end −45 is past the limit, so the start
                    // becomes −30 + 40 = 10 and swords fall at 10, 0, −10 and so on.
                    float intervalTime = 0.1f;

                    // 创建几个特效;
                    int createCount = 4;
                    // 方向;
                    float direction = BodyDirection.right.x;
                    // 生成X坐标;
                    float createPositionX = transform.position.x + direction * 5.0f;
                    // 生成X方向;
                    float createDirectionX = createPositionX + createCount * intervalDistanceX * direction;
                    // 超出可边缘范围则取边缘值;
                    if ( createDirectionX < CameraManage.Instance.LimitRangePosition.RangeLeft.x ) { createPositionX = CameraManage.Instance.LimitRangePosition.RangeLeft.x + createCount * intervalDistanceX; }
                    else if ( createDirectionX > CameraManage.Instance.LimitRangePosition.RangeRight.x ) { createPositionX = CameraManage.Instance.LimitRangePosition.RangeRight.x - createCount * intervalDistanceX; }
                    // 生成Y坐标，如果脚下有足够距离的平面，以该Y坐标为参考;
                    float createPositionY = transform.position.y;
                    // The drop height is measured from the ground hit under the boss when there is
                    // one, else from the boss's own y, and then raised by 20. Successive swords
                    // start 20, 16.5, 13 and so on above that base.
                    if ( groundHitInfo.transform ) { createPositionY = groundHitInfo.point.y; }
                    // 基础Y坐标，后续会减去偏移量;
                    createPositionY += 20.0f;
                    // 生成角度;
                    Quaternion createRotation = BodyDirection.rotation * Quaternion.AngleAxis( -55.0f, Vector3.forward );
                    // 间隔生成落剑;
                    ToolExpand.TimeExpand.StartCountdownTiming( this, this, "CreateNormalAttackFallingSwordsEffect", intervalTime, createCount, () => {
                        // 继续生成特效;
                        effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_FallingSword";
                        // The timer callback captures createPositionX, createPositionY and
                        // effectPreabsPath and changes them after each spawn, so each tick uses
                        // the values the previous tick left. Each sword is tilted −55° about Z
                        // from the body rotation and pushed 35 along its own right when its event
                        // 0 fires.
                        ToolExpand.CreateEffect( effectPreabsPath, this, new Vector3( createPositionX, createPositionY ), createRotation, ( EffectController ec_FallingSword ) => {
                            // 添加事件;
                            ec_FallingSword.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                                { 0, () => {
                                    // Damage is set when event 0 fires rather than at creation,
                                    // immediately before the hitbox opens.
                                    ec_FallingSword.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );
                                    ec_FallingSword.OpenClosedCollider( true, true );
                                    ec_FallingSword.AddForce( 35.0f * ec_FallingSword.transform.right );
                                } },
                            } );
                        }, false, true );

                        // 赋值X坐标;
                        createPositionX += direction * intervalDistanceX;
                        // 赋值Y坐标;
                        createPositionY -= intervalDistanceY;
                    }, null, null, null, null, intervalTime );
                } },
                { 15, () => {
                    // 关闭碰撞;
                    effectController.OpenClosedCollider( false, true );
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// 二连击突刺方法;
    /// </summary>
    private void DoubleAttackForwardStabAttackMethod() {
        // Same move-in pattern as the falling swords, but the boss stops at 5 units.
        Debug.Log( "二连击突刺" );

        // 进入近身攻击，移动需要的距离;
        HideWeapon();
        MoveToCloseRangeAttack( 5.0f, () => {
            // 显示武器;
            ShowWeapon();

            CharacterAnimator.CrossFadeInFixedTime( "Base Layer.DoubleAttackForwardStab", 0.25f );
        } );
    }

    /// <summary>
    /// Only the sound lives here; CreateDoubleAttackForwardStabEffect spawns the hits, one per
    /// index.
    /// </summary>
    public void CreateDoubleAttackForwardStabSound() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "DoubleAttackForwardStab", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    /// <summary>
    /// attackIndex 1 and 2 select the A and B slashes, mirrored by facing. Index 3 selects the C
    /// stab, which uses the body rotation instead of a left or right prefab. Any other index leaves
    /// the path empty and returns before anything is spawned.
    /// </summary>
    public void CreateDoubleAttackForwardStabEffect( int attackIndex ) {
        // 起始生成碰撞帧;
        int startColliderFrame = 0;
        // 结束生成碰撞帧;
        int endColliderFrame = 0;
        // 击退力度;
        Vector3 attackForce = Vector3.zero;

        float cameraShakeTime = 0.0f;
        // negativeInfinity survives only for an unknown index, which returns before the value
        // could be used.
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        // 生成角度;
        Quaternion createAngle = Quaternion.identity;
        // 特效资源路径;
        string effectPreabsPath = string.Empty;
        switch ( attackIndex ) {
            // 生成A攻击特效;
            case 1:
                effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_DoubleAttackForwardStab_AttackA" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
                startColliderFrame = 0;
                endColliderFrame = 8;
                attackForce = new Vector3( 10.0f, 0.0f );

                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10.0f;
                break;
            // 生成B攻击特效;
            case 2:
                effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_DoubleAttackForwardStab_AttackB" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
                startColliderFrame = 0;
                endColliderFrame = 7;
                attackForce = new Vector3( 10.0f, 0.0f );

                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10.0f;
                break;
            // 生成C攻击特效;
            case 3: {
                    // The C stab keeps its hitbox open from 1 to 25, far longer than the 0–8 and
                    // 0–7 windows of A and B.
                    effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_DoubleAttackForwardStab_AttackC";
                    startColliderFrame = 1;
                    endColliderFrame = 25;
                    attackForce = new Vector3( 10.0f, 0.0f );

                    cameraShakeTime = 0.15f;
                    cameraShakeStrength = Vector2.one * 10.0f;

                    createAngle = BodyDirection.rotation;
                    break;
                }
        }

        // 没有则不生成;
        if ( string.IsNullOrEmpty( effectPreabsPath ) ) { return; }
        // The frames are copied into the closure. All three cases have different start and end
        // frames, so the event branch runs for every index that reaches this point.
        ToolExpand.CreateEffect( effectPreabsPath, this, transform.position, createAngle, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            // At the end frame the effect is unparented, so the rest of it stays where the hit
            // happened instead of following the boss.
            effectController.transform.position = (Vector2)transform.position;

            // 如果不相同才添加事件;
            if ( startColliderFrame != endColliderFrame ) {
                // 设置伤害;
                effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

                // 添加事件;
                effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                    { startColliderFrame, () => {
                        // 打开碰撞并且播放音效;
                        effectController.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );
                    } },
                    { endColliderFrame, () => {
                        // 关闭碰撞;
                        effectController.OpenClosedCollider( false, true );
                        // 清除继承操作;
                        effectController.transform.SetParent( null );
                    } },
                } );
            }
        }, false, true );
    }

    /// <summary>
    /// 普通攻击投掷剑瞬移方法;
    /// </summary>
    private void NormalAttackThrowSwordTeleportAttackMethod() {
        // This shows the weapon and starts the NormalAttack sub-state. The throw and teleport come
        // later through CreateNormalAttackThrowSwordTeleportThrowSwordTeleportEffect, which plays
        // the ThrowSwordTeleport sub-state on landing.
        Debug.Log( "普通攻击投掷剑瞬移" );

        // 显示武器;
        ShowWeapon();

        // 显示完整攻击方法;
        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.NormalAttackThrowSwordTeleport.NormalAttack", 0.25f );
    }

    /// <summary>
    /// Same slash pattern as the other melee hits, with the hitbox open from event 1 to 8.
    /// </summary>
    public void CreateNormalAttackThrowSwordTeleportNormalAttackEffect() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "NormalAttackThrowSwordTeleport_NormalAttack", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );

        Vector3 attackForce = new Vector3( 10.0f, 0.0f );
        float cameraShakeTime = 0.15f;
        Vector3 cameraShakeStrength = Vector2.one * 10.0f;

        // 生成一个特效;
        string effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_NormalAttackThrowSwordTeleport_NormalAttack" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
        ToolExpand.CreateEffect( effectPreabsPath, this, transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            effectController.transform.position = (Vector2)transform.position;

            // 设置伤害;
            effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 1, () => {
                    // 打开碰撞;
                    effectController.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );
                } },
                { 8, () => {
                    // 关闭碰撞;
                    effectController.OpenClosedCollider( false, true );
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// This is skipped when the boss is dead or stunned, since it hides the body and moves the
    /// boss.
    /// </summary>
    public void CreateNormalAttackThrowSwordTeleportThrowSwordTeleportEffect() {
        // 如果已经死亡或者眩晕;
        if ( CurrentAnimationStatus.IsInEnumParams( CharacterAnimationStatusEnum.死亡 ) || IsCurrentInCharacterEffectStatus( CharacterEffectStatusEnum.晕眩 ) ) { return; }

        // 隐藏实体和碰撞;
        ShowHideRigidbodyCollider( false );

        // 生成传送起始消失特效;
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_Teleport" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
        // The sequence runs in steps. Body and collider are hidden, and the start effect hides the
        // body at its event 15. A sword is thrown along the facing; at the sword's event 50 it
        // stops, and a teleport end effect appears at its x on the ground. At that effect's event
        // 20 the boss moves there, reappears and plays the ThrowSwordTeleport sub-state.
        ToolExpand.CreateEffect( effectPreabsPath, this, transform.position, Quaternion.identity, ( EffectController ec_TeleportStart ) => {
            // 播放音效;
            SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, ec_TeleportStart.gameObject, soundResourcesPrefabsPath + "TeleportStart", ( AudioSource audioSource ) => {
                if ( !audioSource ) { return; }

                audioSource.Play();
            }, true );

            // 添加事件;
            ec_TeleportStart.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                {15, () => {
                    // 隐藏身体;
                    ShowHideBody( false );
                }},
            } );

            // 生成投掷长剑对象;
            effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_FallingSword";
            // The sword starts one unit in front of the body at z = 0. Because it uses the body
            // rotation, it flies 25 along the facing.
            Vector3 createPosition_FallingSword = (Vector2)( BodyDirection.position + BodyDirection.right );
            ToolExpand.CreateEffect( effectPreabsPath, this, createPosition_FallingSword, BodyDirection.rotation, ( EffectController ec_FallingSword ) => {
                // Thrown-sword damage uses a base of 20: 20 + 5 × 20 × percentage.
                ec_FallingSword.SetHurtValue( 20.0f + ( AtMapIndex - 1 ) * 20 * CharacterData.AdditionalAttackPowerPercentage );
                ec_FallingSword.OpenClosedCollider( true, true );
                ec_FallingSword.AddForce( 25.0f * ec_FallingSword.transform.right );

                // 添加事件;
                ec_FallingSword.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                    { 50, () => {
                        // Stopping the sword fixes its x, which becomes the teleport destination.
                        // The y comes from the ground under the boss, or from the boss's y if
                        // there is no ground hit.
                        ec_FallingSword.rb.velocity = Vector3.zero;

                        // 生成传送结束位置;
                        Vector3 createPosition_TeleportEnd = new Vector3( ec_FallingSword.transform.position.x, transform.position.y );
                        if ( groundHitInfo.transform ) { createPosition_TeleportEnd.y = groundHitInfo.point.y; }
                        // 生成传送结束消失特效;
                        effectPreabsPath = loadResourcesPrefabsPath + "Effect_Teleport" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
                        // The destination is already copied into createPosition_TeleportEnd, so
                        // returning the sword to the pool right after this request does not move
                        // the landing point.
                        ToolExpand.CreateEffect( effectPreabsPath, this, createPosition_TeleportEnd, Quaternion.identity, ( EffectController ec_TeleportEnd ) => {
                            // 播放音效;
                            SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, ec_TeleportEnd.gameObject, soundResourcesPrefabsPath + "TeleportEnd", ( AudioSource audioSource ) => {
                                if ( !audioSource ) { return; }

                                audioSource.Play();
                            }, true );

                            // 添加事件;
                            ec_TeleportEnd.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                                { 20, () => {
                                    // 设置自身位置;
                                    transform.position = createPosition_TeleportEnd;

                                    // 显示身体;
                                    ShowHideBody(true);

                                    // 显示完整攻击方法;
                                    CharacterAnimator.CrossFadeInFixedTime( "Base Layer.NormalAttackThrowSwordTeleport.ThrowSwordTeleport", 0.25f );
                                } },
                            } );
                        }, false, true );

                        // 归还对象;
                        ec_FallingSword.PushPool();
                    } },
                } );

                // 添加碰撞戳事件，仅测试范围碰撞体;
                ec_FallingSword.AddOnTriggerEnterCallBack( "Enter_Wall", ( Collider other ) => {
                    // A Wall stops the sword and snaps it onto the wall, so the destination never
                    // lies beyond a wall. The Stay callback repeats this while the sword remains
                    // inside a wall trigger.
                    if ( other.transform.CompareTag( "Wall" ) ) {
                        // 设置角色物体的速度为原点;
                        ec_FallingSword.rb.velocity = Vector3.zero;
                        // 设置物体位置;
                        ec_FallingSword.transform.SetTransformOnGroundWallCeiling( other );
                    }
                } );

                // 添加碰撞戳事件，仅测试范围碰撞体;
                ec_FallingSword.AddOnTriggerStayCallBack( "Stay_Wall", ( Collider other ) => {
                    if ( other.transform.CompareTag( "Wall" ) ) {
                        // 设置角色物体的速度为原点;
                        ec_FallingSword.rb.velocity = Vector3.zero;
                        // 设置物体位置;
                        ec_FallingSword.transform.SetTransformOnGroundWallCeiling( other );
                    }
                } );
            }, false, true );
        }, false, true );
    }

    /// <summary>
    /// 跳上空中聚能落地震击方法;
    /// </summary>
    private void JumpUpSkyCollectEnergyDownShockAttackMethod() {
        // This shows the weapon and starts the animation. The lift, charge, bullet ring and
        // landing shock are separate public methods below.
        Debug.Log( "跳上空中聚能落地震击" );

        // 显示武器;
        ShowWeapon();

        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.JumpUpSkyCollectEnergyDownShock", 0.25f );
    }

    /// <summary>
    /// Lifts the boss 12.5 straight up in fixed steps. Nothing in this method sets rb.useGravity
    /// back to true.
    /// </summary>
    public void JumpUpSkyCollectEnergyDownShockMove() {
        // 跳跃距离;
        float distance = 12.5f;
        Vector3 originalPosition = transform.position;
        // The timer gets interval 0 and count −1. Each tick sets rb.useGravity false, zeroes the y
        // of rb.velocity and lifts the boss by 2.5. The trailing predicate tests whether 12.5 has
        // been covered from the start, and the second callback places the boss exactly 12.5 above
        // the start, which also restores the start x. Five lifts of 2.5 reach 12.5.
        ToolExpand.TimeExpand.StartCountdownTiming( this, this, "JumpUpSkyCollectEnergyDownShockMove", 0.0f, -1, () => {
            rb.useGravity = false;
            rb.velocity = new Vector3( rb.velocity.x, 0.0f );

            transform.position += 2.5f * Vector3.up;
        }, () => {
            transform.position = originalPosition + distance * Vector3.up;
        }, null, () => Vector3.Distance( originalPosition, transform.position ) >= distance );
    }

    public void CreateJumpUpSkyCollectEnergyDownShockSound() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "JumpUpSkyCollectEnergyDownShock", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    /// <summary>
    /// Parents a charge effect to the boss, turned to the body direction. At its event 10, a ring
    /// of bullets converges on a point behind and above the boss.
    /// </summary>
    public void CreateJumpUpSkyCollectEnergyDownShockCollectEnergyEffect() {
        // 生成聚能特效;
        string effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_JumpUpSkyCollectEnergyDownShock_CollectEnergy";
        ToolExpand.CreateEffect( effectPreabsPath, this, transform.position, Quaternion.identity, ( EffectController ec_CollectEnergy ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( ec_CollectEnergy );

            // 设置座位自身的子物体，并且设定位置无偏移;
            ec_CollectEnergy.transform.SetParent( transform );
            ec_CollectEnergy.transform.position = (Vector2)transform.position;
            ec_CollectEnergy.transform.rotation = BodyDirection.rotation;

            // 添加事件;
            ec_CollectEnergy.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 10, () => {
                    // 计算生成起点;
                    Vector3 endPosition = (Vector2)( BodyDirection.position + BodyDirection.right * -1.0f + Vector3.up * 1.75f );

                    // 随机一个实际偏移;
                    float randomOffset = Random.Range( 0.0f, 360.0f );
                    // 生成员半径;
                    float createRadius = 75.0f;
                    // endPosition is one unit behind the body and 1.75 up, flattened to z = 0.
                    // With radius 75 and 30° spacing, count = round(360 / 30) = 12 bullets, and a
                    // random 0–360° offset rotates the whole ring each time.
                    float angle = 30.0f;
                    int count = Mathf.RoundToInt( 360.0f / angle );

                    // Each bullet starts on the circle, rotated to aim at endPosition, so all
                    // twelve fly inward. For each one, a warning effect with the same rotation is
                    // placed at endPosition.
                    for ( int i = 0; i < count; i++ ) {
                        // 计算旋转;
                        Quaternion quaternion = Quaternion.AngleAxis( randomOffset + i * angle, Vector3.forward );
                        // 获取位置;
                        Vector3 startPosition = endPosition + quaternion * Vector3.right * createRadius;
                        // 生成旋转角度;
                        Quaternion createQuaternion = Quaternion.AngleAxis( ToolExpand.ClampAngle( endPosition - startPosition, Vector3.right, Vector3.forward ), Vector3.forward );

                        // 生成一个警告子弹特效;
                        effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_JumpUpSkyCollectEnergyDownShock_BulletWarning";
                        ToolExpand.CreateEffect( effectPreabsPath, this, endPosition, createQuaternion, null, false, true );

                        // 生成一个子弹特效;
                        effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_Bullet";
                        ToolExpand.CreateEffect( effectPreabsPath, this, startPosition, createQuaternion, ( EffectController ec_Bullet ) => {
                            ec_Bullet.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );
                            ec_Bullet.OpenClosedCollider( true, true );

                            // 设置子弹发射后不受重力影响;
                            ec_Bullet.rb.useGravity = false;

                            // 添加速度;
                            ec_Bullet.AddForce( ec_Bullet.transform.right * 100.0f );

                            // The dot product of the bullet's right with the vector to endPosition
                            // drops to zero or below once the bullet reaches or passes that point.
                            // At that moment the bullet is returned to the pool; with
                            // ec_Bullet.rb.useGravity false, it travels in a straight line until
                            // then.
                            ec_Bullet.SetUpdateCallBack(() => {
                                // 判断当前角色朝向，如果已经达到玩家上方则销毁;
                                if ( Vector3.Dot( ec_Bullet.transform.right, endPosition - ec_Bullet.transform.position ) <= 0.0f ) { ec_Bullet.PushPool(); }
                            });
                        }, false, true );
                    }
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// The shock sits on the ground under the boss, or at the boss's y. It drives Colliders[0] from
    /// event 0 to 15 and Colliders[1] from 20 to 35 directly, so the prefab needs at least two
    /// colliders; each is made a trigger when enabled.
    /// </summary>
    public void CreateJumpUpSkyCollectEnergyDownShockDownShockEffect() {
        Vector3 createPosition = (Vector2)transform.position;
        if ( groundHitInfo.transform ) { createPosition.y = groundHitInfo.point.y; }

        // 生成落地震击特效;
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "StageOne/Effect_JumpUpSkyCollectEnergyDownShock_DownShock", this, createPosition, Quaternion.identity, ( EffectController effectController ) => {
            // 设置伤害;
            effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 0, () => {
                    // 打开伤害碰撞器;
                    effectController.Colliders[0].enabled = true;
                    effectController.Colliders[0].isTrigger = true;
                } },
                { 15, () => {
                    // 关闭伤害碰撞器;
                    effectController.Colliders[0].enabled = false;
                } },

                { 20, () => {
                    // 打开伤害碰撞器;
                    effectController.Colliders[1].enabled = true;
                    effectController.Colliders[1].isTrigger = true;
                } },
                { 35, () => {
                    // 关闭伤害碰撞器;
                    effectController.Colliders[1].enabled = false;
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// 剑引力吸附落雷攻击方法;
    /// </summary>
    private void SwordAdsorptionThunderAttackAttackMethod() {
        // This shows the weapon and starts the animation. The pull, scatter balls and thunder are
        // separate public steps.
        Debug.Log( "剑引力吸附落雷攻击" );

        // 显示武器;
        ShowWeapon();

        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.SwordAdsorptionThunderAttack", 0.25f );
    }

    public void CreateSwordAdsorptionThunderAttackSound() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SwordAdsorptionThunderAttack", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    /// <summary>
    /// Parents a pull field to the boss along its facing, with the hitbox open from event 10 to 65.
    /// </summary>
    public void CreateSwordAdsorptionThunderAttackSwordAdsorptionEffect() {
        // 生成引力吸附特效;
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "StageOne/Effect_SwordAdsorptionThunderAttack_SwordAdsorption", this, transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            effectController.transform.position = (Vector2)transform.position;
            effectController.transform.rotation = BodyDirection.rotation;

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 10, () => {
                    // 打开伤害碰撞器;
                    effectController.OpenClosedCollider( true, true );
                } },
                { 65, () => {
                    // 关闭伤害碰撞器;
                    effectController.OpenClosedCollider( false, true );
                } },
            } );

            // While a hurtable player stays in the trigger, each callback nudges it 0.1 toward a
            // point 2.5 ahead of the effect. Example: with that point at x = 7.5 and the player at
            // 10, sign(−2.5) = −1 gives a step of −0.1. Mathf.Sign returns 1 for 0, so a player
            // exactly on the point is nudged +0.1.
            effectController.AddOnTriggerStayCallBack( "Stay_Player", ( Collider other ) => {
                if ( other.transform.tag == "Player" ) {
                    PlayerController playerController = other.GetComponent<PlayerController>();
                    if ( !playerController || playerController.IsNotBeHurt ) { return; }

                    // 吸附玩家角色;
                    float damping = Mathf.Sign( ( effectController.transform.position + BodyDirection.right * 2.5f ).x - playerController.transform.position.x );
                    float distance = 0.1f;
                    playerController.transform.position += distance * damping * Vector3.right;
                }
            } );
        }, false, true );
    }

    /// <summary>
    /// Six balls fire from 2.5 ahead of the boss on fixed world angles about Z, not mirrored by
    /// facing. The step between balls is startAngle = 160 / 5 = 32, and the first is offset by
    /// intervalAngle = 160 / 6 ≈ 26.67. That gives about 26.7°, 58.7°, 90.7°, 122.7°, 154.7° and
    /// 186.7°.
    /// </summary>
    public void CreateSwordAdsorptionThunderAttackScatterBallEffect() {
        // 创建若干个小球直线形状，小球数量;
        int ballCount = 6;
        // 起始角度;
        float angleRange = 160.0f;
        // 起始偏移角度;
        float startAngle = angleRange / ( ballCount - 1 );
        // 间隔偏移角度，保证第一个球是从偏移的方向发射;
        float intervalAngle = angleRange / ballCount;
        // 生成位置;
        Vector3 createBallPosition = (Vector2)( transform.position + BodyDirection.right * 2.5f );
        // 资源路径;
        string effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_SwordAdsorptionThunderAttack_Ball";
        for ( int i = 0; i < ballCount; i++ ) {
            // 生成旋转;
            Quaternion createAngle = Quaternion.AngleAxis( intervalAngle + i * startAngle, Vector3.forward );

            // 生成;
            ToolExpand.CreateEffect( effectPreabsPath, this, createBallPosition, createAngle, ( EffectController effectController ) => {
                // 设置伤害;
                effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );
                // 打开碰撞器
                effectController.OpenClosedCollider( true, true );
                // 添加速度
                effectController.AddForce( effectController.transform.right * 25.0f );
            }, false, true );
        }
    }

    /// <summary>
    /// Places 3 × 2 strikes symmetric about a point 2.5 ahead of the boss, at that point's y rather
    /// than the ground. (2 × row − 1) is −1 or +1 and the offset is 5 + 10 × single, so strikes
    /// land at ±5, ±15 and ±25.
    /// </summary>
    public void CreateSwordAdsorptionThunderAttackThunderAttackEffect() {
        // 生成雷击特效每排生成数量，生成行数;
        int thunderPosition_Single_Count = 3;
        int thunderPosition_Row_Count = 2;
        // 起始左右生成偏移位置;
        float thunderPosition_X = 5.0f;
        // 每次右生成增加偏移位置;
        float thunderPosition_PlusX = 10.0f;
        Vector3 generatingOrigin = transform.position + BodyDirection.right * 2.5f;

        for ( int single = 0; single < thunderPosition_Single_Count; single++ ) {
            for ( int row = 0; row < thunderPosition_Row_Count; row++ ) {
                // 生成位置;
                Vector3 createPosition = new Vector3( generatingOrigin.x + ( thunderPosition_X + thunderPosition_PlusX * single ) * ( 2 * row - 1 ), generatingOrigin.y );

                // 创建雷击预警特效和雷击特效;
                CreateThunderAttackEffect( createPosition );
            }
        }
    }

    /// <summary>
    /// 创建雷击特效;
    /// </summary>
    /// <param name="createPosition"> 生成位置 </param>
    private void CreateThunderAttackEffect( Vector3 createPosition ) {
        // 生成雷击预警特效;
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_ThunderWarning";
        // Each strike has two steps. The warning effect spawns first, and only when it stops does
        // the thunder appear at its position, flattened to z = 0. The thunder's event 8 shakes the
        // camera and opens the hitbox, event 16 closes it, and damage is 30 + 5 × 30 × percentage.
        ToolExpand.CreateEffect( effectPreabsPath, this, createPosition, Quaternion.identity, ( EffectController ec_ThunderWarning ) => {
            // effectPreabsPath is reassigned inside this callback, so the warning path is used for
            // the first spawn and the thunder path after it.
            ec_ThunderWarning.SetStopCallBack(() => {
                // 创建真正的雷击特效;
                effectPreabsPath = loadResourcesPrefabsPath + "Effect_Thunder";
                ToolExpand.CreateEffect( effectPreabsPath, this, (Vector2)ec_ThunderWarning.transform.position, Quaternion.identity, ( EffectController ec_Thunder ) => {
                    // 播放音效;
                    SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, ec_Thunder.gameObject, soundResourcesPrefabsPath + "Thunder", ( AudioSource audioSource ) => {
                        if ( !audioSource ) { return; }

                        audioSource.Play();
                    }, true );

                    // 设置伤害;
                    ec_Thunder.SetHurtValue( 30.0f + ( AtMapIndex - 1 ) * 30 * CharacterData.AdditionalAttackPowerPercentage );

                    // 添加事件;
                    ec_Thunder.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                        { 8, () => {
                            CameraManage.Instance.Shake( 0.1f, new Vector3( 15.0f, 35.0f ) );
                            ec_Thunder.OpenClosedCollider( true, true );
                        } },
                        { 16, () => {
                            ec_Thunder.OpenClosedCollider( false, true );
                        } },
                    } );
                }, false, true );
            });
        } , false, true );
    }

    /// <summary>
    /// 沙旋风方法;
    /// </summary>
    private void SandWhirlwindAttackMethod() {
        Debug.Log( "沙旋风" );

        // 显示武器;
        ShowWeapon();

        // 显示完整攻击方法;
        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.SandWhirlwind", 0.25f );
    }

    public void CreateSandWhirlwindSound() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SandWhirlwindAttack_Attack", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    /// <summary>
    /// The slash hitbox is open from event 0 to 8. At event 2, a whirlwind spawns 2 ahead on the
    /// ground, turned with the body.
    /// </summary>
    public void CreateSandWhirlwindEffect() {

        Vector3 attackForce = new Vector3( 10.0f, 0.0f );

        float cameraShakeTime = 0.15f;
        Vector3 cameraShakeStrength = Vector2.one * 10.0f;

        // 生成一个特效;
        string effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_SandWhirlwind_Attack" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
        ToolExpand.CreateEffect( effectPreabsPath, this, transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            effectController.transform.position = (Vector2)transform.position;

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 0, () => {
                    // 打开碰撞并且播放音效;
                    effectController.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );
                } },
                { 2, () => {
                    // 角色前方2个位置生成一个沙尘暴效果。设置朝向跟随自身朝向;
                    Vector3 createPosition_SandWhirlwind = (Vector2)( transform.position + BodyDirection.right * 2.0f );
                    if ( groundHitInfo.transform ) { createPosition_SandWhirlwind.y = groundHitInfo.point.y; }
                    effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_SandWhirlwind";
                    // The whirlwind gets exist time −1, a looping sound, scaled damage of 30, an
                    // open hitbox and a push of 25 along the facing. Touching a Wall returns it to
                    // the pool, which is the only removal set up here.
                    ToolExpand.CreateEffect( effectPreabsPath, this, createPosition_SandWhirlwind, BodyDirection.rotation, ( EffectController ec_SandWhirlwind ) => {
                        // 播放音效;
                        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, ec_SandWhirlwind.gameObject, soundResourcesPrefabsPath + "SandWhirlwindAttack_SandWhirlwind", ( AudioSource audioSource ) => {
                            if ( !audioSource ) { return; }

                            // Only this sound is set to loop, and it is attached to the whirlwind
                            // object.
                            audioSource.loop = true;
                            audioSource.Play();
                        }, true );

                        // 设置允许存在事件;
                        ec_SandWhirlwind.SetAllowExistTime( -1.0f );

                        // 设置伤害;
                        ec_SandWhirlwind.SetHurtValue( 30.0f + ( AtMapIndex - 1 ) * 30 * CharacterData.AdditionalAttackPowerPercentage );

                        // 打开碰撞;
                        ec_SandWhirlwind.OpenClosedCollider( true, true );

                        // 添加速度;
                        ec_SandWhirlwind.AddForce( ec_SandWhirlwind.transform.right * 25.0f );

                        // 添加碰撞戳事件，仅测试范围碰撞体;
                        ec_SandWhirlwind.AddOnTriggerEnterCallBack( "Enter_Wall", ( Collider other ) => {
                            if ( other.transform.CompareTag( "Wall" ) ) { ec_SandWhirlwind.PushPool(); }
                        } );

                        // 设置子弹生成间隔时间;
                        float intervalTime = 0.35f;
                        // time starts equal to the interval, so the first bullet fires on the
                        // first update. After that, a bullet fires whenever 0.35 has accumulated,
                        // with each update adding deltaTime × objectTimeScale.
                        float time = intervalTime;
                        ec_SandWhirlwind.SetUpdateCallBack(() => {
                            // 等待可释放状态;
                            if (time >= intervalTime ) {
                                time = 0.0f;

                                // 角色前方4个位置生成一个子弹特效。设置朝向跟随自身朝向;
                                Vector3 createPosition_Bullet = (Vector2)( ec_SandWhirlwind.transform.position + ec_SandWhirlwind.transform.right * 2.5f + Vector3.up * 5.0f );
                                // 播放音效;
                                SoundManage.Instance.CreateCommonGameObjectSoundAsync( SoundTypeEnum.特效音效, createPosition_Bullet, soundResourcesPrefabsPath + "SandWhirlwindAttack_Bullet", this, ( AudioSource audioSource ) => {
                                    if ( !audioSource ) { return; }

                                    audioSource.Play();
                                } );
                                effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_Bullet";
                                // Each bullet leaves 2.5 ahead of and 5 above the whirlwind with
                                // force (−right.x × 10, 25), which is backwards and upward. Facing
                                // right that is (−10, 25), and with ec_Bullet.rb.useGravity true
                                // the bullet arcs down behind the whirlwind.
                                Vector3 force = new Vector3( -ec_SandWhirlwind.transform.right.x * 10.0f, 25.0f );
                                float angle = ToolExpand.ClampAngle( force, Vector3.right, Vector3.forward );
                                Quaternion quaternion = Quaternion.AngleAxis( angle, Vector3.forward );
                                ToolExpand.CreateEffect( effectPreabsPath, this, createPosition_Bullet, quaternion, ( EffectController ec_Bullet ) => {
                                    ec_Bullet.SetHurtValue( 20.0f + ( AtMapIndex - 1 ) * 20 * CharacterData.AdditionalAttackPowerPercentage );

                                    // 打开碰撞并且播放音效;
                                    ec_Bullet.OpenClosedCollider( true, true );

                                    // 子弹发射后开启重力影响;
                                    ec_Bullet.rb.useGravity = true;

                                    // 添加速度;
                                    ec_Bullet.AddForce( force );

                                    // Each update turns the bullet to match ec_Bullet.rb.velocity,
                                    // so it points along its arc.
                                    ec_Bullet.SetUpdateCallBack(() => {
                                        angle = ToolExpand.ClampAngle( ec_Bullet.rb.velocity, Vector3.right, Vector3.forward );
                                        ec_Bullet.transform.rotation = Quaternion.AngleAxis( angle, Vector3.forward );
                                    } );

                                    // 添加碰撞戳事件;
                                    ec_Bullet.AddOnTriggerEnterCallBack( "Enter_Ground", ( Collider other ) => {
                                        // On a Ground trigger the bullet stops, and an explosion
                                        // spawns at its x, using the boss's groundHitInfo for y
                                        // rather than a probe under the bullet. The bullet then
                                        // goes back to the pool. The explosion hitbox is open from
                                        // event 5 to 16.
                                        if ( other.transform.CompareTag( "Ground" ) ) {
                                            // 子弹发射后关闭重力影响，并且设置速度为原点;
                                            ec_Bullet.rb.useGravity = false;
                                            ec_Bullet.rb.velocity = Vector3.zero;

                                            // 生成爆炸特效;
                                            Vector3 createPosition_BulletExplosion = (Vector2)ec_Bullet.transform.position;
                                            if ( groundHitInfo.transform ) { createPosition_BulletExplosion.y = groundHitInfo.point.y; }
                                            effectPreabsPath = loadResourcesPrefabsPath + "StageOne/Effect_BulletExplosion";
                                            ToolExpand.CreateEffect( effectPreabsPath, this, createPosition_BulletExplosion, Quaternion.identity, ( EffectController ec_BulletExplosion ) => {
                                                // 播放音效;
                                                SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SandWhirlwindAttack_BulletExplosion", ( AudioSource audioSource ) => {
                                                    if ( !audioSource ) { return; }

                                                    audioSource.Play();
                                                }, true );

                                                // 设置伤害;
                                                ec_BulletExplosion.SetHurtValue( 20.0f + ( AtMapIndex - 1 ) * 20 * CharacterData.AdditionalAttackPowerPercentage );

                                                // 添加事件;
                                                ec_BulletExplosion.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                                                    { 5, () => {
                                                        // 打开碰撞;
                                                        ec_BulletExplosion.OpenClosedCollider( true, true );
                                                    } },
                                                    { 16, () => {
                                                        // 关闭碰撞;
                                                        ec_BulletExplosion.OpenClosedCollider( false, true );
                                                    } },
                                                } );
                                            }, false, false );

                                            // 归还对象;
                                            ec_Bullet.PushPool();
                                        }
                                    } );
                                }, false, false );
                            }
                            time += Time.deltaTime * objectTimeScale;
                        });
                    }, false, false );
                } },
                { 8, () => {
                    // 关闭碰撞;
                    effectController.OpenClosedCollider( false, true );
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// 闪现攻击方法;
    /// </summary>
    private void FlashNormalAttackAttackMethod() {
        // Hides the weapon and teleports 2 units behind the target with CreateFlashEffect. Only in
        // its callback is the weapon shown and the attack animation started.
        Debug.Log( "闪现攻击" );

        // 隐藏武器;
        HideWeapon();

        CreateFlashEffect( 2.0f, () => {
            // 显示武器;
            ShowWeapon();

            CharacterAnimator.CrossFadeInFixedTime( "Base Layer.FlashNormalAttack", 0.25f );
        } );
    }

    /// <summary>
    /// If the boss is dead or stunned, this returns before anything happens, so callBack is never
    /// invoked and the caller's animation never starts.
    /// </summary>
    private void CreateFlashEffect( float distance, UnityAction callBack = null ) {
        if ( CurrentAnimationStatus.IsInEnumParams( CharacterAnimationStatusEnum.死亡 ) || IsCurrentInCharacterEffectStatus( CharacterEffectStatusEnum.晕眩 ) ) { return; }

        // 隐藏实体和碰撞;
        ShowHideRigidbodyCollider( false );

        // 生成传送起始消失特效;
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_Teleport" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
        ToolExpand.CreateEffect( effectPreabsPath, this, transform.position, Quaternion.identity, ( EffectController ec_TeleportStart ) => {
            // 播放音效;
            SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, ec_TeleportStart.gameObject, soundResourcesPrefabsPath + "TeleportStart", ( AudioSource audioSource ) => {
                if ( !audioSource ) { return; }

                audioSource.Play();
            }, true );

            // 添加事件;
            ec_TeleportStart.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 15, () => {
                    // 隐藏身体;
                    ShowHideBody( false );
                } },
                { 20, () => {
                    // 计算传送的位置，如果目标角色位置不为空则按照目标角色位置计算，否则随机获取;
                    Vector3 createPosition_TeleportEnd = (Vector2)transform.position;
                    // The destination lies behind the target character: its position minus its
                    // facing times a random value in distance ± 0.5. For distance 2 and a target
                    // at x = 10 facing right, x falls between 7.5 and 8.5. With no target the boss
                    // stays in place, and in both cases y snaps to the boss's ground hit.
                    if ( targetController ) { createPosition_TeleportEnd = (Vector2)( targetController.transform.position - targetController.BodyDirection.right * Random.Range( distance - 0.5f, distance + 0.5f ) ); }
                    if ( groundHitInfo.transform ) { createPosition_TeleportEnd.y = groundHitInfo.point.y; }
                    // 切换正确角色朝向;
                    FaceToTarget( (Vector2)createPosition_TeleportEnd - (Vector2)transform.position, isAttacking );
                    // 生成传送结束消失特效;
                    effectPreabsPath = loadResourcesPrefabsPath + "Effect_Teleport" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
                    // The facing is turned toward the destination before the end prefab is chosen,
                    // so its left or right suffix matches the new facing. At event 25 the boss
                    // faces the target again, then callBack runs.
                    ToolExpand.CreateEffect( effectPreabsPath, this, createPosition_TeleportEnd, Quaternion.identity, ( EffectController ec_TeleportEnd ) => {
                        // 播放音效;
                        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, ec_TeleportEnd.gameObject, soundResourcesPrefabsPath + "TeleportEnd", ( AudioSource audioSource ) => {
                            if ( !audioSource ) { return; }

                            audioSource.Play();
                        }, true );

                        // 添加事件;
                        ec_TeleportEnd.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                            { 20, () => {
                                // 设置自身位置;
                                transform.position = createPosition_TeleportEnd;

                                // 显示身体;
                                ShowHideBody(true);
                            } },
                            { 25, () => {
                                // 切换正确角色朝向;
                                if ( targetController ) { FaceToTarget( (Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking ); }

                                // 回调;
                                callBack?.Invoke();
                            } },
                        } );
                    }, false, true );
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// Flash attack slash, parented and rotated with the body, with the hitbox open from event 1 to
    /// 20.
    /// </summary>
    public void CreateFlashNormalAttackAttackEffect() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "FlashNormalAttack", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );

        Vector3 attackForce = new Vector3( 10.0f, 0.0f );

        float cameraShakeTime = 0.15f;
        Vector3 cameraShakeStrength = Vector2.one * 10.0f;

        // 生成一个特效;;
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "StageOne/Effect_FlashNormalAttack", this, transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            effectController.transform.position = (Vector2)transform.position;
            // 设置朝向跟随自身朝向;
            effectController.transform.rotation = BodyDirection.rotation;

            // 设置伤害;
            effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 1, () => {
                    // 打开碰撞并且播放音效;
                    effectController.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );
                } },
                { 20, () => {
                    // 关闭碰撞;
                    effectController.OpenClosedCollider( false, true );
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// 气功波方法;
    /// </summary>
    private void RayWaveAttackMethod() {
        // Stage-two attacks start their animations directly, without ShowWeapon. The ray wave's
        // effects come from the two public methods below.
        Debug.Log( "气功波" );

        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.RayWave", 0.25f );
    }

    public void CreateRayWaveStartEffect() {
        // Needs the right hand point. The charge effect is parented there with zero local offset
        // and rotation, so it follows the hand.
        if ( !rightHandPoint ) { return; }

        // 生成气功波生成特效
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "StageTwo/Effect_RayWaveStart" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" ), this, rightHandPoint.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( rightHandPoint );
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        }, false, true );

        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "RayWave", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    /// <summary>
    /// Scaled damage of 30; the hitbox is open from event 0 to 25.
    /// </summary>
    public void CreateRayWaveEffect() {
        Vector3 attackForce = new Vector3( 10.0f, 0.0f );

        float cameraShakeTime = 0.15f;
        Vector3 cameraShakeStrength = Vector2.one * 10.0f;

        // 生成一个气功波攻击击飞特效
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "StageTwo/Effect_RayWave" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" ), this, transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            effectController.transform.position = (Vector2)transform.position;

            // 设置伤害;
            effectController.SetHurtValue( 30.0f + ( AtMapIndex - 1 ) * 30 * CharacterData.AdditionalAttackPowerPercentage );

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 0, () => {
                    // 打开碰撞;
                    effectController.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );
                } },
                { 25, () => {
                    // 关闭碰撞;
                    effectController.OpenClosedCollider( false, true);
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// 反转玩家控制波雷击方法;
    /// </summary>
    private void ReversePlayerControlWaveThunderAttackAttackMethod() {
        Debug.Log( "反转玩家控制波雷击" );

        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.ReversePlayerControlWaveThunderAttack", 0.25f );
    }

    public void CreateReversePlayerControlWaveThunderAttackWaveHandEffect() {
        // Both hands must exist. i = 0 uses the left hand and i = 1 the right, and each gets its
        // own effect parented at zero local offset.
        if ( !leftHandPoint || !rightHandPoint ) { return; }

        string effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_ReversePlayerControlWaveThunderAttack_WaveHand";

        for ( int i = 0; i < 2; i++ ) {
            Transform handPoint = i >= 1 ? rightHandPoint : leftHandPoint;

            // 生成气功波准备特效;
            ToolExpand.CreateEffect( effectPreabsPath, this, handPoint.position, Quaternion.identity, ( EffectController effectController ) => {
                // 血条受击隐藏;
                AddBeHurtHideEffect( effectController );

                // 设置座位自身的子物体，并且设定位置无偏移;
                effectController.transform.SetParent( handPoint );
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.localRotation = Quaternion.identity;
            }, false, true );
        }

        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ReversePlayerControlWaveThunderAttack", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    /// <summary>
    /// Parents the wave to the boss. Any update callback the controller holds is cleared before the
    /// events are set. Event 80 starts a growing ray that reverses controls, and event 125 replaces
    /// it with spreading thunder.
    /// </summary>
    public void CreateReversePlayerControlWaveThunderAttackEffect() {
        // 生成一个波形特效;
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "StageTwo/Effect_ReversePlayerControlWaveThunderAttack_Wave" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" ), this, transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            effectController.transform.localPosition = Vector3.zero;

            // 清除更新回调，避免回调继续生效;
            effectController.SetUpdateCallBack(null);

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 80, () => {
                    // 射线最远距离;
                    float maxDistance = 0.0f;
                    // From event 80, a ray runs from the body toward the target's body point on
                    // the Player layer. Its length starts at 0 and grows by 0.65 per update. A
                    // hurtable player hit within the last unit of that length gets the
                    // control-reversal status for 10.
                    effectController.SetUpdateCallBack( () => {
                        if ( !targetController ) { return; }
                        // 创建一个射线;
                        if ( Physics.Raycast( new Ray( BodyDirection.position, ( targetController.BodyDirection.position - BodyDirection.position ).normalized ), out RaycastHit hit, maxDistance, LayerMask.GetMask( "Player" ) ) && hit.transform.CompareTag( "Player" ) ) {
                            // 如果击中点距离不超过当前最远距离减1则跳过;
                            if ( Vector3.Distance( BodyDirection.position, (Vector2)hit.point ) <= maxDistance - 1.0f ) { return; }

                            // 获取角色;
                            PlayerController playerController = hit.transform.GetComponent<PlayerController>();
                            if ( !playerController || playerController.IsNotBeHurt ) { return; }

                            // 击中玩家后添加操纵反转;
                            playerController.AddCharacterEffectStatus( CharacterEffectStatusEnum.控制反转, 10.0f );
                        }
                        maxDistance += 0.65f;
                    } );
                } },
                { 125, () => {
                    // 清除当前生效的方法;
                    effectController.SetUpdateCallBack(null);

                    // 生成次数;
                    int createCount = 4;
                    // 生成计数;
                    int hadCreateCount = 0;
                    // 单次生成数量;
                    int singleCreateCount = 2;
                    // 生成间隔;
                    float intervalTime = 0.25f;
                    // 起始生成偏移X;
                    float startDistance = 5.0f;
                    // 生成间隔偏移X;
                    float intervalDistance = 10.0f;

                    // 生成Y坐标，如果脚下有足够距离的平面，以该Y坐标为参考;
                    Vector3 initialCreatePosition = transform.position;
                    // At event 125 the ray is stopped, and paired strikes spread outward from the
                    // boss's ground point, 0.25 seconds apart. The offset 5 + 10 × hadCreateCount
                    // gives ±5, ±15, ±25 and ±35 for rounds 0 to 3.
                    if ( groundHitInfo.transform ) { initialCreatePosition.y = groundHitInfo.point.y; }

                    // 生成雷击特效，
                    ToolExpand.TimeExpand.StartCountdownTiming( this, this, "CreateReversePlayerControlWaveThunderAttackThunderEffect", intervalTime, createCount, () => {
                        // hadCreateCount lives in the closure and rises once per tick, so it
                        // counts rounds, not strikes.
                        for ( int i = 0; i < singleCreateCount; i++ ) {
                            // 生成位置;
                            Vector3 createPosition = new Vector3( initialCreatePosition.x + ( startDistance + intervalDistance * hadCreateCount ) * ( 2 * i - 1 ), initialCreatePosition.y );

                            // 创建雷击预警特效和雷击特效;
                            CreateThunderAttackEffect( createPosition );
                        }

                        // hadCreateCount增加;
                        hadCreateCount++;
                    }, null, null, null, null, intervalTime );
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// 升龙拳下落震击方块矩阵方法;
    /// </summary>
    private void JumpSkyPunchDownShockCubeAttackAttackMethod() {
        Debug.Log( "升龙拳下落震击方块矩阵" );

        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.JumpSkyPunchDownShockCubeAttack", 0.25f );
    }

    public void CreateJumpSkyPunchDownShockCubeAttackSound() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "JumpSkyPunchDownShockCubeAttack_JumpSkyPunchDownShock", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    public void CreateJumpSkyPunchDownShockCubeAttackHandEffect() {
        // The trail is cleared after parenting, so it draws no streak from the effect's spawn
        // point to the hand.
        if ( !rightHandPoint ) { return; }

        string effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_JumpSkyPunchDownShockCubeAttack_Hand";
        Transform handPoint = rightHandPoint;

        // 生成升龙拳准备特效;
        ToolExpand.CreateEffect( effectPreabsPath, this, handPoint.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( handPoint );
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;

            // 清除拖影;
            effectController.TrailRenderersClear();
        }, false, true );
    }

    /// <summary>
    /// Spawned on the ground under the boss, with the body rotation. Colliders[0] is live from
    /// event 20 to 50. At 50 it is swapped for Colliders[1], live until 55, and Colliders[2], live
    /// until 60, and the camera shakes. The prefab needs at least three colliders.
    /// </summary>
    public void CreateJumpSkyPunchDownShockCubeAttackJumpSkyPunchEffect() {
        // 通用位置;
        Vector3 commonCreatePosition = (Vector2)transform.position;
        if ( groundHitInfo.transform ) { commonCreatePosition.y = groundHitInfo.point.y; }

        // 生成一个升龙拳特效;
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "StageTwo/Effect_JumpSkyPunchDownShockCubeAttack_JumpSkyPunch", this, commonCreatePosition, BodyDirection.rotation, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置伤害;
            effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 20, () => {
                    // 打开伤害碰撞器;
                    effectController.Colliders[0].enabled = true;
                    effectController.Colliders[0].isTrigger = true;
                } },
                { 50, () => {
                    // 关闭伤害碰撞器;
                    effectController.Colliders[0].enabled = false;

                    // 打开伤害碰撞器;
                    effectController.Colliders[1].enabled = true;
                    effectController.Colliders[1].isTrigger = true;

                    // 打开爆炸碰撞器;
                    effectController.Colliders[2].enabled = true;
                    effectController.Colliders[2].isTrigger = true;

                    // 摄像机晃动;
                    CameraManage.Instance.Shake( 0.15f, new Vector3( 35.0f, 75.0f ) );
                } },
                { 55, () => {
                    // 关闭伤害碰撞器;
                    effectController.Colliders[1].enabled = false;
                } },
                { 60, () => {
                    // 关闭爆炸碰撞器;
                    effectController.Colliders[2].enabled = false;
                } },
            } );
        }, false, true );
    }

    public void CreateJumpSkyPunchDownShockCubeAttackCubeEffect() {
        // 攻击次数;
        int createCount = 2;
        // 攻击方块数;
        int attackCubeCount = 15;
        // 攻击间隔;
        float intervalTime = 0.5f;
        // 方块间隔距离;
        float intervalDistance = 7.5f;

        // 通用位置;
        Vector3 commonCreatePosition = transform.position;
        float groundY = transform.position.y;
        if ( groundHitInfo.transform ) { groundY = groundHitInfo.point.y; }
        float directionX = BodyDirection.right.x;
        // Cubes start one spacing left of the left camera limit. Fifteen cubes 7.5 apart cover
        // from limit − 7.5 to limit + 97.5.
        float startCreatePositionX = CameraManage.Instance.LimitRangePosition.RangeLeft.x - intervalDistance;

        // A 90° turn about Z makes each cube's right point up, so the force along right at event
        // 25 launches the first wave upward.
        Quaternion angle = Quaternion.AngleAxis( 90.0f, Vector3.forward );

        string effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_JumpSkyPunchDownShockCubeAttack_Cube";
        // 开始逐步生成方块;
        ToolExpand.TimeExpand.StartCountdownTiming( this, this, "CreateJumpSkyPunchDownShockCubeAttackCubeEffect", intervalTime, createCount, () => {
            // The first wave sits 5 below ground and is pushed up. groundY then rises by 25, so
            // the second wave sits 20 above ground. Its angle gains 180° so its right points down,
            // and its x shifts half a spacing against the facing (3.75 left when facing right),
            // dropping it between the first wave's columns.
            commonCreatePosition.y = groundY - 5.0f;

            // 播放音效;
            SoundManage.Instance.CreateCommonGameObjectSoundAsync( SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "JumpSkyPunchDownShockCubeAttack_CubeAttack", this, ( AudioSource audioSource ) => {
                if ( !audioSource ) { return; }

                audioSource.Play();
            } );

            for ( int i = 0; i < attackCubeCount; i++ ) {
                // 生成一个方块特效;
                Vector3 createPosition = new Vector3( startCreatePositionX + intervalDistance * i, commonCreatePosition.y );
                ToolExpand.CreateEffect( effectPreabsPath, this, createPosition, angle, ( EffectController effectController ) => {
                    // 设置伤害;
                    effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

                    // 添加事件;
                    effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                        { 25, () => {
                            // 打开碰撞;
                            effectController.OpenClosedCollider( true, true );

                            // 添加速度;
                            effectController.AddForce( 25.0f * effectController.transform.right ) ;
                        } },
                    } );
                }, false, true );
            }

            // 更改参数;
            groundY += 25.0f;
            startCreatePositionX += intervalDistance / 2.0f * -directionX;
            angle *= Quaternion.AngleAxis( 180.0f, Vector3.forward );
        }, null, null, null, null, intervalTime );
    }

    /// <summary>
    /// 瞬移自爆方法;
    /// </summary>
    private void FlashSelfDetonationAttackMethod() {
        Debug.Log( "瞬移自爆" );

        // Teleports 5 units behind the target and plays FlashSelfDetonation on arrival. The sound
        // below starts immediately, alongside the teleport, not after it.
        CreateFlashEffect( 5.0f, () => {
            CharacterAnimator.CrossFadeInFixedTime( "Base Layer.FlashSelfDetonation", 0.25f );
        } );

        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "FlashSelfDetonation", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    /// <summary>
    /// At event 45 of the parented effect, two projectiles leave the boss. One has identity
    /// rotation and the other is turned 180° about Y, so their rights point in opposite x
    /// directions and the force of 25 sends them both ways.
    /// </summary>
    public void CreateFlashSelfDetonationEffect() {
        // 生成瞬移自爆特效;
        string effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_FlashSelfDetonation" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
        ToolExpand.CreateEffect( effectPreabsPath, this, transform.position, Quaternion.identity, ( EffectController ec_FlashSelfDetonation ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( ec_FlashSelfDetonation );

            // 设置座位自身的子物体，并且设定位置无偏移;
            ec_FlashSelfDetonation.transform.SetParent( transform );
            ec_FlashSelfDetonation.transform.localPosition = Vector3.zero;

            // 添加事件;
            ec_FlashSelfDetonation.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 45, () => {
                    // 生成次数;
                    int createCount = 2;
                    for ( int i = 0; i < createCount; i++ ) {
                        // 单数和双数的角度相差180度;
                        Quaternion quaternion = i % 2 == 0 ? Quaternion.identity : Quaternion.AngleAxis( 180.0f, Vector3.up );

                        // 生成飞行物体;
                        effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_FlashSelfDetonation_FlyingObject";
                        ToolExpand.CreateEffect( effectPreabsPath, this, (Vector2)transform.position, quaternion, ( EffectController ec_FlyObject ) => {
                            ec_FlyObject.SetHurtValue( 20.0f + ( AtMapIndex - 1 ) * 20 * CharacterData.AdditionalAttackPowerPercentage );
                            ec_FlyObject.OpenClosedCollider( true, true );
                            ec_FlyObject.AddForce( 25.0f * ec_FlyObject.transform.right );
                        }, false, true );
                    }
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// 蓄能拳击方法;
    /// </summary>
    private void AccumulatingEnergyPunchAttackMethod() {
        // Moves to 7.5 units and then starts the animation; there is no weapon to show in stage
        // two.
        Debug.Log( "蓄能拳击" );

        // 进入近身攻击，移动需要的距离;
        MoveToCloseRangeAttack( 7.5f, () => {
            CharacterAnimator.CrossFadeInFixedTime( "Base Layer.AccumulatingEnergyPunch", 0.25f );
        } );
    }

    /// <summary>
    /// Plays the sound and adds a right-hand charge effect only if the hand exists. The punch is
    /// spawned either way, with its hitbox open from event 50 to 70.
    /// </summary>
    public void CreateAccumulatingEnergyPunchEffect() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "AccumulatingEnergyPunch", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );

        // 生成一个手部特效;
        if ( rightHandPoint ) {
            string effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_AccumulatingEnergyPunch_Hand";
            Transform handPoint = rightHandPoint;

            // 生成升龙拳准备特效;
            ToolExpand.CreateEffect( effectPreabsPath, this, handPoint.position, Quaternion.identity, ( EffectController effectController ) => {
                // 血条受击隐藏;
                AddBeHurtHideEffect( effectController );

                // 设置座位自身的子物体，并且设定位置无偏移;
                effectController.transform.SetParent( handPoint );
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.localRotation = Quaternion.identity;
            }, false, true );
        }

        Vector3 attackForce = new Vector3( 10.0f, 0.0f );

        float cameraShakeTime = 0.15f;
        Vector3 cameraShakeStrength = Vector2.one * 10.0f;

        // 生成一个特效;;
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "StageTwo/Effect_AccumulatingEnergyPunch" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" ), this, (Vector2)transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            effectController.transform.position = (Vector2)transform.position;

            // 设置伤害;
            effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 50, () => {
                    // 打开碰撞并且播放音效;
                    effectController.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );
                } },
                { 70, () => {
                    // 关闭碰撞;
                    effectController.OpenClosedCollider( false, true );
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// 前冲拳击路径雷击方法;
    /// </summary>
    private void ForwardPunchThunderAttackAttackMethod() {
        Debug.Log( "前冲拳击路径雷击" );

        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.ForwardPunchThunderAttack", 0.25f );
    }

    public void CreateForwardPunchThunderAttackHandEffect() {
        if ( !rightHandPoint ) { return; }

        string effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_ForwardPunchThunderAttack_Hand";
        Transform handPoint = rightHandPoint;

        // 生成升龙拳准备特效;
        ToolExpand.CreateEffect( effectPreabsPath, this, handPoint.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( handPoint );
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        }, false, true );

        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ForwardPunchThunderAttack", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    public void CreateForwardPunchThunderAttackEffect() {
        ToolExpand.CreateEffect( loadResourcesPrefabsPath + "StageTwo/Effect_ForwardPunchThunderAttack", this, (Vector2)transform.position, Quaternion.identity, ( EffectController effectController ) => {
            Vector3 attackForce = new Vector3( 10.0f, 0.0f );

            float cameraShakeTime = 0.15f;
            Vector3 cameraShakeStrength = Vector2.one * 10.0f;

            // startPositionX and directionX are captured when the effect is created. At event 10,
            // the distance moved since then sets the strike count as round(distance / 10) + 1.
            // Moving 23 gives 2 + 1 = 3. Mathf.RoundToInt rounds halves to even, so 15 and 25 both
            // give 2 + 1 = 3.
            float startPositionX = transform.position.x;
            float directionX = BodyDirection.right.x;

            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 清除拖影;
            effectController.TrailRenderersClear();

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            effectController.transform.position = (Vector2)transform.position;

            // 设置伤害;
            effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

            // 添加事件;
            effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 0, () => {
                    // 打开碰撞并且播放音效;
                    effectController.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );
                } },
                { 10, () => {
                    // 计算总伤害范围;
                    float distance = Mathf.Abs( transform.position.x - startPositionX );
                    // 生成间隔;
                    float intervalTime = 0.25f;
                    // 生成数量;
                    int createCount = Mathf.RoundToInt( distance / 10.0f ) + 1;
                    // 间隔偏移;
                    float intervalDistance = 10.0f;
                    // 生成Y坐标，如果脚下有足够距离的平面，以该Y坐标为参考;
                    float createPositionY = transform.position.y;
                    if (groundHitInfo.transform) { createPositionY = groundHitInfo.point.y; }
                    // 生成特效;
                    ToolExpand.TimeExpand.StartCountdownTiming( this, this, "CreateForwardPunchThunderAttackEffect", intervalTime, createCount, () => {
                        // Strikes start at the punch's start x and step 10 along the original
                        // facing each tick, at the ground y under the boss, so they trace the path
                        // the boss covered.
                        CreateThunderAttackEffect( new Vector3( startPositionX, createPositionY ) );
                        startPositionX += intervalDistance * directionX;
                    }, null, null, null, null, intervalTime );
                } },
                { 20, () => {
                    // 关闭碰撞;
                    effectController.OpenClosedCollider( false, true );
                } },
            } );
        }, false, true );
    }

    /// <summary>
    /// 二连拳击方法;
    /// </summary>
    private void DoublePunchAttackAttackMethod() {
        Debug.Log( "二连拳击" );

        // 进入近身攻击，移动需要的距离;
        MoveToCloseRangeAttack( 7.5f, () => {
            CharacterAnimator.CrossFadeInFixedTime( "Base Layer.DoublePunchAttack", 0.25f );
        } );
    }

    public void CreateDoublePunchAttackSound() {
        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "DoublePunchAttack", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    public void CreateDoublePunchAttackHandEffect( int effectIndex ) {
        // Index 1 uses the right hand and index 2 the left; any other index returns. Unlike the
        // other hand effects, the local rotation is set to the body rotation.
        if ( !leftHandPoint || !rightHandPoint ) { return; }

        Transform handPoint = null;
        string effectPreabsPath = string.Empty;

        switch ( effectIndex ) {
            // 生成第一个特效;
            case 1:
                effectPreabsPath = "StageTwo/Effect_DoublePunchAttack_Hand_Right";
                handPoint = rightHandPoint;
                break;
            // 生成第二个特效;
            case 2:
                effectPreabsPath = "StageTwo/Effect_DoublePunchAttack_Hand_Left";
                handPoint = leftHandPoint;
                break;
        }

        if ( string.IsNullOrEmpty( effectPreabsPath ) || !handPoint ) { return; }

        // The resource prefix is added only after the index check, so the emptiness test sees the
        // bare name.
        effectPreabsPath = loadResourcesPrefabsPath + effectPreabsPath;
        // 生成升龙拳准备特效;
        ToolExpand.CreateEffect( effectPreabsPath, this, handPoint.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( handPoint );
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = BodyDirection.rotation;
        }, false, true );
    }

    /// <summary>
    /// Index 1 and 2 pick the A and B punches, both with a hitbox from event 2 to 10. Any other
    /// index returns before spawning.
    /// </summary>
    public void CreateDoublePunchAttackEffect( int effectIndex ) {
        // 起始生成碰撞帧;
        int startColliderFrame = 0;
        // 结束生成碰撞帧;
        int endColliderFrame = 0;
        // 击退力度;
        Vector3 attackForce = Vector3.zero;

        float cameraShakeTime = 0.0f;
        Vector3 cameraShakeStrength = Vector3.zero;

        string effectPreabsPath = string.Empty;

        switch ( effectIndex ) {
            // 生成第一个特效;
            case 1:
                effectPreabsPath = "StageTwo/Effect_DoublePunchAttackA" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
                startColliderFrame = 2;
                endColliderFrame = 10;
                attackForce = new Vector3( 10.0f, 0.0f );

                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10.0f;
                break;
            // 生成第二个特效;
            case 2:
                effectPreabsPath = "StageTwo/Effect_DoublePunchAttackB" + ( BodyDirection.right.x > 0.0f ? "_Right" : "_Left" );
                startColliderFrame = 2;
                endColliderFrame = 10;
                attackForce = new Vector3( 10.0f, 0.0f );

                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10.0f;
                break;
        }

        // 没有则不生成;
        if ( string.IsNullOrEmpty( effectPreabsPath ) ) { return; }
        effectPreabsPath = loadResourcesPrefabsPath + effectPreabsPath;
        ToolExpand.CreateEffect( effectPreabsPath, this, (Vector2)transform.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( transform );
            effectController.transform.position = (Vector2)transform.position;

            // 如果预制体购物物体为动画师，则更改特效依附对象为附加点;
            effectController.SetAttackTransform( transform );

            // 如果不相同才添加事件;
            if ( startColliderFrame != endColliderFrame ) {
                // 设置伤害;
                effectController.SetHurtValue( 25.0f + ( AtMapIndex - 1 ) * 25 * CharacterData.AdditionalAttackPowerPercentage );

                // 添加事件;
                effectController.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                    { startColliderFrame, () => {
                        // 打开碰撞并且播放音效;
                        effectController.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );
                    } },
                    { endColliderFrame, () => {
                        // 关闭碰撞;
                        effectController.OpenClosedCollider( false, true );
                    } },
                } );
            }
        }, false, true );
    }

    /// <summary>
    /// 捶地拳击方法;
    /// </summary>
    private void PoundTheGroundAttackMethod() {
        Debug.Log( "捶地拳击" );

        CharacterAnimator.CrossFadeInFixedTime( "Base Layer.PoundTheGround", 0.25f );
    }

    public void CreatePoundTheGroundHandEffect() {
        // Needs the right hand point. The charge effect follows the hand at zero local offset and
        // rotation, and the sound plays regardless of the effect.
        if ( !rightHandPoint ) { return; }

        string effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_PoundTheGround_Hand";
        Transform handPoint = rightHandPoint;

        // 生成升龙拳准备特效;
        ToolExpand.CreateEffect( effectPreabsPath, this, handPoint.position, Quaternion.identity, ( EffectController effectController ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( effectController );

            // 设置座位自身的子物体，并且设定位置无偏移;
            effectController.transform.SetParent( handPoint );
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        }, false, true );

        // 播放音效;
        SoundManage.Instance.CreateSound( SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "PoundTheGround", ( AudioSource audioSource ) => {
            if ( !audioSource ) { return; }

            audioSource.Play();
        }, true );
    }

    /// <summary>
    /// At event 6 the camera shakes and the hitbox opens until event 14. Six projectiles fan out
    /// from the ground point at world angles 10 + 32 × i, where 32 = 160 / 5: 10°, 42°, 74°, 106°,
    /// 138° and 170°, the same fan whatever the facing.
    /// </summary>
    public void CreatePoundTheGroundEffect() {
        Vector3 attackForce = new Vector3( 10.0f, 0.0f );

        float cameraShakeTime = 0.15f;
        Vector3 cameraShakeStrength = Vector2.one * 10.0f;

        // 生成一个特效;;
        string effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_PoundTheGround";
        ToolExpand.CreateEffect( effectPreabsPath, this, (Vector2)transform.position, Quaternion.identity, ( EffectController ec_PoundTheGround ) => {
            // 血条受击隐藏;
            AddBeHurtHideEffect( ec_PoundTheGround );

            // 设置座位自身的子物体，并且设定位置无偏移;
            ec_PoundTheGround.transform.SetParent( transform );
            ec_PoundTheGround.transform.position = (Vector2)transform.position;

            // 添加事件;
            ec_PoundTheGround.SetEventActionDictionary( new Dictionary<int, UnityAction> {
                { 6, () => {
                    // 摄像机晃动;
                    CameraManage.Instance.Shake( 0.15f, new Vector3( 35.0f, 55.0f ) );

                    // 打开碰撞并且播放音效;
                    ec_PoundTheGround.OpenClosedCollider( true, true, attackForce, cameraShakeTime, cameraShakeStrength, true );

                    // 6个飞行物体;
                    int createCount = 6;
                    // 总偏移角度，以向前为0度，逆时针旋转;
                    float angleRange = 160.0f;
                    // 起始偏移角度;
                    float startAngle = 10.0f;
                    // 间隔偏移角度，靠前的物体在前，靠后的物体在后，所以第一个物体的角度总和角度低;
                    float intervalAngle = angleRange / ( createCount - 1 );
                    // 生成Y坐标，如果脚下有足够距离的平面，以该Y坐标为参考;
                    Vector3 createPosition = (Vector2)transform.position;
                    if ( groundHitInfo.transform ) { createPosition.y = groundHitInfo.point.y; }
                    // 资源路径;
                    effectPreabsPath = loadResourcesPrefabsPath + "StageTwo/Effect_PoundTheGround_FlyingObject";
                    for ( int i = 0; i < createCount; i++ ) {
                        // 生成旋转;
                        Quaternion createAngle = Quaternion.AngleAxis( startAngle + intervalAngle * i, Vector3.forward );

                        // 生成飞行物体;
                        ToolExpand.CreateEffect( effectPreabsPath, this, createPosition, createAngle, ( EffectController ec_FlyingObject ) => {
                            // Projectile damage uses base 20, and each projectile flies 25 along
                            // its fixed right.
                            ec_FlyingObject.SetHurtValue( 20.0f + ( AtMapIndex - 1 ) * 20 * CharacterData.AdditionalAttackPowerPercentage );
                            ec_FlyingObject.OpenClosedCollider( true, true );
                            // 飞行物体朝向不会发生改变;
                            ec_FlyingObject.AddForce( ec_FlyingObject.transform.right * 25.0f );
                        }, false, true );
                    }
                } },
                { 14, () => {
                    // 关闭碰撞;
                    ec_PoundTheGround.OpenClosedCollider( false, true );
                } },
            } );
        }, false, true );
    }
}
