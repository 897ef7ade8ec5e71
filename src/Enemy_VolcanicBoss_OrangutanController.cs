/*
 * Drives a boss enemy. InitCharacterController sets the resource path prefixes and stats, finds
 * the spitfire, tail-tip and hand anchor transforms by name, and registers nine attack entries,
 * some with distance limits or cooldowns. Each frame, Fighting checks the target and switches to a
 * shorter attack interval once HP falls to half. When the boss is not already attacking, it
 * schedules a timed pick that re-rolls until the attack fits the distance and repeat rules, then
 * marks the boss as attacking and invokes that attack. Each attack method only starts an animator
 * state. The public Create and Move methods spawn the effects, sounds, projectiles and movement
 * for each phase, several of them chosen by an attackIndex. Shared state includes the animator
 * float AttackWayIndex, used by the spitfire methods, and groundHitInfo, read by the burrow
 * methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 火山BOSS大猩猩控制器
/// </summary>
public class Enemy_VolcanicBoss_OrangutanController: EnemyBossController
{
	//喷火点
	Transform spitfirePoint;
	//尾巴顶端
	Transform tailTopPoint;
	//右手掌
	Transform rightHandPoint;
	//左手掌
	Transform leftHandPoint;

	//初始化角色
	public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
	{
		//当前角色在游戏内的预设资源加载路径
		ResourcePrefabPath = "Prefabs/RandomMap/BossScene_Volcanic_Orangutan/BossPrefab/Volcanic_Boss_Orangutan";
		// Effect names such as "Effect_NormalAttack" are appended straight onto this prefix, often
		// followed by "_Right" or "_Left", so the prefix has to end with a slash.
		loadResourcesPrefabsPath = "Prefabs/Enemy/Volcanic/Boss_Orangutan/";
		// Sound names such as "NormalAttack" or "FallingRock" are appended directly to this
		// prefix, so it too ends with a slash.
		soundResourcesPrefabsPath = "Enemy/Volcanic/Boss_Orangutan/";

		//角色名字
		EnemyName = "感染体火焰野兽";

		//追击时的移动速度
		FightingMoveSpeed = Speed;

		//攻击间隔时间
		AttackIntervalTime = Random.Range(0f, 0.5f);

		//获取喷火点
		spitfirePoint = ToolExpand.FindTransformByName(transform, "SpitfirePoint");
		//获取尾巴顶端
		tailTopPoint = ToolExpand.FindTransformByName(transform, "TailTopPoint");
		//获取右手掌
		rightHandPoint = ToolExpand.FindTransformByName(transform, "RightHandPoint");
		//获取左手掌
		leftHandPoint = ToolExpand.FindTransformByName(transform, "LeftHandPoint");

		//在地图中的序列（默认:0）
		AtMapIndex = 4;

		//近战攻击距离（到达这个距离，会停止前进，转为使用远程攻击）
		CloseAttackDistance = 10;

		//可通关后进入的下一个游戏场景
		nextGameScene = GameSceneEnum.冰原;

		//解锁的武器资源路径
		unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/HotWheels/Item_SceneIcon_HotWheels";

		//基础血量
		float maxHP = 1700f;
		//生成数据
		CharacterData = new CharacterDataClass()
		{
			MaxHP = maxHP + (AtMapIndex - 1) * maxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),//最大血量
			AttackPower = 10f,//攻击力
			AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),//额外攻击力百分比
			CritProbability = 50f,//暴击几率,
			MaxToughness = 400f,//最大韧性,
			RestoreToughnessTime = 20f,//恢复韧性的时间,
			RestoreToughnessValue = 50f,//恢复韧性的数量,
			BeHurtLevel = 3f,//受伤等级
		};
		//当前血量
		CharacterData.HP = CharacterData.MaxHP;
		//当前韧性
		CharacterData.Toughness = CharacterData.MaxToughness;

		//允许播放受伤动画
		allowPlayBeHurtAnimation = false;

		//允许随机身体朝向
		isRandomBodyDirection = false;

		//调用父类方法，处理通用逻辑
		base.InitCharacterController(characterSaveFileData);

		//射线检测地面位置
		GetGround(out groundHitInfo);

		//防止默认为0就马上进行攻击
		defaultAttackTime = Mathf.Max(0, AttackIntervalTime - 0.5f);

		//攻击方式列表
		attackMethods = new WeaponAttackMethod();
		//添加普通攻击
		attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
		{
			AttackMethodAction = NormalAttackAttackMethod,//实际的攻击方式
		});
		//添加三连击
		attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
		{
			AttackMethodAction = TripleContinuousAttackAttackMethod,//实际的攻击方式
		});
		//添加跳跃甩尾
		attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
		{
			AttackMethodAction = JumpFlickTheTailAttackMethod,//实际的攻击方式
			InsideDistance = CloseAttackDistance,//只有小于等于这个间距才允许使用
		});
		//添加喷火
		attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
		{
			AttackMethodAction = SpitfireAttackMethod,//实际的攻击方式
			InsideDistance = CloseAttackDistance-5,//只有小于等于这个间距才允许使用
		});
		//添加二连击怒吼
		attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
		{
			AttackMethodAction = DoubleContinuousAttackRoarAttackMethod,//实际的攻击方式
		});
		//添加钻地尾巴突刺
		attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
		{
			AttackMethodAction = BurrowTailStabAttackMethod,//实际的攻击方式
			ReadyAttackCDTime = 20f,
		});
		//添加扔火球
		attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
		{
			AttackMethodAction = ThrowFireballAttackMethod,//实际的攻击方式
			OutsideDistance = CloseAttackDistance,
			ReadyAttackCDTime = 20f,
		});
		//添加尾巴顶端射击
		attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
		{
			AttackMethodAction = TailTopShootingAttackMethod,//实际的攻击方式
			InsideDistance = CloseAttackDistance+5,
			ReadyAttackCDTime = 15f,
		});
		//添加前扑甩尾
		attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
		{
			AttackMethodAction = ForwardStabFlickTheTailAttackMethod,//实际的攻击方式
			InsideDistance = CloseAttackDistance,//只有小于等于这个间距才允许使用
			ReadyAttackCDTime = 15f,
		});
	}

	//战斗
	protected override void Fighting()
	{
		//如果目标对象不存在就退出
		if (!targetController || !AllowAction)
		{
			// Nothing is scheduled in this frame. An attack timer that is already running is left
			// alone.
			return;
		}

		//目标死亡
		if (targetController.IsDeath)
		{
			//清空目标
			targetController = null;
			//回到站立
			ResetToIdle();
			// The target is now null, so on later frames the first check returns early until a new
			// target is set.
			return;
		}

		//当允许改变方向时，改变方向
		if (isAllowChangeDirection)
		{
			// Only a 2D direction is used, so depth differences between the boss and the target do
			// not affect facing. When an attack starts, isAllowChangeDirection is cleared, which
			// freezes facing until that flag is turned back on.
			FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking);
		}

		//当阶段是第二阶段时
		if (stage <= 1 && CharacterData.HP <= CharacterData.MaxHP * 0.5f)
		{
			//更改攻击间隔
			AttackIntervalTime = Random.Range(0f, 0.3f);
			//重置间隔时间
			initialAttackIntervalTime = AttackIntervalTime;

			//阶段设为2
			stage = 2;
		}

		//正在攻击无法移动
		if (isAttacking)
		{
			// Returning before the attack timer is started keeps a second attack from being picked
			// while one is still playing.
			return;
		}

		// RandomWeaponAttackMethod needs at least one entry to pick from.
		if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0)
		{
			// With no attack entries, the boss only tracks facing and the phase switch.
			return;
		}

		//发起攻击
		ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0, () =>
		{
			// AllowAction can change between scheduling the timer and its firing, so it is checked
			// again here.
			if (!AllowAction)
			{
				// The pick and the flags below are skipped entirely. The boss stays in the
				// non-attacking state, so a later frame can schedule again.
				return;
			}

			//随机攻击方式
			WeaponAttackMethodDate weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);

			//剩余尝试次数
			int remainingTimes = 25;

			//如果随机到的攻击方式有距离限制
			while (weaponAttackMethodDate.InsideDistance != 0f || weaponAttackMethodDate.OutsideDistance != 0f || (lastAttackMethodDate != null && (lastAttackMethodDate.Equals(weaponAttackMethodDate) || (lastAttackMethodDate.IsNotAllowContinuous && weaponAttackMethodDate.IsNotAllowContinuous))))
			{
				//尝试次数-1
				remainingTimes--;

				//如果尝试次数超过25次，就结束循环，（否则会导致死循环，从而产生报错）
				if (remainingTimes <= 0)
				{
					// After 24 re-rolls the loop gives up and keeps the current pick, even if it
					// breaks a distance or repeat rule, so the boss always attacks.
					break;
				}

				//如果上一次攻击方式不为空
				if (lastAttackMethodDate != null)
				{
					//如果这一次的攻击方式和上一次的攻击方式相同或者不允许连续攻击
					if (lastAttackMethodDate.Equals(weaponAttackMethodDate) || (lastAttackMethodDate.IsNotAllowContinuous && weaponAttackMethodDate.IsNotAllowContinuous))
					{
						//重新随机攻击方式
						weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
						// continue re-tests the while condition, so the new pick goes through the
						// repeat check and the distance checks again.
						continue;
					}
				}

				//角色间距
				float distanceRole = Mathf.Abs(transform.position.x - targetController.transform.position.x);
				//如果攻击方式的内间距小于配置的值
				if (weaponAttackMethodDate.InsideDistance < 0)
				{
					//往背后发射射线，射线长度为 间距的绝对值
					if (Physics.Raycast(new Ray(BodyDirection.position, -BodyDirection.right), out RaycastHit hitInfo, Mathf.Abs(weaponAttackMethodDate.InsideDistance), LayerMask.GetMask("SceneObjectLayer")))
					{
						//如果击中了墙壁
						if (hitInfo.transform.CompareTag("Wall"))
						{
							//重新随机攻击方式
							weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
							// A negative InsideDistance means "needs room behind". A ray of length
							// |InsideDistance| is cast backward on SceneObjectLayer, and any
							// attack whose ray hits a Wall-tagged object is re-rolled.
							continue;
						}
					}
				}
				//如果内间距大于0，则判断角色间距是否小于等于该值，该值越小时，角色越靠近玩家（于是该数字往往代表着近战攻击的攻击距离）
				else if (weaponAttackMethodDate.InsideDistance > 0 && distanceRole > weaponAttackMethodDate.InsideDistance)
				{
					//重新随机攻击方式
					weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
					// For example, JumpFlickTheTail has InsideDistance 10. With the target 12
					// units away horizontally, 12 > 10, so it is rejected. Spitfire
					// (InsideDistance 5) needs the target within 5.
					continue;
				}

				//如果攻击方式的外间距大于0，而目前角色间距小于外部间距，则需要重新选择
				if (weaponAttackMethodDate.OutsideDistance > 0 && distanceRole < weaponAttackMethodDate.OutsideDistance)
				{
					//重新随机攻击方式
					weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
					// ThrowFireball has OutsideDistance 10. With the target 8 units away, 8 < 10,
					// so it is re-rolled; at 10 or more it is kept.
					continue;
				}

				// The while condition stays true for any pick that has a distance limit, so this
				// break is what exits once the pick has passed every check.
				break;
			}

			//保存当前攻击方式
			currentAttackMethodDate = weaponAttackMethodDate;
			// Storing the pick as the last attack makes the next selection reject the same entry,
			// and reject any two entries that both disallow chaining.
			lastAttackMethodDate = currentAttackMethodDate;

			// This guard covers a null pick.
			if (currentAttackMethodDate == null)
			{
				// Returning here leaves isAttacking false, so Fighting can schedule a new pick on
				// the next frame.
				return;
			}

			//正在攻击
			isAttacking = true;
			//在攻击动画结束之前不允许改变方向
			isAllowChangeDirection = false;
			//在攻击动画结束之前不允许覆盖攻击动画
			noForceDirection = 0f;
			//不允许被击打动画打断
			allowBreakAnimation = false;

			//重置默认攻击间隔时间
			defaultAttackTime = 0;

			//重置攻击间隔时间
			AttackIntervalTime = initialAttackIntervalTime + Random.Range(-(initialAttackIntervalTime / 2), (initialAttackIntervalTime / 2));

			//播放攻击动画
			currentAttackMethodDate.AttackMethodAction?.Invoke();
		}
		, null, () =>
		{
			// The attack countdown is gated on this condition. It needs AllowAction, no hurt or
			// death animation state, and no stun effect. The defaultTime argument passes
			// defaultAttackTime, which each started attack sets to 0.
			return AllowAction && !CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩);
		}, defaultTime: defaultAttackTime);
	}

	#region 常规Boss攻击方式
	//普通攻击的攻击方式(攻击间距：10f)
	void NormalAttackAttackMethod()
	{
		// The animation starts only inside the callback given to MoveToCloseRangeAttack with a
		// range of 10, unlike the attacks that play their animation at once.
		Debug.Log("普通攻击");

		//移动到近战攻击范围
		MoveToCloseRangeAttack(10f, () =>
		{
			//播放攻击动画
			CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttack", 0.25f, 0, 0f);
		});
	}
	//创建普通攻击音效
	public void CreateNormalAttackSound()
	{
		//创建音效
		BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "NormalAttack", (audioSource) =>
		{
			// SoundManage hands back the created AudioSource, and it is played as soon as it is
			// received.
			audioSource.Play();
		});
	}
	//创建普通攻击特效
	public void CreateNormalAttackEffect()
	{
		// The sign of BodyDirection.right.x picks the "_Right" or "_Left" prefab. The effect is
		// created at Vector3.negativeInfinity and then placed in the callback. Damage here and in
		// the other effects is base + (AtMapIndex-1)·base·AdditionalAttackPowerPercentage. With
		// AtMapIndex 4 that is base·(1 + 3·pct); for example, 25 with pct 0.2 gives 40.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, callBack: effectController =>
		{
			//添加受伤隐藏组件
			AddBeHurtHideEffect(effectController);

			// Parenting the effect to the boss makes it follow the boss while the hit plays.
			effectController.transform.SetParent(transform);
			// Casting to Vector2 drops z, so the effect sits at the boss's x and y with z set to
			// 0.
			effectController.transform.position = (Vector2)transform.position;

			//设置伤害
			effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

			//设置事件
			effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
			{
				{2,()=>{effectController.OpenClosedCollider(true);}},
				{12,()=>{effectController.OpenClosedCollider(false);}},
			});
		});
	}

	//三连击的攻击方式(攻击间距：12.5f)
	void TripleContinuousAttackAttackMethod()
	{
		// The approach range for this attack is 12.5, which is wider than the 10 used by the
		// normal attack and the roar combo.
		Debug.Log("三连击");

		//移动到近战攻击范围
		MoveToCloseRangeAttack(12.5f, () =>
		{
			//播放攻击动画
			CharacterAnimator.CrossFadeInFixedTime("Base Layer.TripleContinuousAttack", 0.25f, 0, 0f);
		});
	}
	//创建三连击攻击音效
	public void CreateTripleContinuousAttackSound()
	{
		//创建音效
		BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "TripleContinuousAttack", (audioSource) =>
		{
			// The sound is created on the boss's own GameObject, so it follows the boss.
			audioSource.Play();
		});
	}
	//创建三连击攻击特效
	public void CreateTripleContinuousAttackEffect(int attackIndex)
	{
		// attackIndex selects a phase from 1 to 4. Any other value spawns nothing.
		switch (attackIndex)
		{
			// This is the first swing. The collider is open from frame key 2 to 10 with a base
			// damage of 25.
			case 1:
				{
					// This uses the same placement and damage setup as hit B; only the prefab
					// differs.
					ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TripleContinuousAttack_AttackA" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, callBack: effectController =>
					{
						//添加受伤隐藏组件
						AddBeHurtHideEffect(effectController);

						// The effect is attached to the boss so the hitbox moves with it.
						effectController.transform.SetParent(transform);
						// z is dropped so the hitbox sits on the boss's 2D plane.
						effectController.transform.position = (Vector2)transform.position;

						//设置伤害
						effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

						//设置事件
						effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
						{
							{2,()=>{effectController.OpenClosedCollider(true);}},
							{10,()=>{effectController.OpenClosedCollider(false);}},
						});
					});
					// Only hit A is spawned for index 1.
					break;
				}
			// This is the second swing, with the same frame keys and damage as hit A.
			case 2:
				{
					// The "_Right" or "_Left" suffix follows the facing at the moment this phase
					// fires, not the facing when the attack started.
					ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TripleContinuousAttack_AttackB" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, callBack: effectController =>
					{
						//添加受伤隐藏组件
						AddBeHurtHideEffect(effectController);

						// Parented like hit A.
						effectController.transform.SetParent(transform);
						// z is dropped as in hit A.
						effectController.transform.position = (Vector2)transform.position;

						//设置伤害
						effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

						//设置事件
						effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
						{
							{2,()=>{effectController.OpenClosedCollider(true);}},
							{10,()=>{effectController.OpenClosedCollider(false);}},
						});
					});
					// Only hit B is spawned for index 2.
					break;
				}
			// This is the wind-up for the tail strike. It shows a glow and a warning marker; no
			// damage is set here.
			case 3:
				{
					//如果设置了尾巴顶端
					if (tailTopPoint)
					{
						// The glow is created only when the tail tip anchor was found at init.
						ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TripleContinuousAttack_TailLight", this, Vector3.negativeInfinity, callBack: effectController =>
						{
							//添加受伤隐藏组件
							AddBeHurtHideEffect(effectController);

							// The glow is attached to the tail tip so it tracks the tail through
							// the animation.
							effectController.transform.SetParent(tailTopPoint);
							// A zero local offset places the glow exactly on the anchor.
							effectController.transform.localPosition = Vector3.zero;
							// An identity local rotation makes the glow take the tail tip's
							// orientation.
							effectController.transform.localRotation = Quaternion.identity;
						});
					}

					//创建攻击警告位置
					ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TripleContinuousAttack_TailAttackWarning", this, transform.position, BodyDirection.rotation);
					// The warning marker is spawned at the boss position with the body rotation,
					// and no callback is given.
					break;
				}
			// This is the tail strike, the hardest hit of the combo: base damage 30, collider open
			// from frame key 6 to 16.
			case 4:
				{
					// The prefab is chosen by facing, like the swings.
					ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TripleContinuousAttack_TailAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, callBack: effectController =>
					{
						//添加受伤隐藏组件
						AddBeHurtHideEffect(effectController);

						// Parented to the boss.
						effectController.transform.SetParent(transform);
						// z is dropped for the 2D plane.
						effectController.transform.position = (Vector2)transform.position;

						//设置伤害
						effectController.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);

						//设置事件
						effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
						{
							{6,()=>{effectController.OpenClosedCollider(true);}},
							{16,()=>{effectController.OpenClosedCollider(false);}},
						});
					});
					// Only the tail strike is spawned for index 4.
					break;
				}
			// Unknown indexes fall through here.
			default:
				// Nothing is spawned.
				break;
		}
	}

	//跳跃甩尾的攻击方式(间距：小于等于10f)
	void JumpFlickTheTailAttackMethod()
	{
		// No approach step is taken. The InsideDistance of 10 on this entry means Fighting only
		// picks it with the target within 10 units.
		Debug.Log("跳跃甩尾");

		//播放动画
		CharacterAnimator.CrossFadeInFixedTime("Base Layer.JumpFlickTheTail", 0.25f, 0, 0f);
	}
	//执行跳跃甩动尾巴攻击移动
	public void JumpFlickTheTailMove()
	{
		//跳跃距离
		float distance = 14;

		//初始的设置位置
		Vector3 originalPosition = transform.position;
		//发起多帧计时事件
		ToolExpand.TimeExpand.StartCountdownTiming(this, this, "JumpFlickTheTailMove", 0f, -1, () =>
		{
			//在执行过程中怪物被晕眩
			if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
			{
				//停止执行
				ToolExpand.TimeExpand.StopCountdownTiming(this, "JumpFlickTheTailMove");

				//恢复重力
				rb.useGravity = true;

				//直接结束攻击
				AttackEnd();
				// The timer is already stopped and gravity is restored, so after the attack ends
				// the boss falls from wherever it was stunned.
				return;
			}

			//关闭重力
			rb.useGravity = false;
			//去掉重力速度
			rb.velocity = new Vector3(rb.velocity.x, 0);
			//向上移动
			transform.position += Vector3.up * 3.5f;
		}, () =>
		{
			//设置位置为上方
			transform.position = originalPosition + Vector3.up * distance;
		}, addEndExecutionConditions: () =>
		{
			// Each tick raises the boss 3.5 units with gravity off, so the 14-unit end condition
			// is met after 4 ticks (3.5·4 = 14). The other callback then places the boss exactly
			// 14 units above its starting point.
			return Vector3.Distance(originalPosition, transform.position) >= distance;	//到达跳跃距离则停止
		}, defaultTime: 0);
	}
	//创建跳跃甩尾音效
	public void CreateJumpFlickTheTailSound()
	{
		//创建音效
		BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "JumpFlickTheTail", (audioSource) =>
		{
			// The jump sound follows the boss.
			audioSource.Play();
		});
	}
	//创建跳跃甩尾尾巴发光特效
	public void CreateJumpFlickTheTailTailLightEffect()
	{
		//如果设置了尾巴顶端
		if (tailTopPoint)
		{
			// The glow is created only when the tail tip anchor exists.
			ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_JumpFlickTheTail_TailLight", this, Vector3.negativeInfinity, callBack: effectController =>
			{
				//添加受伤隐藏组件
				AddBeHurtHideEffect(effectController);

				// The glow is attached to the tail tip.
				effectController.transform.SetParent(tailTopPoint);
				// A zero offset puts the glow on the anchor.
				effectController.transform.localPosition = Vector3.zero;
				// The glow takes the tail tip's rotation.
				effectController.transform.localRotation = Quaternion.identity;
			});
		}
	}
	//创建跳跃甩尾特效
	public void CreateJumpFlickTheTailEffect()
	{
		// This effect gets the body rotation through the quaternion argument instead of a "_Right"
		// or "_Left" prefab. Its collider is open from frame key 2 to 10 with a base damage of 20.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_JumpFlickTheTail", this, Vector3.negativeInfinity, callBack: effectController =>
		{
			//添加受伤隐藏组件
			AddBeHurtHideEffect(effectController);

			// The hitbox follows the boss.
			effectController.transform.SetParent(transform);
			// z is dropped so the hitbox is on the 2D plane.
			effectController.transform.position = (Vector2)transform.position;

			//设置伤害
			effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

			//设置事件
			effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
			{
				{2,()=>{effectController.OpenClosedCollider(true);}},
				{10,()=>{effectController.OpenClosedCollider(false);}},
			});
		}, quaternion: BodyDirection.rotation);
	}

	//喷火的攻击方式(间距：小于等于5f)
	void SpitfireAttackMethod()
	{
		// The animator float AttackWayIndex is set to 1 (forward) or 2 (ground).
		// CreateSpitfireStartEffect and CreateSpitfireEffect read it back, so it has to be set
		// before they run.
		Debug.Log("喷火");

		//随机动画（50%概率向前直喷，50%概率斜扇形喷）
		CharacterAnimator.SetFloat("AttackWayIndex", ToolExpand.RandomProbability(50) ? 1 : 2);

		//播放动画
		CharacterAnimator.CrossFadeInFixedTime("Base Layer.Spitfire", 0.25f, 0, 0f);
	}
	//创建开始喷火特效
	public void CreateSpitfireStartEffect()
	{
		//如果没设置喷火点则退出
		if (!spitfirePoint)
		{
			// Without the spitfire anchor, neither the start effect nor the start sound is
			// created.
			return;
		}

		//创建特效
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SpitfireStart", this, Vector3.negativeInfinity, callBack: effectController =>
		{
			//添加受伤隐藏组件
			AddBeHurtHideEffect(effectController);

			// The start effect is attached to the spitfire anchor.
			effectController.transform.SetParent(spitfirePoint);
			// A zero offset puts the effect on the anchor.
			effectController.transform.localPosition = Vector3.zero;
			// The effect takes the anchor's rotation.
			effectController.transform.localRotation = Quaternion.identity;
		});

		//根据类型区分
		string soundName = string.Empty;
		// The value read here is the one SpitfireAttackMethod stored for the current attack.
		float attackWayIndex = CharacterAnimator.GetFloat("AttackWayIndex");
		// The exact float compare works because only 1 or 2 is ever set here. Any other value
		// leaves soundName empty, and no sound plays.
		if (1f.Equals(attackWayIndex))
			soundName = "SpitfireForward";			//向前直喷
		else if (2f.Equals(attackWayIndex))
			soundName = "SpitfireGround";			//地面喷射

		//如果拼接后的路径不为空
		if (!string.IsNullOrEmpty(soundName))
		{
			//播放开始音效
			BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + soundName, (audioSource) =>
			{
				// The start sound is tied to the boss's GameObject.
				audioSource.Play();
			});
		}
	}
	//整体喷火
	public void CreateSpitfireEffect()
	{
		//最终的移动朝向
		Quaternion boosQuaternion = Quaternion.identity;

		//拼接路径字符串
		string effectName = string.Empty;
		//根据类型区分
		float attackWayIndex = CharacterAnimator.GetFloat("AttackWayIndex");
		// Mode 1 is the forward jet, rotated with the body.
		if (1f.Equals(attackWayIndex))
		{
			// The forward prefab has no facing suffix; its direction comes from the rotation.
			effectName = "Effect_SpitfireForward";			//向前直喷
			// The rotation is passed to CreateEffect below. Mode 2 keeps the identity rotation and
			// uses a facing suffix instead.
			boosQuaternion = BodyDirection.rotation;
		}
		else if (2f.Equals(attackWayIndex))
			effectName = "Effect_SpitfireGround" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");			//地面喷射

		//如果拼接后的路径为空则退出
		if (string.IsNullOrEmpty(effectName))
			return;
			
		// An unknown mode already returned above, so a prefab path always exists at this point.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + effectName, this, Vector3.negativeInfinity, callBack: effectController =>
		{
			//添加受伤隐藏组件
			AddBeHurtHideEffect(effectController);

			// The flame is parented to the boss while it is active.
			effectController.transform.SetParent(transform);
			// z is dropped so the flame is on the 2D plane.
			effectController.transform.position = (Vector2)transform.position;
			
			//设置为进行触发停留伤害
			effectController.SetIsTriggerStayHurt(true);

			//设置伤害
			effectController.SetHurtValue(10 + (AtMapIndex - 1) * 10 * CharacterData.AdditionalAttackPowerPercentage);

			//设置事件
			effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
			{
				{23,()=>{effectController.OpenClosedCollider(true);}},
				{83,()=>{effectController.OpenClosedCollider(false); effectController.transform.SetParent(null);}},
			});
		}, quaternion: boosQuaternion);
	}

	//二连击怒吼的攻击方式(攻击距离：10f)
	void DoubleContinuousAttackRoarAttackMethod()
	{
		// This uses the same approach range of 10 as the normal attack.
		Debug.Log("二连击怒吼");

		//移动到近战攻击范围
		MoveToCloseRangeAttack(10f, () =>
		{
			//播放攻击动画
			CharacterAnimator.CrossFadeInFixedTime("Base Layer.DoubleContinuousAttackRoar", 0.25f, 0, 0f);
		});
	}
	//创建二连击怒吼音效
	public void CreateDoubleContinuousAttackRoarSound()
	{
		//创建音效
		BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "DoubleContinuousAttackRoar", (audioSource) =>
		{
			// The roar combo sound follows the boss.
			audioSource.Play();
		});
	}
	//创建二连击怒吼特效
	public void CreateDoubleContinuousAttackRoarEffect(int attackIndex)
	{
		//特效名
		string effectPrefabPath;
		// Indexes 1 and 2 are the two swings and 3 is the roar with falling rocks. Other values
		// spawn nothing.
		switch (attackIndex)
		{
			// First swing: base damage 25, collider open from frame key 7 to 15.
			case 1:
				{
					// The path is built with the facing suffix at the moment the event fires.
					effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackRoar_AttackA" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");

					// The effect is placed in its callback.
					ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, callBack: effectController =>
					{
						//添加受伤隐藏组件
						AddBeHurtHideEffect(effectController);

						// The hitbox follows the boss.
						effectController.transform.SetParent(transform);
						// z is dropped for the 2D plane.
						effectController.transform.position = (Vector2)transform.position;

						//设置伤害
						effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

						//设置事件
						effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
						{
							{7,()=>{effectController.OpenClosedCollider(true);}},
							{15,()=>{effectController.OpenClosedCollider(false);}},
						});
					});
					// Index 1 ends here.
					break;
				}
			// Second swing, with the same timing and damage as the first.
			case 2:
				{
					// The facing suffix is re-evaluated for this swing.
					effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackRoar_AttackB" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");

					// The effect is placed in its callback.
					ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, callBack: effectController =>
					{
						//添加受伤隐藏组件
						AddBeHurtHideEffect(effectController);

						// The hitbox follows the boss.
						effectController.transform.SetParent(transform);
						// z is dropped for the 2D plane.
						effectController.transform.position = (Vector2)transform.position;

						//设置伤害
						effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

						//设置事件
						effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
						{
							{7,()=>{effectController.OpenClosedCollider(true);}},
							{15,()=>{effectController.OpenClosedCollider(false);}},
						});
					});
					// Index 2 ends here.
					break;
				}
			// Roar: it shakes the camera for 1 second and drops rocks from above the camera view.
			case 3:
				{
					// The roar prefab follows facing.
					effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackRoar_Roar" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");

					// The rock sequence starts inside this callback, so it only begins once the
					// roar effect exists.
					ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, callBack: ec_Roar =>
					{
						//添加受伤隐藏组件
						AddBeHurtHideEffect(ec_Roar);

						// The roar is attached to the boss.
						ec_Roar.transform.SetParent(transform);
						// z is dropped for the 2D plane.
						ec_Roar.transform.position = (Vector2)transform.position;

						//震动屏幕的时间
						float time = 1;
						//落石间隔时间
						float intervalTime = 0.25f;
						//落石间隔距离
						float intervalDistance = 5f;
						//计算落石的创建次数
						int totalCount = Mathf.RoundToInt(time / intervalTime);

						//震动屏幕
						BaseSingleManage<CameraManage>.Instance.Shake(time, new Vector3(15, 15));

						//落石创建位置
						Vector3 createPosition = new Vector3(transform.position.x, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y + 5);
						// This reassigns the effectPrefabPath local captured by the rock lambda
						// below. Every rock therefore loads the FallingRock prefab, not the roar
						// prefab.
						effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackRoar_FallingRock";

						//发起多帧计时事件
						ToolExpand.TimeExpand.StartCountdownTiming(this, this, "DoubleContinuousAttackRoarFallingRock", intervalTime, totalCount, () =>
						{
							//在执行过程中怪物被晕眩，停止下落
							if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
							{
								//停止执行
								ToolExpand.TimeExpand.StopCountdownTiming(this, "DoubleContinuousAttackRoarFallingRock");
								// The remaining rocks are cancelled. The attack itself is not
								// ended here.
								return;
							}

							//水平随机
							createPosition.x = Random.Range(BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x);
							//计算间隔距离
							float distance = intervalDistance * Random.Range(-4, 5);
							//如果超出左右边界，则方向反转
							if (createPosition.x + distance <= (BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + intervalDistance) || createPosition.x + distance >= (BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - intervalDistance))
							{
								// Rocks landing within 5 units of either camera edge, or past it,
								// flip their offset. For example, with a range of -50 to 50, x 40
								// and offset +10, 50 ≥ 45, so the offset becomes -10 and x becomes
								// 30.
								distance = -distance;
							}
							// x is re-randomized on every tick, so offsets do not pile up across
							// rocks. The y stays 5 above the camera top for all 4 rocks (1 / 0.25
							// = 4, spaced 0.25 apart).
							createPosition.x += distance;

							// Each rock gets the identity rotation at the computed position.
							ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, ec_FallingRock =>
							{
								//创建音效
								BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_FallingRock.gameObject, soundResourcesPrefabsPath + "FallingRock", (audioSource) =>
								{
									//如果组件失效则退出
									if (!audioSource)
									{
										// The rock may no longer have a valid AudioSource by the
										// time the callback runs, so a missing one is skipped.
										return;
									}

									// The sound is on the rock's own GameObject, so it moves with
									// the rock.
									audioSource.Play();
								});

								// Any velocity left on the effect's rigidbody is cleared, so each
								// rock starts from rest.
								ec_FallingRock.rb.velocity = Vector3.zero;
								// Gravity is turned on so the rock falls.
								ec_FallingRock.rb.useGravity = true;
								// A downward push of 25 is added on top of gravity.
								ec_FallingRock.AddForce(25 * Vector3.down);

								//设置伤害
								ec_FallingRock.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

								//间接打开自己的碰撞器
								ec_FallingRock.OpenClosedCollider(true);
							});
						}, defaultTime: intervalTime);

					});
					// Index 3 ends here.
					break;
				}
			// Unknown indexes are ignored.
			default:
				// Nothing is created.
				break;
		}
	}

	//钻地尾巴突刺的攻击方式(没有攻击间距)
	void BurrowTailStabAttackMethod()
	{
		// This only starts the burrow animation. The collider change, the stab sequence and
		// surfacing come from the later methods in this group.
		Debug.Log("钻地尾巴突刺");

		//播放钻地开始动画
		CharacterAnimator.CrossFadeInFixedTime("Base Layer.Burrow.BurrowStart", 0.25f, 0, 0f);
	}

	//创建开始钻地音效
	public void CreateBurrowTailStabStartSound()
	{
		// The burrow start sound follows the boss.
		BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Burrow_BurrowStart", (audioSource) =>
		{
			audioSource.Play();
		});
	}
	//创建开始钻地特效
	public void CreateBurrowTailStabStartEffect()
	{
		//在执行过程中怪物被晕眩
		if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
		{
			// While stunned, no dirt effect is spawned.
			return;
		}

		//创建出来的位置
		Vector3 createPosition = transform.position;
		//如果射线检测不为空
		if (groundHitInfo.transform)
		{
			// groundHitInfo is filled once in InitCharacterController, so this uses the ground
			// found at that time, not a fresh raycast.
			createPosition.y = groundHitInfo.point.y;
		}

		// The effect is created at the ground point with no callback, so it carries no damage.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_BurrowStart", this, createPosition);
	}
	//创建结束钻地特效
	public void CreateBurrowTailStabEndEffect()
	{
		//在执行过程中怪物被晕眩
		if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
		{
			// While stunned, no surfacing dirt is spawned.
			return;
		}

		//创建出来的位置
		Vector3 createPosition = transform.position;
		//如果射线检测不为空
		if (groundHitInfo.transform)
		{
			// The y is taken from the ground stored at init.
			createPosition.y = groundHitInfo.point.y;
		}

		// A plain visual effect at ground level, with no damage and no sound.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_BurrowEnd", this, createPosition);
	}

	//关闭碰撞器
	public void ClosedCollider()
	{
		// The rigidbody collider stays hidden until CreateEndBurrowTailStabEffect shows it again.
		ShowHideRigidbodyCollider(false);
	}

	//结束钻地动画方法
	public void EndBurrowAnimation()
	{
		//在执行过程中怪物被晕眩
		if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
		{
			//停止执行
			AttackEnd();
			// A stunned boss ends the attack without starting any stabs.
			return;
		}

		//如果目标对象不存在，则直接结束钻地动作
		if (!targetController)
		{
			// With no target there is no anchor for the stabs, so the boss goes straight to the
			// surfacing animation.
			EndBurrow();
			// No stab timer is started.
			return;
		}

		//创建攻击次数
		int createCount = 4;
		//已经创建的次数
		int hadCreateCount = 0;
		//创建的时间间隔
		float intervalTime = 2;
		//创建的距离间隔
		float intervalDistance = 5f;

		//创建出来的位置
		//默认以目标位置为基准点创建突刺
		Vector3 createPosition = (Vector2)targetController.transform.position;
		//如果射线检测不为空
		if (groundHitInfo.transform)
		{
			// The stab x starts at the target's position at this moment. The y uses the ground
			// stored at init.
			createPosition.y = groundHitInfo.point.y;
		}

		//发起计时执行器
		ToolExpand.TimeExpand.StartCountdownTiming(this, this, "BurrowTailStab", intervalTime, createCount, () =>
		{
			//在执行过程中怪物被晕眩
			if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
			{
				//停止执行
				ToolExpand.TimeExpand.StopCountdownTiming(this, "BurrowTailStab");

				//结束攻击
				AttackEnd();
				// Stopping the timer and ending the attack leaves the surfacing animation
				// unplayed.
				return;
			}

			//如果已经创建的次数大于等于创建的最大次数时，则停止执行
			if (hadCreateCount >= (createCount - 1))
			{
				//进行结束钻地动画方法
				EndBurrow();
				// hadCreateCount reaches 3 after three stabs. The fourth tick of the 4-tick timer
				// therefore surfaces the boss instead of stabbing.
				return;
			}

			//产生随机偏移
			int shapeValue = Random.Range(-4, 5);
			// Unlike the rocks, x moves on from the previous stab by 5·(-4..4) units. The edge
			// check then mirrors the step: with shapeValue 3, x gains 15 and then loses 30, a net
			// -15.
			createPosition.x += intervalDistance * shapeValue;
			//如果创建尖刺的位置在左右边界之外
			if (createPosition.x <= (BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + intervalDistance) || createPosition.x >= (BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - intervalDistance))
			{
				//在本次的基础上向反方向移动
				createPosition.x += (intervalDistance * (-shapeValue * 2));
			}

			//发射尖刺
			ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_BurrowTailStabAttack", this, createPosition, Quaternion.identity, effectController =>
			{
				//创建音效
				BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "Burrow_BurrowTailStabAttack", (audioSource) =>
				{
					// The stab sound is on the stab effect, not on the boss.
					audioSource.Play();
				});

				//设置事件
				effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
				{
					{35,()=>{
						//设置伤害
						effectController.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
						// Damage is set and the collider opened only at frame key 35, so the stab
						// cannot hit before then.
						effectController.OpenClosedCollider(true);

						//尾巴顶端子弹个数
						int totalCount = 4;
						//角度
						float angle = 40;
						//发射位置
						Vector3 shootPosition = effectController.transform.position + Vector3.up;
						// The loop starts with angle 40. It fires at 130°, then 50°; after the
						// second shot the angle doubles to 80, so the next two fire at 170° and
						// 10°. The bullets fly along their rotated right vector.
						for (int i = 0; i < totalCount; i++)
						{
							//计算出角度（发射子弹）
							Quaternion quaternion = Quaternion.AngleAxis(90+angle, Vector3.forward);
							// Each bullet starts 1 unit above the stab.
							CreateTailTopBulletEffect(shootPosition, quaternion);

							//每两发子弹
							if (i % 2 != 0)
							{
								//间隔角度翻倍
								angle += angle;
							}

							//朝向相反
							angle = -angle;
						}
					}},
					{50,()=>{effectController.OpenClosedCollider(false);}},
				});
			});

			//创建计数+1
			hadCreateCount++;
		}, defaultTime: intervalTime);
	}

	//结束钻地动作
	private void EndBurrow()
	{
		//在执行过程中怪物被晕眩
		if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
		{
			//停止执行
			AttackEnd();
			// A stunned boss skips the surfacing animation and ends the attack.
			return;
		}

		//播放钻地结束
		CharacterAnimator.CrossFadeInFixedTime("Base Layer.Burrow.BurrowEnd", 0.25f, 0, 0f);
	}
	//创建结束钻地突刺特效
	public void CreateEndBurrowTailStabEffect()
	{
		//在执行过程中怪物被晕眩
		if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
		{
			//停止执行
			AttackEnd();
			// When stunned, the boss ends the attack here, and the collider is not re-enabled by
			// this method.
			return;
		}

		//如果射线检测不为空
		if (groundHitInfo.transform)
		{
			// Only y is snapped to the stored ground; x stays where the boss is.
			transform.position = new Vector3(transform.position.x, groundHitInfo.point.y);
		}

		//创建出来的位置
		Vector3 createPosition = transform.position;

		// The surfacing effect carries its own sound.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_BurrowEnd", this, createPosition, Quaternion.identity, effectController =>
		{
			//创建音效
			BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "Burrow_BurrowEnd", (audioSource) =>
			{
				// The sound is tied to the effect object.
				audioSource.Play();
			});
		});

		//重新打开碰撞器
		ShowHideRigidbodyCollider(true);
	}

	//扔火球的攻击方式(间距：大于10f)
	public void ThrowFireballAttackMethod()
	{
		// OutsideDistance is 10, so this attack is only picked with the target at least 10 units
		// away. It has a 20-second ready cooldown.
		Debug.Log("扔火球");

		//播放动画
		CharacterAnimator.CrossFadeInFixedTime("Base Layer.ThrowFireball", 0.25f, 0, 0f);
	}
	//创建扔火球音效
	public void CreateThrowFireballSound()
	{
		//创建音效
		BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ThrowFireball", (audioSource) =>
		{
			// The throw sound follows the boss.
			audioSource.Play();
		});
	}
	//创建扔火球举起火球特效
	public void CreateThrowFireballEffect()
	{
		//如果没设置手掌点则退出
		if (!leftHandPoint || !rightHandPoint)
		{
			// Both hand anchors must exist, even though only the facing hand is used.
			return;
		}

		//根据角色朝向，设定爆发的父对象
		Transform parent = BodyDirection.right.x > 0 ? rightHandPoint : leftHandPoint;

		// The held fireball is created and then attached in the callback.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ThrowFireball", this, Vector3.negativeInfinity, callBack: effectController =>
		{
			//添加受伤隐藏组件
			AddBeHurtHideEffect(effectController);

			// The parent is the right hand when facing right and the left hand otherwise.
			effectController.transform.SetParent(parent);
			// A zero offset puts it on the palm.
			effectController.transform.localPosition = Vector3.zero;
			// It takes the hand's rotation.
			effectController.transform.localRotation = Quaternion.identity;
		});
	}
	//创建扔火球火球特效
	public void CreateThrowFireballFireballEffect()
	{
		//如果没设置手掌点则退出
		if (!leftHandPoint || !rightHandPoint)
		{
			// Both hands are required again before the fireball is launched.
			return;
		}

		//根据角色朝向，设定手掌点
		Vector3 createPosition = (Vector2)(BodyDirection.right.x > 0 ? rightHandPoint.position : leftHandPoint.position);
		// The spawn point is the facing hand's position with z dropped. The rotation is the
		// body's, so the fireball's right vector points where the boss faces.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ThrowFireball_Fireball", this, createPosition, BodyDirection.rotation, (effectController) =>
		{
			// Gravity is on, so the launch arcs downward.
			effectController.rb.useGravity = true;
			// Opened once here, unlike the melee effects that open and close the collider
			// on animation frames. The fireball can hit for its whole flight.
			effectController.OpenClosedCollider(true);
			// Base damage is 40, the highest of this boss's effects.
			effectController.SetHurtValue(40 + (AtMapIndex - 1) * 40 * CharacterData.AdditionalAttackPowerPercentage);
			// The fireball is pushed 25 along its right vector, which is the facing direction.
			effectController.AddForce(effectController.transform.right * 25);
			// This callback is registered under the key "Enter_Ground".
			effectController.AddOnTriggerEnterCallBack("Enter_Ground", (other) =>
			{
				//如果碰的是地面
				if (other.transform.CompareTag("Ground"))
				{
					// On touching Ground-tagged colliders, gravity is turned off so the fireball
					// stops falling.
					effectController.rb.useGravity = false;
					// Vertical speed is cleared and horizontal speed is kept.
					effectController.rb.velocity = new Vector3(effectController.rb.velocity.x, 0);
					// The fireball is then snapped onto the collider it touched.
					ToolExpand.SetTransformOnGroundWallCeiling(effectController.transform, other);
				}
			});
		});
	}

	//尾巴顶端射击的攻击方式(间距：小于等于15f)
	public void TailTopShootingAttackMethod()
	{
		// InsideDistance is 15, so the target must be within 15 units. It has a 15-second ready
		// cooldown.
		Debug.Log("尾巴顶端射击");

		//播放动画
		CharacterAnimator.CrossFadeInFixedTime("Base Layer.TailTopShooting", 0.25f, 0, 0f);
	}
	//创建尾巴顶端充能特效
	public void CreateTailTopShootingStartEffect()
	{
		// The charge glow is created at the tail tip.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TailTopShootingStart", this, Vector3.negativeInfinity, callBack: effectController =>
		{
			// It is attached to tailTopPoint.
			effectController.transform.SetParent(tailTopPoint);
			// A zero offset puts it on the tip.
			effectController.transform.localPosition = Vector3.zero;
			// It takes the tip's rotation.
			effectController.transform.localRotation = Quaternion.identity;
		});

		//创建开始发光音效
		BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "TailTopShooting", (audioSource) =>
		{
			// The charge sound follows the boss.
			audioSource.Play();
		});
	}
	//创建尾巴顶端射击特效
	public void CreateTailTopShootingEffect()
	{
		//如果没设置尾巴顶端则退出
		if (!tailTopPoint)
		{
			// With no tail tip anchor, no volleys are fired at all.
			return;
		}

		//发射间隔时间
		float intervalTime = 2f;
		//子弹的间隔时间
		float childIntervalTime = 0.5f;
		//间隔角度
		float intervalAngle = 30f;
		//发起的角度（为了看起来更平滑，所以使用发射角度的一半）
		float startAngle = -intervalAngle / 2;

		//计算子弹的发射次数
		int totalCount = Mathf.RoundToInt(intervalTime / childIntervalTime);

		//每次的发射数量
		int createCount = 3;
		// addCount flips sign after every volley, so the bullet count alternates.
		int addCount = -1;
		//50%概率减少发射数量
		if (ToolExpand.RandomProbability(50))
		{
			// On the 50% branch the first volley has 2 bullets instead of 3.
			createCount += addCount;
			// The next change is then +1, back to 3.
			addCount = -addCount;

			//角度的一半
			startAngle = Mathf.Abs(startAngle) - intervalAngle / 2;
		}

		//发起多帧计时事件
		ToolExpand.TimeExpand.StartCountdownTiming(this, this, "TailTopShooting", childIntervalTime, totalCount, () =>
		{
			//在执行过程中怪物被晕眩
			if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
			{
				//停止执行
				ToolExpand.TimeExpand.StopCountdownTiming(this, "TailTopShooting");
				// Later volleys are cancelled. The attack is not ended here.
				return;
			}

			//充能特效
			ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TailTopShooting", this, Vector3.negativeInfinity, callBack: effectController =>
			{
				// Each volley shows a flash at the tail tip.
				effectController.transform.SetParent(tailTopPoint);
				// It is placed on the tip.
				effectController.transform.localPosition = Vector3.zero;
				// It takes the tip's rotation.
				effectController.transform.localRotation = Quaternion.identity;
			});

			//按当前数量发射子弹
			for (int i = 0; i < createCount; i++)
			{
				//注意，角度一定是向负的，否则方向发射不正确
				//计算出角度
				Quaternion quaternion = BodyDirection.rotation * Quaternion.AngleAxis(-(startAngle + (i + 1) * intervalAngle), Vector3.forward);

				// There are round(2 / 0.5) = 4 volleys. A 3-bullet volley with startAngle -15
				// fires at -15°, -45° and -75° relative to the body. A 2-bullet volley with
				// startAngle 0 fires at -30° and -60°, so the spread alternates, offset by half a
				// step.
				CreateTailTopBulletEffect((Vector2)tailTopPoint.position, quaternion);
			}

			//发射数量变化
			createCount += addCount;
			// Together with the startAngle update below, this switches between the 3-bullet and
			// 2-bullet patterns.
			addCount = -addCount;

			//角度的一半
			startAngle = Mathf.Abs(startAngle) - intervalAngle / 2;
		}, defaultTime: childIntervalTime);
	}
	//创建尾巴顶端射击子弹
	private void CreateTailTopBulletEffect(Vector3 createPosition, Quaternion quaternion)
	{
		// Both the stab bursts and the tail volleys fire through this method.
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TailTopBullet", this, createPosition, quaternion, effectController =>
		{
			//发射物火花路径
			string effectPrefabPath_Hit = loadResourcesPrefabsPath + "Effect_TailTopBulletHit";
			//设置为触发后进行销毁
			effectController.SetIsTriggerDisappear(true);
			//设置发射物火花路径
			effectController.SetHitEffectPrefabPath(effectPrefabPath_Hit);
			//打开碰撞器
			effectController.OpenClosedCollider(true);
			//设置伤害
			effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

			// The bullet is pushed 25 along its rotated right vector.
			effectController.AddForce(effectController.transform.right * 25);
			// This callback is registered under the key "Enter_GroundWall".
			effectController.AddOnTriggerEnterCallBack("Enter_GroundWall", (other) =>
			{
				//如果碰的是地面或墙壁
				if (other.transform.CompareTag("Ground") || other.transform.CompareTag("Wall"))
				{
					//获取位置
					Vector3 hitPoint = other.ClosestPointOnBounds(effectController.transform.position - (effectController.rb.velocity * 0.02f));
					//创建实际外壳碰撞产生的火花等
					ToolExpand.CreateEffect(effectPrefabPath_Hit, this, hitPoint, Quaternion.identity, null, false, false);

					//让当前特效自动失活
					effectController.PushPool();
				}
			});
		});
	}

	//前扑甩尾的攻击方式(间距：小于等于10f)
	public void ForwardStabFlickTheTailAttackMethod()
	{
		// InsideDistance is 10, with a 15-second ready cooldown.
		Debug.Log("前扑甩尾");

		//播放动画
		CharacterAnimator.CrossFadeInFixedTime("Base Layer.ForwardStabFlickTheTail", 0.25f, 0, 0f);
	}
	//创建前扑甩尾准备音效
	public void CreateForwardStabFlickTheTailSound()
	{
		//创建音效
		BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ForwardStabFlickTheTail", (audioSource) =>
		{
			//如果组件失效则退出
			if (!audioSource)
			{
				// A missing AudioSource is skipped.
				return;
			}

			// The sound follows the boss.
			audioSource.Play();
		});
	}
	//创建前扑甩尾特效
	public void CreateForwardStabFlickTheTailEffect(int attackIndex)
	{
		//攻击开始碰撞器帧
		int startColliderFrame = 0;
		//攻击结束碰撞器帧
		int endColliderFrame = 0;
		//攻击位移力
		Vector3 attackForce = Vector3.zero;
		//摄像头震动的时间（为0则不震动）
		float cameraShakeTime = 0;
		//摄像机震动的强度
		Vector3 cameraShakeStrength = Vector3.negativeInfinity;

		//拼接路径字符串
		string effectName = string.Empty;
		// hurtValue is the base value that the damage scaling below multiplies.
		float hurtValue = 0;
		//根据类型区分
		switch (attackIndex)
		{
			//攻击A
			case 1:
				{
					// Hit A of the lunge.
					effectName = "Effect_ForwardStabFlickTheTail_AttackA";

					// The collider opens at frame key 5.
					startColliderFrame = 5;
					// The collider closes at frame key 15.
					endColliderFrame = 15;
					// This force is handed to OpenClosedCollider along with the hit.
					attackForce = new Vector3(10, 0);
					// A 0.15-second camera shake goes with the hit.
					cameraShakeTime = 0.15f;
					// Vector2.one·10 becomes (10,10,0).
					cameraShakeStrength = Vector2.one * 10;

					// Base damage is 25, which is 25·(1+3·pct) at AtMapIndex 4.
					hurtValue = 25;
					// Index 1 ends here.
					break;
				}
			//攻击B
			case 2:
				{
					// Hit B comes later in the animation.
					effectName = "Effect_ForwardStabFlickTheTail_AttackB";

					// The collider opens at frame key 45.
					startColliderFrame = 45;
					// The collider closes at frame key 60.
					endColliderFrame = 60;
					// It uses the same push as hit A.
					attackForce = new Vector3(10, 0);
					// It uses the same shake time as hit A.
					cameraShakeTime = 0.15f;
					// It uses the same shake strength as hit A.
					cameraShakeStrength = Vector2.one * 10;

					// Base damage is 30.
					hurtValue = 30;
					// Index 2 ends here.
					break;
				}
		}


		//如果拼接后的路径为空则退出
		if (string.IsNullOrEmpty(effectName))
			return;

		//拼接成最终路径
		effectName = loadResourcesPrefabsPath + effectName + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
		// The facing suffix is appended just before creation.
		ToolExpand.CreateEffect(effectName, this, Vector3.negativeInfinity, callBack: effectController =>
		{
			//添加受伤隐藏组件
			AddBeHurtHideEffect(effectController);

			// The hitbox follows the boss.
			effectController.transform.SetParent(transform);
			// z is dropped for the 2D plane.
			effectController.transform.position = (Vector2)transform.position;

			//如果开始和结束帧相同
			if (startColliderFrame == endColliderFrame)
			{
				// Equal frame keys leave the effect as a visual only, with no damage and no
				// collider events.
				return;
			}

			//设置伤害
			effectController.SetHurtValue(hurtValue + (AtMapIndex - 1) * hurtValue * CharacterData.AdditionalAttackPowerPercentage);

			//设置事件
			effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
			{
				{startColliderFrame,()=>{effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength);}},
				{endColliderFrame,()=>{effectController.OpenClosedCollider(false);}},
			});
		});
	}
	#endregion
}
