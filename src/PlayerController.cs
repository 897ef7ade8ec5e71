/*
 * Drives the player character each frame: Update reads input through the SettingManage singleton
 * and the UI panel, then handles dodge, walking, jumping, ladders, falling strikes, pass-through
 * platforms and wear items, and writes the result to rb and the animator. FixedUpdate wakes nearby
 * enemies and refreshes groundHitInfo. The collision and trigger callbacks maintain state that
 * Update reads, such as isExitGround, jumpCount, throughGround, ladder, noForce and
 * interactiveItemController. Animation events such as StartAttack, EndDodgeAnimation and
 * StartClimb move CurrentAnimationStatus between states, with EndPlayerAnimation closing the
 * active state before a new one starts. Damage runs through BeHurt, and timed effects run through
 * AddCharacterEffectStatus and RemoveCharacterEffectStatus using named countdown timers.
 * InitCharacterController must run first, because most members dereference PlayerData,
 * BodyDirection, the two colliders and the UI icon lists it sets up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XInputDotNetPure;
using DG.Tweening;

/// <summary>
/// 玩家控制器
/// </summary>
public class PlayerController : CharacterController
{
	#region 参数设置

	public bool timestop;

	public bool timerestart;

	public bool behurt;

	#region 游戏功能
	/// <summary>
	/// 移动速度.
	/// </summary>
	public float Speed = 10f;

	/// <summary>
	/// 跳跃高度.
	/// </summary>
	public float JumpHeight = 5f;

	/// <summary>
	/// 跳跃最多次数
	/// </summary>
	public int JumpMaxCount = 2;

	/// <summary>
	/// 攻击保持持续时间
	/// </summary>
	public float AttackKeepTime = 0.75f;

	/// <summary>
	/// 闪避冷却号时间 .
	/// </summary>
	public float DodgeCDTime = 1f;

	/// <summary>
	/// 闪避速度.
	/// </summary>
	public float DodgeSpeed = 15f;

	/// <summary>
	/// 瞬移冷却时间 
	/// </summary>
	public float FastMovingCDTime = 1f;

	/// <summary>
	/// 瞬移速度.
	/// </summary>
	public float FastMovingSpeed = 55f;

	/// <summary>
	/// 允许闪避持续时间
	/// </summary>
	public float AllowShieldTime = 0.5f;

	/// <summary>
	/// 受击后免疫时间
	/// </summary>
	public float AvoidBeHurtTime = 0.15f;

	/// <summary>
	/// 是否开始接受玩家输入事件
	/// </summary>
	[HideInInspector]
	public bool AllowInputEvent { get; set; } = true;

	/// <summary>
	/// 使用特效预制体文件夹地址
	/// </summary>
	[HideInInspector]
	public string LoadResourcesPrefabsPath { get; } = "Prefabs/Player/Effect/";
	#endregion

	#region 游戏角色组件
	/// <summary>
	/// 重击倒地IK朝向
	/// </summary>
	public Transform IKTraget;

	/// <summary>
	/// 角色腰部位置
	/// </summary>
	private Transform _bodyBoneTransform;

	/// <summary>
	/// 角色腰部位置
	/// </summary>
	[HideInInspector]
	public Transform BodyBoneTransform
	{
		// Returns the humanoid chest bone when there is one and otherwise the character's own
		// transform, so callers such as the dodge-ready effect receive a transform to parent to
		// either way.
		get
		{
			// The bone lookup repeats on each read while nothing is cached, so an animator that
			// becomes available later is still picked up; a non-humanoid rig never fills the
			// cache.
			if (!_bodyBoneTransform && CharacterAnimator && CharacterAnimator.isHuman)
			{
				_bodyBoneTransform = CharacterAnimator.GetBoneTransform(HumanBodyBones.Chest);
			}
			if (!_bodyBoneTransform)
			{
				// Fallback for a missing animator or a non-humanoid rig: effects attach to the
				// character root instead of the chest.
				return transform;
			}
			return _bodyBoneTransform;
		}
	}

	/// <summary>
	/// 角色攀爬位置
	/// </summary>
	private Transform climbPoint = null;

	/// <summary>
	/// 角色上半身碰撞体
	/// </summary>
	private Collider playerTopHalfCollider;

	/// <summary>
	/// 角色下半身碰撞体
	/// </summary>
	private Collider playerDownHalfCollider;
	#endregion

	#region 游戏角色状态
	/// <summary>
	/// 角色是否进行滑铲
	/// </summary>
	private bool isRoll = false;

	/// <summary>
	/// 禁止改变角色模型朝向
	/// </summary>
	private bool noChangeRotation = false;

	/// <summary>
	/// 角色攻击持续时间
	/// </summary>
	private float attackKeepTime = 0f;

	/// <summary>
	/// 是否是跳跃后下落
	/// </summary>
	private bool isJumpEnd = false;

	/// <summary>
	/// 角色不在允许自身被力作用
	/// </summary>
	private bool noForce = false;

	/// <summary>
	/// 角色是否在强制受力
	/// </summary>
	private bool mandatoryForce = false;

	/// <summary>
	/// 是否可以穿墙
	/// </summary>
	private bool isThrough = false;

	/// <summary>
	/// 角色是否在高速移动
	/// </summary>
	private bool isFastMoveing = false;

	/// <summary>
	/// 允许闪避
	/// </summary>
	private bool allowDodge = true;

	/// <summary>
	/// 跳跃可用高度次数
	/// </summary>
	private int jumpCount = 0;

	/// <summary>
	/// 角色是否在下降
	/// </summary>
	private bool isDown = false;

	/// <summary>
	/// 角色是否允许穿墙
	/// </summary>
	private bool allowThrough = false;

	/// <summary>
	/// 角色移动方向
	/// </summary>
	private int moveDirection = 0;

	/// <summary>
	/// 角色闪避方向
	/// </summary>
	private int dodgeDirection = 0;

	/// <summary>
	/// 角色是否已经离地
	/// </summary>
	private bool isExitGround = false;

	/// <summary>
	/// 攻击时是否具有攻击力
	/// </summary>
	private bool isAttackForceing = false;

	/// <summary>
	/// 技能释放前是否具有力做用
	/// </summary>
	private bool isReadySkill = false;

	/// <summary>
	/// 力释放角度开始渐变的角度值
	/// </summary>
	private float releaseSkillAngle = 0f;

	/// <summary>
	/// 是否开始释放技能
	/// </summary>
	private bool isReleaseSkill = false;

	/// <summary>
	/// 角色初始动画索引
	/// </summary>
	private int attackIndexOnStart = 0;

	/// <summary>
	/// 是否正在使用后摇回复道具
	/// </summary>
	private bool isUsingItemBack = false;

	/// <summary>
	/// 受击时霸体攻击是否有效
	/// </summary>
	private bool isAdditionalBeHurtNotBreakAttack = false;

	/// <summary>
	/// 是否已连接手柄
	/// </summary>
	private bool isHadJoystickConnect = false;
	#endregion

	#region 游戏角色交互
	/// <summary>
	/// 互动控制器
	/// </summary>
	private ToolExpand.IInteractiveItemController interactiveItemController;

	/// <summary>
	/// 被处决的敌人
	/// </summary>
	private EnemyController beExecuteEnemy;
	#endregion

	#region 各种存储信息
	/// <summary>
	/// 当前角色所在的斜坡
	/// </summary>
	private Transform uponGroundSlope = null;

	/// <summary>
	/// 当前角色可以穿过的的地面信息
	/// </summary>
	private Transform throughGround = null;

	/// <summary>
	/// 梯子
	/// </summary>
	private Transform ladder = null;

	/// <summary>
	/// 墙
	/// </summary>
	private Transform wall = null;
	#endregion

	#region 游戏角色道具

	/// <summary>
	/// 总体游戏UI面板管理
	/// </summary>
	private UI_PlayerUIPanelController playerUIPanelController = null;
	#endregion

	#region UI自定义对象缓存

	#region 变量

	/// <summary>
	/// 可变换的武器图标预览界面列表
	/// </summary>
	private List<Transform> changeableWeaponItemIconPanelList = new List<Transform>();

	/// <summary>
	/// 可变换的道具图标预览界面列表
	/// </summary>
	private List<Transform> changeableItemIconPanelList = new List<Transform>();

	/// <summary>
	/// 可变换的武器背包图标预览界面列表
	/// </summary>
	private List<Transform> changeableWeaponBagIconPanelList = new List<Transform>();

	/// <summary>
	/// 武器按下键位存储
	/// </summary>
	public Stack<ToolExpand.IPlayerWearItemController> weaponKeyDownStack = new Stack<ToolExpand.IPlayerWearItemController>();

	#endregion

	#endregion
	#endregion

	#region 参数
	/// <summary>
	/// 输入轴方向
	/// </summary>
	private float totalInputAxis_Horizontal = 1f;
	/// <summary>
	/// Both axis factors are 1 normally; InversionInputControlHorizontal and
	/// InversionInputControlVertical set them to -1 for 控制反转, and Update multiplies the raw key
	/// direction by them.
	/// </summary>
	private float totalInputAxis_Vertical = 1f;
	#endregion

	#region 属性
	/// <summary>
	/// 是否处于闪避无敌
	/// </summary>
	[HideInInspector]
	public bool IsDodge { get; private set; }

	/// <summary>
	/// 是否正在攻击
	/// </summary>
	[HideInInspector]
	public bool IsAttack { get; private set; }

	/// <summary>
	/// 受击后是否免疫伤害
	/// </summary>
	[HideInInspector]
	public bool IsAfterHurtAvoidBeHurt { get; private set; }

	/// <summary>
	/// 额外的免疫伤害
	/// </summary>
	[HideInInspector]
	public bool IsAdditionalAvoidBeHurt { get; set; }

	/// <summary>
	/// 是否不会受到伤害
	/// </summary>
	[HideInInspector]
	public bool IsNotBeHurt
	{
		get
		{
			// Any one condition is enough: no action or input allowed, dodge invulnerability, the
			// post-hit window, 免疫伤害 immunity, or the 闪避, 攀爬 or 死亡 status.
			return !AllowAction || !AllowInputEvent || IsDodge || IsAfterHurtAvoidBeHurt || IsAdditionalAvoidBeHurt
				|| ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.闪避, CharacterAnimationStatusEnum.攀爬, CharacterAnimationStatusEnum.死亡);
		}
	}

	/// <summary>
	/// 是否允许被击退
	/// </summary>
	[HideInInspector]
	public bool IsAllowBeRepel
	{
		get
		{
			// Knockback is allowed only while the character can act, is not in item-use recovery,
			// and is in 行走 or 待机; every other state resists it.
			return AllowAction && !isUsingItemBack && ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.行走, CharacterAnimationStatusEnum.待机);
		}
	}

	/// <summary>
	/// 是否不允许隐身
	/// </summary>
	[HideInInspector]
	public bool IsNotAllowHidingBody
	{
		get
		{
			// Hiding is blocked during attacks and both item-use states, except when the item in
			// use is the HP recovery item.
			return ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.不可打断使用道具, CharacterAnimationStatusEnum.可打断使用道具)
				&& !(currentWearItem is PlayerRecoveryHPItemController);
		}
	}

	/// <summary>
	/// 横轴输入
	/// </summary>
	[HideInInspector]
	public float HorizontalInput { get; private set; }

	/// <summary>
	/// 纵轴输入
	/// </summary>
	[HideInInspector]
	public float VerticalInput { get; private set; }

	/// <summary>
	/// 玩家数据
	/// </summary>
	[HideInInspector]
	public PlayerDataClass PlayerData { get; set; }

	/// <summary>
	/// 是否存在已选择的额外属性
	/// </summary>
	[HideInInspector]
	public bool IsExistPlayerAdditionalAttribute
	{
		get
		{
			// Builds the full attribute list, a new list on each read, and reports whether any
			// entry is checked; without PlayerData or an attribute block it is false, which lets
			// the Total* getters dereference PlayerAdditionalAttribute only after this check
			// passes.
			if (PlayerData != null && PlayerData.PlayerAdditionalAttribute != null)
			{
				return FixedTotalPlayerAdditionalAttributeItemList.Exists((item) =>
				{
					return item.IsAttributeItemCheck;
				});
			}
			return false;
		}
	}

	/// <summary>
	/// 额外攻击力强化百分比
	/// </summary>
	[HideInInspector]
	public float AdditionalAttackPowerStrengthenPercentage { get; set; }

	/// <summary>
	/// 额外移动速度
	/// </summary>
	[HideInInspector]
	public float AdditionalSpeed { get; set; }

	/// <summary>
	/// 额外暴击率
	/// </summary>
	[HideInInspector]
	public float AdditionalCritProbability { get; set; }

	/// <summary>
	/// 额外受伤百分比
	/// </summary>
	[HideInInspector]
	public float AdditionalBeHurtValuePercentage { get; set; }

	/// <summary>
	/// 攻击力强化百分比
	/// </summary>
	[HideInInspector]
	public float AttackPowerStrengthenPercentage { get; set; }

	/// <summary>
	/// 总攻击力强化百分比
	/// </summary>
	public float TotalAttackPowerStrengthenPercentage
	{
		get
		{
			// Starts from the base plus the temporary percentage raised by 攻击伤害提升, then adds
			// PlayerData's strengthen value and, when those attributes are checked, the low-HP
			// bonus and the ABAA attack bonus.
			float totalValue = AttackPowerStrengthenPercentage + AdditionalAttackPowerStrengthenPercentage;

			if (PlayerData != null)
			{
				totalValue += PlayerData.PowerStrengthenValue;

				if (IsExistPlayerAdditionalAttribute)
				{
					if (PlayerData.PlayerAdditionalAttribute.IsLowHPHighAttackPower.IsAttributeItemCheck)
					{
						float lowHPValue = 0f;
						// Every threshold whose key is at or above the current HP ratio overwrites
						// lowHPValue, so the last matching entry in enumeration order wins; with
						// entries 0.5→0.1 then 0.25→0.2 and HP 20 of 100 (ratio 0.2), both match
						// and 0.2 is used, while at ratio 0.4 only the first matches and 0.1 is
						// used.
						foreach (var item in PlayerData.PlayerAdditionalAttribute.LowHPHighAttackPowerDictionary_Fixed)
						{
							if (PlayerData.HP / PlayerData.MaxHP <= item.Key)
							{
								lowHPValue = item.Value;
							}
						}
						totalValue += lowHPValue;
					}

					if (PlayerData.PlayerAdditionalAttribute.IsAdditionalBeHurtValueAdditionalAttackPower.IsAttributeItemCheck)
					{
						totalValue += PlayerData.PlayerAdditionalAttribute.ABAA_AdditionalAttackPower_Fixed;
					}
				}
			}

			return totalValue;
		}
	}

	/// <summary>
	/// 总暴击率
	/// </summary>
	public float TotalCritProbability
	{
		get
		{
			// Starts from the temporary crit raised by 暴击率提升, then adds the saved crit probability
			// and the two checked attribute bonuses.
			float totalValue = AdditionalCritProbability;

			if (PlayerData != null)
			{
				totalValue += PlayerData.CritProbability;

				if (IsExistPlayerAdditionalAttribute)
				{
					if (PlayerData.PlayerAdditionalAttribute.IsAdditionalCritProbability.IsAttributeItemCheck)
					{
						totalValue += PlayerData.PlayerAdditionalAttribute.AdditionalCritProbabilityValue_Fixed;
					}

					if (PlayerData.PlayerAdditionalAttribute.IsAdditionalBeHurtValueAdditionalCritProbability.IsAttributeItemCheck)
					{
						totalValue += PlayerData.PlayerAdditionalAttribute.ABACP_AdditionalCritProbability_Fixed;
					}
				}
			}

			return totalValue;
		}
	}

	/// <summary>
	/// 总道具冷却时间减少百分比
	/// </summary>
	public float TotalReduceItemCDTimePercentage
	{
		get
		{
			float totalValue = 0f;

			// IsExistPlayerAdditionalAttribute is tested first, so PlayerData and its attribute
			// block are known to exist before the reduced-cooldown item is read; otherwise the
			// result is 0.
			if (IsExistPlayerAdditionalAttribute && PlayerData.PlayerAdditionalAttribute.IsReducedCooldownTime.IsAttributeItemCheck)
			{
				totalValue += PlayerData.PlayerAdditionalAttribute.ReducedCooldownTime_Fixed;
			}

			return totalValue;
		}
	}

	/// <summary>
	/// 总移动速度
	/// </summary>
	public float TotalSpeed
	{
		get
		{
			// Base is Speed plus temporary AdditionalSpeed; with Speed 10 and one active 移动速度提升 of
			// 3 this starts at 13 before attribute bonuses.
			float totalValue = Speed + AdditionalSpeed;

			if (IsExistPlayerAdditionalAttribute)
			{
				if (PlayerData.PlayerAdditionalAttribute.IsLowHPHighSpeed.IsAttributeItemCheck)
				{
					float lowHPValue = 0f;
					// Same threshold rule as the attack bonus: the last entry whose key is at or
					// above HP/MaxHP supplies the value, and 0 is used if none match.
					foreach (var item in PlayerData.PlayerAdditionalAttribute.LowHPHighSpeedDictionary_Fixed)
					{
						if (PlayerData.HP / PlayerData.MaxHP <= item.Key)
						{
							lowHPValue = item.Value;
						}
					}
					totalValue += lowHPValue;

					// Each read with the low-HP speed attribute checked fires either the increase
					// or the decrease event; Update reads TotalSpeed every frame, so listeners get
					// one of these events per frame while the attribute is checked.
					if (lowHPValue > 0f)
					{
						BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度增加, this);
					}
					else
					{
						BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度减少, this);
					}
				}

				if (PlayerData.PlayerAdditionalAttribute.IsOutofFightingAdditionalSpeed.IsAttributeItemCheck)
				{
					// The out-of-fighting bonus applies only while OutofFighting_IsFighting is
					// false; BeHurt sets that flag to true when this attribute is checked.
					totalValue += PlayerData.PlayerAdditionalAttribute.OutofFighting_IsFighting ? 0f : PlayerData.PlayerAdditionalAttribute.OutofFightingAdditionalSpeedValue_Fixed;
				}

				if (PlayerData.PlayerAdditionalAttribute.IsAdditionalBeHurtValueAdditionalSpeed.IsAttributeItemCheck)
				{
					totalValue += PlayerData.PlayerAdditionalAttribute.ABAS_AdditionalSpeed_Fixed;
				}
			}

			return totalValue;
		}
	}

	/// <summary>
	/// 总受伤百分比
	/// </summary>
	public float TotalBeHurtValuePercentage
	{
		get
		{
			// Each ABA* attribute that adds attack, crit or speed also adds its own hurt
			// percentage here; BeHurt then multiplies incoming damage by one plus this total.
			float totalValue = AdditionalBeHurtValuePercentage;

			if (IsExistPlayerAdditionalAttribute)
			{
				if (PlayerData.PlayerAdditionalAttribute.IsAdditionalBeHurtValueAdditionalAttackPower.IsAttributeItemCheck)
				{
					totalValue += PlayerData.PlayerAdditionalAttribute.ABAA_AAdditionalBeHurtValue_Fixed;
				}

				if (PlayerData.PlayerAdditionalAttribute.IsAdditionalBeHurtValueAdditionalCritProbability.IsAttributeItemCheck)
				{
					totalValue += PlayerData.PlayerAdditionalAttribute.ABACP_AAdditionalBeHurtValue_Fixed;
				}

				if (PlayerData.PlayerAdditionalAttribute.IsAdditionalBeHurtValueAdditionalSpeed.IsAttributeItemCheck)
				{
					totalValue += PlayerData.PlayerAdditionalAttribute.ABAS_AAdditionalBeHurtValue_Fixed;
				}
			}

			return totalValue;
		}
	}

	/// <summary>
	/// 全部额外属性列表
	/// </summary>
	public List<PlayerAdditionalAttributeItemSaveFileDataClass> FixedTotalPlayerAdditionalAttributeItemList
	{
		get
		{
			// Returns null without PlayerData or an attribute block; otherwise returns a new list
			// of the 25 attribute entries in this fixed order, which callers iterate to find or
			// count checked entries.
			List<PlayerAdditionalAttributeItemSaveFileDataClass> itemList = null;

			if (PlayerData != null && PlayerData.PlayerAdditionalAttribute != null)
			{
				itemList = new List<PlayerAdditionalAttributeItemSaveFileDataClass>();
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAdditionalCritProbability);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsBeHurtNotBreakAttack);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsStayAttackAdditionalAttackPower);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsLowHPHighAttackPower);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAdditionalBeHurtValueAdditionalAttackPower);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAdditionalBeHurtValueAdditionalCritProbability);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAdditionalBeHurtValueAdditionalSpeed);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsChangeCritHurtValue);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsBackstabAdditionalAttackPower);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsDodgeAdditionalCallBack);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsBeHurtAdditionalCallBack);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsReducedCooldownTime);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAttackReturnHP);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsNotBeControl);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsReduceRecoveryHPItemGetKeyTime);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsEnemyDeathRecoveryHP);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsChangeRecoveryHPValue);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAdditionalAvoidBeHurtTime);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsChangeDodgeCDTime);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAdditionalDodgeDistance);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsLowHPHighSpeed);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsOutofFightingAdditionalSpeed);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAdditionalWeaponUseWearItemMaxCount);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAdditionalFarRangeWeaponBulletCDTime);
				itemList.Add(PlayerData.PlayerAdditionalAttribute.IsAdditionalGetMoneyCount);
			}

			return itemList;
		}
	}
	#endregion

	#region 公共方法体

	#region Update
	protected override void Update()
	{
		#region ==判断是否在使用手柄操控游戏==
		// A pad counts as connected only if some entry from Input.GetJoystickNames is non-empty;
		// Unity can keep empty names for unplugged pads, so the array length alone does not tell.
		bool isDetectionHadJoystickConnect = false;
		for (var i = 0; i < Input.GetJoystickNames().Length; i++)
		{
			if (!string.IsNullOrEmpty(Input.GetJoystickNames()[i]))
			{
				isDetectionHadJoystickConnect = true;
			}
		}

		// Device changes are acted on only while the player can act and take input, or while
		// objectTimeScale is 0, such as when the game is paused.
		if (AllowAction && AllowInputEvent || objectTimeScale.Equals(0))
		{
			// Comparing the stored flag with this frame's detection makes the pause and
			// control-scheme switch happen once per plug or unplug rather than every frame.
			if ((isHadJoystickConnect && !isDetectionHadJoystickConnect) || (!isHadJoystickConnect && isDetectionHadJoystickConnect))
			{
				isHadJoystickConnect = isDetectionHadJoystickConnect;

				BaseSingleManage<GameManage>.Instance.PauseGame(true);// 暂停游戏

				BaseSingleManage<SettingManage>.Instance.ChangeGameControlInputType(isHadJoystickConnect ? GameControlInputTypeEnum.手柄 : GameControlInputTypeEnum.键盘鼠标);	// 手柄输入事件
			}
		}
		#endregion

		#region ==道具使用==
		/// <summary>
		/// 恢复HP道具
		/// </summary>
		if (!AllowAction || !AllowInputEvent || BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.恢复HP道具)
			|| (playerUIPanelController != null && playerUIPanelController.GetKeyUP_RecoveryHP))
		{
			// Key-up handlers also run when action or input is taken away, so an item held at that
			// moment still gets its release call even though the key is physically down.
			UsePlayerWearItem(0, GetKeyStatusEnum.抬起键);
		}
		/// <summary>
		/// 左武器
		/// </summary>
		if (!AllowAction || !AllowInputEvent || BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左武器)
			|| (playerUIPanelController != null && playerUIPanelController.GetKeyUP_WeaponA))
		{
			// Slot indices follow PlayerData.PlayerWearItem: 0 is the recovery item, 1 and 2 are
			// weapons, 3 and 4 are items, and 5 upward is the weapon bag.
			UsePlayerWearItem(1, GetKeyStatusEnum.抬起键);
		}
		/// <summary>
		/// 右武器
		/// </summary>
		if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右武器)
			|| (playerUIPanelController != null && playerUIPanelController.GetKeyUP_WeaponB))
		{
			UsePlayerWearItem(2, GetKeyStatusEnum.抬起键);
		}
		/// <summary>
		/// 左道具
		/// </summary>
		if (!AllowAction || !AllowInputEvent || BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左道具)
			|| (playerUIPanelController != null && playerUIPanelController.GetKeyUP_ItemA))
		{
			UsePlayerWearItem(3, GetKeyStatusEnum.抬起键);
		}
		/// <summary>
		/// 右道具
		/// </summary>
		if (!AllowAction || !AllowInputEvent || BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右道具)
			|| (playerUIPanelController != null && playerUIPanelController.GetKeyUP_ItemB))
		{
			UsePlayerWearItem(4, GetKeyStatusEnum.抬起键);
		}
		/// <summary>
		/// 互动
		/// </summary>
		if (!AllowAction || !AllowInputEvent || BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.互动)
			|| (playerUIPanelController != null && playerUIPanelController.GetKeyUP_Interactive))
		{
			// The interaction release is forwarded only when a target is stored; contact callbacks
			// set and clear that target.
			if (interactiveItemController != null)
			{
				interactiveItemController.InteractiveGetKeyUp(this);
			}
		}
		#endregion

		#region ==互动控制==
		// When control is lost or the target starts its own interaction, its prompt is hidden; a
		// target that is already interacting is also forgotten, so a later contact callback must
		// store it again.
		if (interactiveItemController != null)
		{
			if (!AllowAction || !AllowInputEvent || interactiveItemController.IsInteractiveing)
			{
				interactiveItemController.ShowInteractiveUI(false);

				if (interactiveItemController.IsInteractiveing)
				{
					interactiveItemController = null;
				}
			}
		}
		#endregion

		#region 不允许角色操作 
		// With AllowAction false, only the death sequence below is processed and the rest of
		// Update is skipped, so input, movement and the velocity write-back all stop.
		if (!AllowAction)
		{
			// In 死亡, once the Death clip has reached its end, finishing is handed to a 3.5 s
			// countdown or an immediate ground check, whichever comes first.
			if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡))
			{
				// 获取当前动画播放状态
				var animatorStateInfo = CharacterAnimator.GetCurrentAnimatorStateInfo(0);

				// 判断当前播放的动画，是否死亡动画并且已经播放完毕且死亡硬直已结束
				if (animatorStateInfo.IsName("Death") && animatorStateInfo.normalizedTime >= 1 && !isDeathAnimationEnd)
				{
					//公共计时器源 开始计时任务 
					ToolExpand.TimeExpand.StartCountdownTiming(this, this, "DeathAnimationEnd", 3.5f, 0, () =>
					{
						// The countdown and the ground check can both finish the death;
						// isDeathAnimationEnd makes DeathAnimationEnd run only once, whichever
						// gets there first.
						if (isDeathAnimationEnd)
						{
							return;
						}

						isDeathAnimationEnd = true;

						DeathAnimationEnd();

					});

					// 检测角色下方是否已经着地
					if (Physics.BoxCast((Vector2)BodyDirection.position, new Vector3(Mathf.Ceil(characterCollider.bounds.size.x) / 2, 0, 10), Vector3.down, Quaternion.identity, Mathf.Abs(BodyDirection.localPosition.y) + 1, LayerMask.GetMask("SceneObjectLayer")))
					{
						// The downward box cast reaches the body's local height plus one unit on
						// SceneObjectLayer; a hit means the body rests on scene geometry, so the
						// countdown is not waited for.
						isDeathAnimationEnd = true;

						DeathAnimationEnd();
					}
				}

				// While dead, fall speed is capped at JumpHeight plus 5; with the default 5,
				// anything faster than -10 becomes -10.
				if (rb.velocity.y < -JumpHeight - 5)
				{
					rb.velocity = new Vector3(rb.velocity.x,
						-JumpHeight - 5);
				}
				else
				{
					rb.velocity = new Vector3(rb.velocity.x,
						rb.velocity.y);
				}
			}

			return;
		}
		#endregion

		#region ==游戏功能==
		if (AllowInputEvent)
		{
			BaseSingleManage<FileManage>.Instance.SaveCurrentSaveGameDataPlayTimeData(false);	// 游玩数据保存	--不重新读取存档数据
		}

		#region ==健盘控制==
		if (AllowInputEvent && BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.暂停))
		{
			BaseSingleManage<GameManage>.Instance.PauseGame(true);
		}
		if (AllowInputEvent && BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.查看地图))
		{
			BaseSingleManage<GameManage>.Instance.ShowMapPanel(true, false, null);
		}
		#endregion

		#region ==移动控制==
		// Inputs are zeroed before reading keys, so with input disabled the dodge direction,
		// walking and ladder climbing all see no input this frame.
		HorizontalInput = 0;
		VerticalInput = 0;

		if (AllowInputEvent)
		{
			// 获取横轴输入信息 以及 纵轴输入信息
			float getHorizontalKey = 0f;
			float getVerticalKey = 0f;

			// Up wins over down and left over right when both are held, giving a discrete -1, 0 or
			// 1 per axis.
			if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.上))
			{
				getVerticalKey = 1f;
			}
			else if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.下))
			{
				getVerticalKey = -1f;
			}

			if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.左))
			{
				getHorizontalKey = -1f;
			}
			else if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.右))
			{
				getHorizontalKey = 1f;
			}

			// The axis factors apply 控制反转: with the horizontal factor at -1, holding right yields
			// HorizontalInput -1.
			HorizontalInput = totalInputAxis_Horizontal * getHorizontalKey;
			VerticalInput = totalInputAxis_Vertical * getVerticalKey;
		}

		// Velocity is copied into locals that later sections edit; only the external-force section
		// writes the locals back, so the edits between here and there take effect only in the
		// states that section accepts.
		float rb_velocityX = rb.velocity.x;
		float rb_velocityY = rb.velocity.y;
		#endregion

		#region ==闪避控制
		// Once a dodge has finished but before dodge is allowed again, a timer named DodgeCDTime
		// restores it; the timer is started from every such frame.
		if (!allowDodge && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.闪避))
		{
			float durationTime = DodgeCDTime;
			if (IsExistPlayerAdditionalAttribute && PlayerData.PlayerAdditionalAttribute.IsChangeDodgeCDTime.IsAttributeItemCheck)
			{
				// The attribute shortens the cooldown by a fraction of itself, for example
				// DodgeCDTime 1 with a value of 0.3 gives 0.7 s.
				durationTime -= durationTime * PlayerData.PlayerAdditionalAttribute.ChangeDodgeCDTimeValuePercentage_Fixed;
			}

			//公共计时器源 开始计时任务 
			ToolExpand.TimeExpand.StartCountdownTiming(this, this, "DodgeCDTime", durationTime, 0, () =>
			{
				// The cooldown end allows dodging again and plays a ready effect and sound on the
				// chest bone.
				allowDodge = true;

				ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_DodgeReady", this,
					Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
					{
						// 调整粒子位置
						effectController.transform.SetParent(BodyBoneTransform);
						// Zeroing the local position after parenting places the effect exactly on
						// the chest bone, or on the root when the rig has no chest.
						effectController.transform.localPosition = Vector3.zero;

						// 创建闪避就绪音效
						BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject,
						   "Player/DodgeReady", (audioSource) =>
						   {
							   audioSource.Play();
						   }
						   , true);
					}
					, false
				);

			}, null, () => { return AllowInputEvent; });// 添加终止条件
		}

		// A dodge needs dodge allowed and a key or UI press, and is accepted only from the states
		// listed next; 下落重击, 不可打断使用道具 and the others ignore the press.
		if (AllowInputEvent && allowDodge)
		{
			if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.闪避)
			 || (playerUIPanelController != null && playerUIPanelController.GetKeyDown_Dodge))
			{
				if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走, CharacterAnimationStatusEnum.跳跃, CharacterAnimationStatusEnum.爬梯, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.可打断使用道具))
				{
					// Ending the current state first closes attacks, item-use recovery, landing
					// holds and ladders, so the dodge starts from a clean state.
					EndPlayerAnimation();

					// 设计 Dodge 动作方向
					var playerInput = HorizontalInput == 0 ? BodyDirection.right.x : HorizontalInput;

					// Without horizontal input the facing direction is used, so a standing dodge
					// goes the way the body faces; facing is yaw 0 or 180, so rounding gives 1 or
					// -1.
					dodgeDirection = Mathf.RoundToInt(playerInput);

					// 设计朝向
					if (dodgeDirection > 0)
					{
						BodyDirection.rotation = Quaternion.Euler(0, 0, 0);
						moveDirection = 1;
					}
					else if (dodgeDirection < 0)
					{
						BodyDirection.rotation = Quaternion.Euler(0, 180, 0);
						moveDirection = -1;
					}

					// 过渡
					ChangeBodyRotation(true);

					// 切换状态
					rb_velocityY = 0f;
					// Velocity is cleared and the vertical part of the dodge velocity is taken
					// from rb_velocityY, which is now 0, so the dodge starts level.
					rb.velocity = Vector3.zero;

					// 施加力
					int dodgeValue = 0;

					var totalDodgeSpeed = DodgeSpeed;
					if (IsExistPlayerAdditionalAttribute && PlayerData.PlayerAdditionalAttribute.IsAdditionalDodgeDistance.IsAttributeItemCheck)
					{
						// AdditionalDodgeDistanceValue_Fixed scales the speed, so DodgeSpeed 15
						// with 0.2 gives 18; the result is multiplied by objectTimeScale, so the
						// same dodge at half time scale moves at 9.
						totalDodgeSpeed += totalDodgeSpeed * PlayerData.PlayerAdditionalAttribute.AdditionalDodgeDistanceValue_Fixed;
					}
					var dodgeSpeed = totalDodgeSpeed * objectTimeScale;

					Vector3 velocity = new Vector3(dodgeSpeed * dodgeDirection,
							rb_velocityY);

					if (dodgeValue == 0)
					{
						// Setting 闪避 here keeps the movement and jump sections later in this
						// Update from acting, and keeps the cooldown timer above from starting
						// until the dodge ends.
						CurrentAnimationStatus = CharacterAnimationStatusEnum.闪避;

						rb.velocity = velocity;
					}

					CharacterAnimator.Play("Base Layer.Dodge", 0, 0f);

					// 闪避
					allowDodge = false;

					// A checked dodge attribute runs its callback once per accepted dodge, after
					// the dodge has started.
					if (IsExistPlayerAdditionalAttribute && PlayerData.PlayerAdditionalAttribute.IsDodgeAdditionalCallBack.IsAttributeItemCheck)
					{
						PlayerData.PlayerAdditionalAttribute.DodgeAdditionalCallBack_Fixed(this);
					}
				}
			}
		}
		#endregion

		#region ==移动处理== 
		// The object's own audio source is looked up so the looping run sound can be detected by
		// its clip name.
		AudioSource bgm = BaseSingleManage<SoundManage>.Instance.GetGameObjectAudioSource(gameObject);	// 粒子声音

		// moveDirection is reset every frame, so horizontal speed is zero unless the branch below
		// sets a direction from this frame's input.
		moveDirection = 0; // 重置状态

		// Horizontal steering is handled only in 待机, 行走, 跳跃 and 爬梯; other states keep their own
		// motion.
		if (HorizontalInput != 0 && ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走, CharacterAnimationStatusEnum.跳跃, CharacterAnimationStatusEnum.爬梯))
		{
			#region 控制模型朝向
			// noChangeRotation freezes facing during attacks and forced moves, so input then sets
			// neither facing nor moveDirection.
			if (!noChangeRotation)
			{
				if (HorizontalInput > 0)
				{
					// 设计模型朝向
					BodyDirection.rotation = Quaternion.Euler(0, 0, 0);

					// 确定移动方向
					moveDirection = 1;
				}
				else if (HorizontalInput < 0)
				{
					// 设计模型朝向
					BodyDirection.rotation = Quaternion.Euler(0, 180, 0);

					// 确定移动方向
					moveDirection = -1;
				}
			}
			#endregion

			// In the air the turn is applied at once with ChangeBodyRotation(true).
			if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.跳跃))
			{
				ChangeBodyRotation(true);
			}

			// Ground walking needs VerticalInput not negative, which leaves holding down to the
			// lowered-body handling in the collider section.
			if (VerticalInput >= 0 && ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走))
			{
				ChangeBodyRotation();

				EndPlayerAnimation();

				#region ==动画切换==
				// Idle is replayed from its start only when the animator is not already in Idle
				// and not in a transition.
				if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle")
					&& !CharacterAnimator.IsInTransition(0))
				{
					CharacterAnimator.Play("Base Layer.Idle", 0, 0f);
				}
				#endregion

				#region ==特效控制==
				// Run dust and sound are produced only on the ground; when already running, the
				// first dust is delayed by 0.3 s, and the timer callback checks again that the
				// status is still 行走.
				if (!isExitGround)
				{
					var delaytime = CharacterAnimator.GetBool("IsRun") ? 0.3f : 0f;

					ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateRunEffect", delaytime, 0, () =>
					{
						// 创建角色特效
						if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.行走))
						{
							ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_Run", this, transform.position, BodyDirection.rotation, (effectController) =>
							{

							}, false);
						}

					});

					//粒子声音
					if (bgm == null || bgm.clip == null || bgm.clip.name != "Run")
					{
						// The new clip is renamed "Run" so this check and the sound control below
						// can recognise the running loop on the shared audio source.
						BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject,
							"Player/Run", (audioSource) =>
							{
								if (audioSource.clip)
									audioSource.clip.name = "Run";

								audioSource.Play();
							}
							, true);
					}
				}

				// Running is set to plus or minus 1.1 here; the turn section below then moves it
				// by 0.1 and clamps it to [0, 1] or [-1, 0] depending on facing.
				CharacterAnimator.SetBool("IsRun", true);
				CharacterAnimator.SetFloat("Running", moveDirection * 1.1f);

				CurrentAnimationStatus = CharacterAnimationStatusEnum.行走;
				#endregion
			}
		}
		else if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走))
		{
			#region ==动画切换==
			// Without steering input in 待机 or 行走, running stops; the status resets only once the
			// animator reaches a state tagged Idle.
			CharacterAnimator.SetBool("IsRun", false);

			// 待机状态切换
			if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
			{
				ResetIdleStatus();

				// Cancels a dust effect still waiting on its 0.3 s delay, so no dust appears after
				// stopping.
				ToolExpand.TimeExpand.StopCountdownTiming(this, "CreateRunEffect");
			}
			#endregion
		}

		#region ==特效控制==
		// The run loop plays only while Running is non-zero in 待机 or 行走 and is stopped otherwise,
		// for example in a jump or once Running has decayed to 0.
		if (bgm && bgm.clip && bgm.clip.name == "Run")
		{
			if (CharacterAnimator.GetFloat("Running") != 0 && ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走))
			{
				if (!bgm.isPlaying)
				{
					bgm.Play();
				}
			}
			else
			{
				bgm.Stop();
			}
		}
		#endregion

		#region ==转身动画==
		// After running right stops, Running decays from 1 by 0.1 per frame and reaches 0 after
		// ten frames; facing left it climbs from -1 to 0 the same way.
		if (BodyDirection.right.x > 0)
		{
			CharacterAnimator.SetFloat("Running", Mathf.Clamp(CharacterAnimator.GetFloat("Running") - 0.1f, 0f, 1f));
		}
		else
		{
			CharacterAnimator.SetFloat("Running", Mathf.Clamp(CharacterAnimator.GetFloat("Running") + 0.1f, -1f, 0f));
		}
		#endregion

		#region ==碰撞体的切换==
		bool isMove = true;
		// Holding down on the ground in 待机 or 行走, or during item-use recovery, or being in 下落重击,
		// ends the current state, stops horizontal movement and marks the body as lowered.
		if (VerticalInput < 0
			 && !isExitGround
			 && (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走) || isUsingItemBack)
			 || ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击))
		{
			EndPlayerAnimation();

			moveDirection = 0;

			isMove = false;
		}

		#region ==地面穿透==
		// The upper collider is disabled while the body is lowered and comes back the first frame
		// the condition stops holding; the animator's IsDown follows the same flag.
		bool isCollider = isMove;

		playerTopHalfCollider.enabled = isCollider;

		CharacterAnimator.SetBool("IsDown", !isCollider);
		#endregion

		#endregion

		#endregion

		#endregion

		#region ==角色状态控制==
		// Horizontal speed is TotalSpeed in the chosen direction; with Speed 10 and no bonuses,
		// moving left gives -10 before objectTimeScale is applied.
		rb_velocityX = moveDirection * TotalSpeed;

		// Jumping, item use, airborne animation and the velocity write-back are handled only in
		// these free or attack-related states.
		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走, CharacterAnimationStatusEnum.跳跃, CharacterAnimationStatusEnum.爬梯, CharacterAnimationStatusEnum.穿墙, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.不可打断使用道具, CharacterAnimationStatusEnum.可打断使用道具))
		{
			#region ==重击处理==
			if (VerticalInput < 0)
			{
				// 角色下落攻击
				if (AllowInputEvent && BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.跳跃)
					&& !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.不可打断使用道具))
				{
					// Down plus jump starts a falling strike when airborne or after at least one
					// jump has been spent; otherwise, standing on a pass-through platform with
					// allowThrough set drops through it.
					if ((isExitGround || jumpCount < JumpMaxCount)
						&& !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.穿墙))
					{
						EndPlayerAnimation();

						// The strike falls at twice JumpHeight, and the fall-speed cap later in
						// Update skips 下落重击; with JumpHeight 10 the strike falls at -20 where the
						// cap would otherwise allow only -15.
						rb_velocityY = -JumpHeight * 2;

						CurrentAnimationStatus = CharacterAnimationStatusEnum.下落重击;

						CharacterAnimator.Play("Base Layer.Down", 0, 0f);
					}
					else if (throughGround != null && allowThrough && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击))
					{
						EndPlayerAnimation();
						// Entering 穿墙 with isExitGround set and a small impulse toward the
						// platform's x position starts the drop; making its collider a trigger
						// lets the body pass, and the trigger callbacks later restore it from the
						// body's height.
						CurrentAnimationStatus = CharacterAnimationStatusEnum.穿墙;
						isExitGround = true;
						rb.AddForce(((throughGround.position.x > transform.position.x) ? 1 : -1) * Vector3.right, ForceMode.Impulse);

						Collider collider = throughGround.GetComponent<Collider>();
						if (collider != null)
						{
							collider.isTrigger = true;
						}
						CharacterAnimator.Play("Base Layer.Down", 0, 0f);
					}
				}

				// Standing above a ladder's origin on a pass-through platform while holding down
				// puts the body onto the ladder's x, faces right, and plays ClimbLadder in 穿墙,
				// with the platform turned into a trigger so the body climbs down through it.
				if (ladder != null && BodyDirection.position.y > ladder.position.y)
				{
					if (throughGround != null)
					{
						if (BodyDirection.position.y > throughGround.position.y && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击))
						{
							EndPlayerAnimation();
							CurrentAnimationStatus = CharacterAnimationStatusEnum.穿墙;
							rb.velocity = Vector3.zero;
							transform.position = new Vector3(ladder.position.x, transform.position.y, transform.position.z);
							BodyDirection.rotation = Quaternion.Euler(0, 0, 0);
							ChangeBodyRotation(true);

							CharacterAnimator.Play("Base Layer.ClimbLadder");

							Collider collider = throughGround.GetComponent<Collider>();
							if (collider != null)
							{
								collider.isTrigger = true;
							}
						}
					}
				}
			}
			#endregion

			#region ==穿墙中不再处理==
			// While in 穿墙 the rest of Update is skipped, including the velocity write-back, the
			// fall cap and the animator velocity parameters, leaving motion to physics and the
			// trigger callbacks.
			if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.穿墙))
			{
				return;
			}
			#endregion

			#region ==小跳==    
			// A jump needs jumpCount above 0; ground contact refills it to JumpMaxCount, so the
			// default 2 gives one ground jump and one air jump.
			if (AllowInputEvent)
			{
				if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.跳跃)
					 || (playerUIPanelController != null && playerUIPanelController.GetKeyDown_Jump))
				{
					// 跳起
					if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.不可打断使用道具) && jumpCount > 0
						&& !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击, CharacterAnimationStatusEnum.穿墙))
					{
						EndPlayerAnimation();

						// 状态切换
						CurrentAnimationStatus = CharacterAnimationStatusEnum.跳跃;

						// Gravity is turned back on because dodges and ladders switch it off.
						rb.useGravity = true;

						rb_velocityY = JumpHeight;

						jumpCount -= 1;

						CharacterAnimator.Play("Base Layer.Jump.JumpStart", 0, 0f);

						// After the decrement, a count below JumpMaxCount - 1 marks a second or
						// later jump and shows JumpAgain; exactly JumpMaxCount - 1 on the ground
						// shows JumpStart; a first jump made while already airborne shows neither.
						if (jumpCount < JumpMaxCount - 1)
						{
							ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_JumpAgain", this, transform.position, Quaternion.identity, (effectController) =>
							{
								BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Player/JumpAgain", (audioSource) =>
								{
									audioSource.Play();
								}, true);
							}, false);
						}
						else if (jumpCount == JumpMaxCount - 1 && !isExitGround)
						{
							ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_JumpStart", this, transform.position, Quaternion.identity, (effectController) =>
							{
								BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Player/JumpStart", (audioSource) =>
								{
									audioSource.Play();
								}, true);
							}, false);
						}

						CharacterAnimator.SetBool("IsJumpDown", false);
						CharacterAnimator.SetBool("StopJump", false);
					}
				}
			}
			#endregion

			#region ==道具使用==
			/// <summary>
			/// 回复HP道具
			/// </summary>
			if (AllowInputEvent)
			{
				// Holding the key runs the item's held handler every frame; on the first frame its
				// key-down handler runs first, so down always precedes the first held call.
				if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.恢复HP道具)
				  || (playerUIPanelController != null && playerUIPanelController.GetKey_RecoveryHP))
				{
					if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.恢复HP道具)
					  || (playerUIPanelController != null && playerUIPanelController.GetKeyDown_RecoveryHP))
					{
						UsePlayerWearItem(0, GetKeyStatusEnum.按下键);
					}

					UsePlayerWearItem(0, GetKeyStatusEnum.长按键);
				}
			}
			/// <summary>
			/// 左武器
			/// </summary>
			if (AllowInputEvent)
			{
				// The remaining four slots repeat the recovery-item pattern; UsePlayerWearItem
				// decides whether the pressed slot may become the current item.
				if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.左武器)
				  || (playerUIPanelController != null && playerUIPanelController.GetKey_WeaponA))
				{
					if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左武器)
					  || (playerUIPanelController != null && playerUIPanelController.GetKeyDown_WeaponA))
					{
						UsePlayerWearItem(1, GetKeyStatusEnum.按下键);
					}

					UsePlayerWearItem(1, GetKeyStatusEnum.长按键);
				}
			}
			/// <summary>
			/// 右武器
			/// </summary>
			if (AllowInputEvent)
			{
				if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.右武器)
				  || (playerUIPanelController != null && playerUIPanelController.GetKey_WeaponB))
				{
					if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右武器)
					  || (playerUIPanelController != null && playerUIPanelController.GetKeyDown_WeaponB))
					{
						UsePlayerWearItem(2, GetKeyStatusEnum.按下键);
					}

					UsePlayerWearItem(2, GetKeyStatusEnum.长按键);
				}
			}
			/// <summary>
			/// 左道具
			/// </summary>
			if (AllowInputEvent)
			{
				if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.左道具)
				  || (playerUIPanelController != null && playerUIPanelController.GetKey_ItemA))
				{
					if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左道具)
					  || (playerUIPanelController != null && playerUIPanelController.GetKeyDown_ItemA))
					{
						UsePlayerWearItem(3, GetKeyStatusEnum.按下键);
					}

					UsePlayerWearItem(3, GetKeyStatusEnum.长按键);
				}
			}
			/// <summary>
			/// 右道具
			/// </summary>
			if (AllowInputEvent)
			{
				if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.右道具)
				  || (playerUIPanelController != null && playerUIPanelController.GetKey_ItemB))
				{
					if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右道具)
								 || (playerUIPanelController != null && playerUIPanelController.GetKeyDown_ItemB))
					{
						UsePlayerWearItem(4, GetKeyStatusEnum.按下键);
					}

					UsePlayerWearItem(4, GetKeyStatusEnum.长按键);
				}
			}
			#endregion

			#region ==碰撞体的切换==
			// While airborne in 待机, 行走 or 跳跃, vertical speed selects the jump pose: falling
			// switches to JumpDown, and rising at JumpHeight or more restarts JumpStart.
			if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走, CharacterAnimationStatusEnum.跳跃)
									 && isExitGround)
			{
				// The cast truncates toward zero, so -0.9 counts as 0 and only speeds of -1 or
				// below count as falling.
				int velocity_Y = (int)rb_velocityY;

				if (velocity_Y < 0 && ladder == null)
				{
					if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("JumpDown")
						&& !CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("JumpThrough"))
					{
						EndPlayerAnimation();

						CurrentAnimationStatus = CharacterAnimationStatusEnum.跳跃;

						CharacterAnimator.SetBool("IsJumpDown", true);
						CharacterAnimator.SetBool("StopJump", false);
					}
				}
				else if (velocity_Y >= JumpHeight)
				{
					if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("JumpStart")
						&& !CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("JumpThrough")
						&& !CharacterAnimator.IsInTransition(0))
					{
						EndPlayerAnimation();

						CurrentAnimationStatus = CharacterAnimationStatusEnum.跳跃;

						CharacterAnimator.Play("Base Layer.Jump.JumpStart", 0, 0f);

						CharacterAnimator.SetBool("IsJumpDown", false);
						CharacterAnimator.SetBool("StopJump", false);
					}
				}
			}
			#endregion

			#region ==外力处理==
			// The edited velocity is written back, scaled by objectTimeScale, only in free-moving
			// states and not during a landing hold or item-use recovery; in attack and item
			// states, the velocity set by AttackForce is left alone.
			if (!isJumpEnd && !isUsingItemBack
				&& ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走, CharacterAnimationStatusEnum.跳跃, CharacterAnimationStatusEnum.下落重击))
			{
				rb.velocity = new Vector2(rb_velocityX, rb_velocityY) * objectTimeScale;
			}
			#endregion
		}
		#endregion

		#region ==物体互动开关==
		// While input is allowed and no uninterruptible item is in use, the stored target's prompt
		// is shown every frame and presses and holds are forwarded to it.
		if (AllowInputEvent)
		{
			if (interactiveItemController != null
				&& !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.不可打断使用道具))
			{
				interactiveItemController.ShowInteractiveUI(true);

				if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.互动)
					|| (playerUIPanelController != null && playerUIPanelController.GetKey_Interactive))
				{
					if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.互动)
						|| (playerUIPanelController != null && playerUIPanelController.GetKeyDown_Interactive))
					{
						interactiveItemController.InteractiveGetKeyDown(this);
					}

					interactiveItemController.InteractiveGetKey(this);
				}
			}
		}
		#endregion

		#region ==爬梯==
		// Leaving the ladder happens when holding down at ground level or when OnTriggerExit has
		// cleared ladder; otherwise x is pinned to the ladder and gravity turned off.
		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.爬梯))
		{
			if ((VerticalInput < 0 && !isExitGround) || ladder == null)
			{
				EndPlayerAnimation();
				// Returning here also skips combo timing, the fall cap and the animator velocity
				// parameters for this frame.
				return;
			}
			transform.position = new Vector3(ladder.position.x, transform.position.y, transform.position.z);
			rb.useGravity = false;
			rb.velocity = new Vector3(rb.velocity.x,
				TotalSpeed * VerticalInput * objectTimeScale);

			// Climb speed is TotalSpeed times vertical input, so 10 up with default values; the
			// ClimbLadder clip restarts if something else is playing.
			if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ClimbLadder"))
			{
				EndPlayerAnimation();

				CharacterAnimator.Play("Base Layer.ClimbLadder", 0, 0f);
			}
		}
		#endregion

		#region ==攻击连击保持==
		if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.不可打断使用道具))
		{
			// Timing runs only outside attack and uninterruptible item use, and only while
			// AttackIndex is above the value recorded at initialisation.
			if (CharacterAnimator.GetInteger("AttackIndex") > attackIndexOnStart)
			{
				// The combo index is reset after AttackKeepTime (0.75 by default) without a new
				// attack. The time is accumulated with Time.deltaTime on each Update call.
				attackKeepTime += Time.deltaTime;

				if (attackKeepTime >= AttackKeepTime)
				{
					attackKeepTime = 0f;

					AttackFinish();
				}
			}
		}
		#endregion

		// 限制下落速度 
		if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击, CharacterAnimationStatusEnum.爬梯))
		{
			// Outside 下落重击 and 爬梯, fall speed is capped at -(JumpHeight + 5) and vertical speed is
			// zeroed in 闪避, so a dodge stays level.
			float velocityY = rb.velocity.y;

			if (rb.velocity.y < -JumpHeight - 5)
			{
				velocityY = -JumpHeight - 5;
			}

			if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.闪避))
			{
				velocityY = 0f;
			}
		
			rb.velocity = new Vector3(rb.velocity.x, velocityY);
		}

		// 动画与物理轴向同步
		CharacterAnimator.SetFloat("DownVelocity", rb.velocity.y);
		// Animator parameters receive the final vertical speed and the raw vertical input every
		// frame that reaches this point.
		CharacterAnimator.SetFloat("ClimbLadderVelocity", VerticalInput);
	}
	#endregion

	#region FixedUpdate  
	/// <summary>
	/// FixedUpdate
	/// </summary>
	protected override void FixedUpdate()
	{
		// The base step runs first; without action, the enemy wake-up and ground refresh are
		// skipped.
		base.FixedUpdate();

		if (!AllowAction)
		{
			return;
		}

		#region ==角色对敌人的行为判定==
		// The box has half-extents 50 by 50 with a very deep z, so every enemy within 50 units on
		// both axes is checked; non-boss living enemies with an animator are switched on, and
		// nothing in this class switches them off.
		Collider[] collider = Physics.OverlapBox(transform.position, new Vector3(50f, 50f, 500f), Quaternion.identity, LayerMask.GetMask("EnemyLayer"));
		for (int i = 0; i < collider.Length; i++)
		{
			if (collider[i].transform.tag == "Enemy")
			{
				EnemyController enemyController = collider[i].GetComponent<EnemyController>();

				if (enemyController != null && enemyController is not EnemyBossController
					&& enemyController.CharacterAnimator != null && !enemyController.IsDeath)
				{
					enemyController.AllowAction = true;
					enemyController.CharacterAnimator.enabled = true;
				}
			}
		}
		#endregion

		// groundHitInfo changes only on a hit, so it keeps the last known ground; OnTriggerStay
		// returns the player to this point after falling out of range.
		if (GetGround(out RaycastHit hit, BodyDirection.position, Vector3.zero, BodyDirection.localPosition.y + 2f))
		{
			groundHitInfo = hit;
		}
	}
	#endregion

	#region Animator操作事件
	private void OnAnimatorIK(int layerIndex)
	{
		// Unity calls this IK hook per layer; it matches the leading hand to climbPoint during
		// Climb, bends the chest and aims a hand along releaseSkillAngle in IKReleaseSkill states,
		// and then lets the current item run its own IK.
		if (!CharacterAnimator || IsDeath)
		{
			return;
		}

		if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Climb"))
		{
			// climbPoint must already be set through SetClimbPoint when Climb plays; the hand
			// matched is chosen by which way climbPoint faces.
			var climb = new Vector3(climbPoint.position.x, climbPoint.position.y);
			CharacterAnimator.MatchTarget(climb,
			CharacterAnimator.GetIKRotation(climbPoint.right.x > 0 ? AvatarIKGoal.RightHand : AvatarIKGoal.LeftHand),
			climbPoint.right.x > 0 ? AvatarTarget.RightHand : AvatarTarget.LeftHand, new MatchTargetWeightMask(Vector3.one, 0f),
			0, 0);
		}
		if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsTag("IKReleaseSkill"))
		{
			AvatarIKGoal avatarIKGoal = BodyDirection.right.x > 0 ? AvatarIKGoal.LeftHand : AvatarIKGoal.RightHand;

			var normalizedTime = CharacterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			// The weight rises with normalizedTime during the skill and falls as 1 -
			// normalizedTime in EndSkill, so halfway through EndSkill both the chest bend and the
			// hand weight are 0.5.
			var isEndSkillTime = CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("EndSkill") ? (1 - normalizedTime) : normalizedTime;
			// The chest bend is clamped to plus or minus 30 degrees, while the hand target, 10
			// units from the body, uses the full angle.
			var range = Mathf.Clamp(releaseSkillAngle, -30, 30);

			CharacterAnimator.SetBoneLocalRotation(HumanBodyBones.Chest, Quaternion.Euler(0f, 0f, range * isEndSkillTime));

			CharacterAnimator.SetIKPositionWeight(avatarIKGoal, isEndSkillTime);
			CharacterAnimator.SetIKPosition(avatarIKGoal,
				BodyDirection.position + Quaternion.AngleAxis(releaseSkillAngle, BodyDirection.forward) * BodyDirection.right * 10);

			Debug.DrawRay(BodyDirection.position, Quaternion.AngleAxis(releaseSkillAngle, BodyDirection.forward) * BodyDirection.right * 10, Color.red);
		}

		if (currentWearItem != null)
		{
			currentWearItem.IKAnimation?.Invoke(layerIndex, currentWearItem);
		}
	}
	#endregion

	#region 物理碰撞操作
	/// <summary>
	/// OnCollisionEnter
	/// </summary>
	/// <param name="collision"></param>
	private void OnCollisionEnter(Collision collision)
	{
		// 当游戏物体没有加载时不允许执行以下方法
		if (!CharacterAnimator || IsDeath)
		{
			return;
		}

		// Any of the four ground tags counts as ground contact; gravity stays off while in 闪避 and
		// is turned on otherwise.
		if (collision.transform.tag == "Ground" || collision.transform.tag == "ThroughGround"
			|| collision.transform.tag == "GroundSlope" || collision.transform.tag == "TrapGround")
		{
			if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.闪避))
			{
				rb.useGravity = false;//关闭重力
			}
			else
			{
				rb.useGravity = true;
			}

			// The platform is remembered; dropping through it is allowed only when vertical speed
			// truncates to 0, meaning resting on it, and not during a falling strike.
			if (collision.transform.tag == "ThroughGround")
			{
				throughGround = collision.transform;

				if ((int)rb.velocity.y == 0 && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击))
				{
					allowThrough = true;
				}
			}
			if (collision.transform.tag == "GroundSlope")
			{
				uponGroundSlope = collision.transform;
			}

			// A falling strike ends on landing with a camera shake and a return to 待机.
			if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击))
			{
				BaseSingleManage<CameraManage>.Instance.Shake(0.25f, new Vector3(0f, 55f));

				ResetIdleStatus();
			}

			// Jumps refill on a real landing, meaning the body was airborne, was falling faster
			// than 1, or touched a slope, but not while in 穿墙; the landing effect is skipped on
			// slopes.
			if (isExitGround || rb.velocity.y < -1 || collision.transform.tag == "GroundSlope")
			{
				if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.穿墙))
				{
					jumpCount = JumpMaxCount;

					CharacterAnimator.SetBool("IsJumpDown", false);
					CharacterAnimator.SetBool("StopJump", true);

					if (collision.transform.tag != "GroundSlope")
					{
						ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_JumpDownEnd", this, transform.position, Quaternion.identity, (effectController) =>
						{
							BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Player/JumpDownEnd", (audioSource) =>
							{
								audioSource.Play();
							}, true);
						}, false);
					}
				}
			}

			// States driven by their own animation events keep their status on landing; the others
			// return to 待机, except 穿墙 while still moving down.
			if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.反击处决,
				CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.不可打断使用道具,
				CharacterAnimationStatusEnum.闪避, CharacterAnimationStatusEnum.瞬移, CharacterAnimationStatusEnum.爬梯))
			{
				if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.穿墙) || !(rb.velocity.y < 0))
				{
					ResetIdleStatus();
				}
			}

			// Restores the gravity value from Gravity, undoing the -0.7 set on ceiling contact.
			gravity = Gravity;

			isExitGround = false;
		}

		// Contact with an enemy blocks forces unless a mandatory force is active, so AttackForce
		// does not push the player into enemies.
		if (collision.transform.tag == "Enemy" && !mandatoryForce)
		{
			noForce = true;
		}

		if (collision.transform.tag == "MoveBorder")
		{
			// A positive dot product means the body faces the same way as the border's right, so
			// forces are blocked while facing into it.
			if (Vector3.Dot(BodyDirection.right, collision.transform.right) > 0)
			{
				noForce = true;
			}
		}

		if (collision.transform.tag == "Ceiling")
		{
			gravity = -0.7f;
		}

		if (collision.transform.tag == "InteractiveItem")
		{
			// Any interactive item touched becomes the current interaction target, replacing an
			// earlier one.
			interactiveItemController = collision.transform.GetComponent<ToolExpand.IInteractiveItemController>();
		}
	}

	/// <summary>
	/// OnCollisionStay
	/// </summary>
	/// <param name="collision"></param>
	private void OnCollisionStay(Collision collision)
	{
		// 当游戏物体没有加载时不允许执行以下方法
		if (!CharacterAnimator || IsDeath)
		{
			return;
		}

		// Stay repeats the ground handling each physics frame, so a missed enter or a change of
		// state mid-contact still refreshes gravity, platform and slope.
		if (collision.transform.tag == "Ground" || collision.transform.tag == "ThroughGround" || collision.transform.tag == "GroundSlope" || collision.transform.tag == "TrapGround")
		{
			if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.闪避))
			{
				rb.useGravity = false;//关闭重力
			}
			else
			{
				rb.useGravity = true;
			}

			if (collision.transform.tag == "ThroughGround")
			{
				// Only an empty slot is filled here, so the platform or slope stored on enter is
				// kept.
				if (throughGround == null) throughGround = collision.transform;

				if ((int)rb.velocity.y == 0 && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击))
				{
					allowThrough = true;
				}
			}

			if (collision.transform.tag == "GroundSlope")
			{
				if (uponGroundSlope == null) uponGroundSlope = collision.transform;
			}

			gravity = Gravity;

			// isExitGround is left unchanged in 爬梯, so a climber touching ground still counts as
			// off the ground for the ladder logic.
			if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.爬梯))
			{
				isExitGround = false;
			}

			// 一段跳跃逻辑
			if (transform.position.y <= collision.collider.bounds.max.y && rb.velocity.y <= 0)
			{
				jumpCount = JumpMaxCount;
				CharacterAnimator.SetBool("IsJumpDown", false);
				CharacterAnimator.SetBool("StopJump", true);
			}

			// During a falling strike the shake starts only if none is running, and the status
			// then returns to 待机.
			if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击) && !BaseSingleManage<CameraManage>.Instance.IsShake)
			{
				BaseSingleManage<CameraManage>.Instance.Shake(0.25f, new Vector3(0f, 55f));

				ResetIdleStatus();
			}
		}

		//角色对象定义
		if (collision.transform.tag == "Enemy" && !mandatoryForce)
		{
			noForce = true;
		}

		//角区域对象定义
		if (collision.transform.tag == "MoveBorder")
		{
			if (Vector3.Dot(BodyDirection.right, collision.transform.right) > 0)
			{
				noForce = true;
			}
		}

		if (collision.transform.tag == "InteractiveItem")
		{
			// The first interactive item keeps priority while several are touched.
			if (interactiveItemController == null)
			{
				interactiveItemController = collision.transform.GetComponent<ToolExpand.IInteractiveItemController>();
			}
		}
	}

	/// <summary>
	/// OnCollisionExit
	/// </summary>
	/// <param name="collision"></param>
	private void OnCollisionExit(Collision collision)
	{
		// 当游戏物体没有加载时不允许执行以下方法
		if (!CharacterAnimator || IsDeath)
		{
			return;
		}

		if (collision.transform.tag == "Ground" || collision.transform.tag == "ThroughGround"
			|| collision.transform.tag == "GroundSlope" || collision.transform.tag == "TrapGround")
		{
			// Leaving any ground marks the body airborne and forgets the platform; leaving a slope
			// also forgets it and turns gravity back on.
			isExitGround = true;

			throughGround = null;
			if (collision.transform.tag == "GroundSlope")
			{
				uponGroundSlope = null;

				rb.useGravity = true;
			}
		}

		if (collision.transform.tag == "ThroughWall")
		{
			Debug.Log("OnCollisionExit");
		}

		//角色对象定义
		if (collision.transform.tag == "Enemy")
		{
			// Force blocking ends as soon as contact with an enemy or border ends.
			noForce = false;
		}

		//角区域对象定义
		if (collision.transform.tag == "MoveBorder")
		{
			noForce = false;
		}

		if (collision.transform.tag == "InteractiveItem")
		{
			// Leaving the item hides its prompt and forgets it, so input no longer reaches it.
			if (interactiveItemController != null)
			{
				interactiveItemController.ShowInteractiveUI(false);
				interactiveItemController = null;
			}
		}

		if (collision.transform.tag == "Wall")
		{
			wall = null;
		}
	}

	/// <summary>
	/// OnTriggerEnter
	/// </summary>
	/// <param name="collision"></param>
	private void OnTriggerEnter(Collider collision)
	{
		// 当游戏物体没有加载时不允许执行以下方法
		if (!CharacterAnimator || IsDeath)
		{
			return;
		}

		//角色正在攀爬
		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攀爬))
		{
			// Trigger handling is skipped entirely while 攀爬 is playing, since the colliders are
			// triggers then.
			return;
		}

		// Touching a ground trigger during 闪避 stops the horizontal dodge motion and turns gravity
		// back on.
		if (collision.transform.tag == "Ground" && ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.闪避))
		{
			EndRollMove();
		}

		// Touching an enemy blocks forces and also cancels an attack push already under way;
		// CancelAttackForce acts only in attack or item-use states.
		if (collision.transform.tag == "Enemy" && !mandatoryForce)
		{
			//角色不允许受力
			noForce = true;

			//角色取消正在受攻击状态
			if (isAttackForceing)
			{
				CancelAttackForce(0f, 0f);
			}
		}

		if (collision.transform.tag == "MoveBorder")
		{
			//角色允许受力
			if (Vector3.Dot(BodyDirection.right, collision.transform.right) < 0)
			{
				// A negative dot product here means facing against the border's right, which
				// blocks forces; otherwise they are allowed.
				noForce = true;
			}
			else
			{
				noForce = false;
			}
		}

		if (collision.transform.tag == "InteractiveItem")
		{
			interactiveItemController = collision.transform.GetComponent<ToolExpand.IInteractiveItemController>();
		}

		// Entering a ladder from above while holding up is ignored; otherwise the ladder is stored
		// and mounting is tried.
		if (collision.transform.tag == "Ladder")
		{
			if (BodyDirection.position.y > collision.transform.position.y && VerticalInput > 0)
			{
				return;
			}
			ladder = collision.transform;
			ClimbLadder(collision);
		}

		// A pass-through platform becomes a trigger when the body is below it, so it can be jumped
		// through, and solid when the body is above it, so it can be stood on.
		if (collision.CompareTag("ThroughGround")
			&& !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.穿墙))
		{
			Collider collider = collision.GetComponent<Collider>();
			if (collider != null)
			{
				collider.isTrigger = transform.position.y < collision.transform.position.y;
			}
		}
	}

	/// <summary>
	/// OnTriggerStay
	/// </summary>
	/// <param name="collision"></param>
	private void OnTriggerStay(Collider collision)
	{
		// 当游戏物体没有加载时不允许执行以下方法
		if (!CharacterAnimator || IsDeath)
		{
			return;
		}

		//角色正在攀爬
		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攀爬))
		{
			return;
		}

		// Rising into a pass-through platform while not holding down, with the body at or above
		// its position, switches to 穿墙 and sets the upward speed to JumpHeight with a one-unit
		// sideways push toward its x position.
		if (collision.transform.tag == "ThroughGround")
		{
			if (VerticalInput >= 0 &&
					   rb.velocity.y > 0 && BodyDirection.position.y >= collision.transform.position.y)
			{
				EndPlayerAnimation();
				CurrentAnimationStatus = CharacterAnimationStatusEnum.穿墙;
				rb.velocity = new Vector3(((collision.transform.position.x > transform.position.x) ? 1 : -1),
						JumpHeight);

				if (BodyDirection.position.y > collision.transform.position.y)
				{
					CharacterAnimator.Play("Base Layer.Jump.JumpThrough");
				}
			}
			else if (ladder == null && rb.velocity.y < 0 && ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.穿墙))
			{
				if (transform.position.y <= collision.transform.position.y)
				{
					ResetIdleStatus();
				}
			}
		}

		// Inside a ThroughWall trigger the Roll clip is rewound from 80% to 20%, so it keeps
		// looping until the body leaves.
		if (collision.transform.tag == "ThroughWall" && ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.穿墙))
		{
			CurrentAnimationStatus = CharacterAnimationStatusEnum.穿墙;

			if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Roll"))
			{
				if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.8f)
				{
					CharacterAnimator.Play("Roll", 0, 0.2f);
				}
			}
		}

		//角色对象定义
		if (collision.transform.tag == "Enemy" && !mandatoryForce)
		{
			//角色不允许受力
			noForce = true;
			//角色取消正在受攻击状态
			if (isAttackForceing)
			{
				CancelAttackForce(0f, 0f);
			}
		}

		//角区域对象定义
		if (collision.transform.tag == "MoveBorder")
		{
			//角色允许受力
			if (Vector3.Dot(BodyDirection.right, collision.transform.right) < 0)
			{
				noForce = true;
			}
			else
			{
				noForce = false;
			}
		}

		if (collision.transform.tag == "InteractiveItem")
		{
			if (interactiveItemController == null)
			{
				interactiveItemController = collision.transform.GetComponent<ToolExpand.IInteractiveItemController>();
			}
			else
			{
				ToolExpand.IInteractiveItemController touchedInteractiveItem = collision.transform.GetComponent<ToolExpand.IInteractiveItemController>();

				// A second item touched while another is the target has its prompt kept hidden, so
				// only one prompt shows.
				if (interactiveItemController != touchedInteractiveItem)
				{
					touchedInteractiveItem.ShowInteractiveUI(false);
				}
			}
		}

		// Reaching above a ladder's origin while holding up ends 爬梯 at the top.
		if (collision.transform.tag == "Ladder")
		{
			if (BodyDirection.position.y > collision.transform.position.y && VerticalInput > 0)
			{
				if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.爬梯))
				{
					ResetIdleStatus();
				}
				return;
			}
			ladder = collision.transform;
			ClimbLadder(collision);
		}

		#region 检测是否已经超出的活动范围
		// Falling more than 2 units below the range's bottom takes control away, hides the body,
		// fades the mask, returns the player to the last ground point, and then deals 10% of
		// MaxHP, which is 10 on 100 MaxHP.
		if (collision.CompareTag("LimitRange"))
		{
			LimitCameraRangeController limitCameraRangeController = collision.GetComponent<LimitCameraRangeController>();

			if (limitCameraRangeController != null && limitCameraRangeController.RangeBottom != null
				&& BodyDirection.position.y < limitCameraRangeController.RangeBottom.position.y - 2f)
			{
				LoseControl();

				ShowHideBody(false);

				// The point is copied now, so ground hits recorded during the fade do not move the
				// return spot.
				Vector3 lastGroundPoint = (Vector3)groundHitInfo.point;

				BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1f, 0.25f, () =>
				{
					transform.position = lastGroundPoint;

					ShowHideBody(true);

					BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.25f, 1f, () =>
					{
						BeHurt(new CharacterHurtData()
						{
							// 受击者
							BeHurter = this,
							// 受击值
							HurtValue = PlayerData.MaxHP * 0.1f,
							// 受击时攻击物质素力
							IsBeAttackForce = false,
							// 受击时攻击方向
							BeAttackDirection = BodyDirection.right,
							// 受击时攻击力
							BeAttackForce = Vector3.zero
						});
					}, true, false, "", "", 6f);
				}, true, false, "", "", 6f);
			}
		}
		#endregion
	}

	/// <summary>
	/// OnTriggerExit
	/// </summary>
	/// <param name="collision"></param>
	private void OnTriggerExit(Collider collision)
	{
		// 当游戏物体没有加载时不允许执行以下方法
		if (!CharacterAnimator || IsDeath)
		{
			return;
		}

		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攀爬))
		{
			return;
		}

		// Leaving a pass-through platform clears allowThrough, and the following branches choose
		// the state from direction of travel and ladder.
		if (collision.transform.tag == "ThroughGround")
		{
			allowThrough = false;

			//判断是否穿墙状态
			if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Jump.JumpThrough") || !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.穿墙))
			{
				// Rising out through the top, with the origin at or above the collider's top,
				// makes the platform solid, zeroes vertical speed, places the body on it with the
				// lower collider, and returns to 待机.
				if (rb.velocity.y > 0)
				{
					if (transform.position.y >= collision.bounds.max.y)
					{
						Collider collider = collision.GetComponent<Collider>();
						if (collider != null)
						{
							collider.isTrigger = false;
						}
						rb.velocity = new(rb.velocity.x, 0f);
						ToolExpand.SetTransformOnGroundWallCeiling(transform, collision, playerDownHalfCollider);

						ResetIdleStatus();
					}
				}
			}
			else if (ladder == null && rb.velocity.y < 0)
			{
				// Falling out of a platform with no ladder becomes a falling jump.
				CurrentAnimationStatus = CharacterAnimationStatusEnum.跳跃;
				CharacterAnimator.SetBool("IsJumpDown", true);
				CharacterAnimator.SetBool("StopJump", false);
			}
			else if (ladder != null && BodyDirection.position.y < ladder.position.y)
			{
				// Leaving below a ladder's origin holds the body in 爬梯 with vertical speed zeroed.
				CurrentAnimationStatus = CharacterAnimationStatusEnum.爬梯;
				rb.velocity = new Vector3(rb.velocity.x, 0);
			}
			else
			{
				ResetIdleStatus();
			}
		}

		if (collision.transform.tag == "ThroughWall")
		{
			Debug.Log("OnTriggerExit");
		}

		//角色对象定义
		if (collision.transform.tag == "Enemy")
		{
			noForce = false;
		}

		//角区域对象定义
		if (collision.transform.tag == "MoveBorder")
		{
			noForce = false;
		}

		if (collision.transform.tag == "InteractiveItem")
		{
			if (interactiveItemController != null)
			{
				interactiveItemController.ShowInteractiveUI(false);
				interactiveItemController = null;
			}
		}

		if (collision.transform.tag == "Ladder")
		{
			// Leaving a ladder forgets it and turns gravity back on; Update's ladder section then
			// ends 爬梯.
			ladder = null;
			rb.useGravity = true;
		}
	}
	#endregion

	#region 主要动画状态事件 
	#region 跳
	/// <summary>
	/// 开始跳跃
	/// </summary>
	public void StartJump()
	{
		// Animation event at the jump's start.
		CharacterAnimator.SetBool("IsJump", false);
		//更改状态
		CurrentAnimationStatus = CharacterAnimationStatusEnum.跳跃;
	}

	/// <summary>
	/// 结束跳跃
	/// </summary>
	public void EndJump()
	{
		// Falling strikes and jumps keep their status when a jump clip ends; other states return
		// to 待机.
		if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.下落重击, CharacterAnimationStatusEnum.跳跃))
		{
			ResetIdleStatus();
		}
	}

	/// <summary>
	/// 开始落地动画
	/// </summary>
	public void StartJumpEnd()
	{
		// Landing hold: isJumpEnd stops Update from writing velocity, so the body stays still
		// until EndJumpEnd clears it.
		isJumpEnd = true;

		rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// 结束落地动画
	/// </summary>
	public void EndJumpEnd()
	{
		isJumpEnd = false;

		EndJump();
	}
	#endregion

	#region 滑铲
	/// <summary>
	/// 开始动画滑铲
	/// </summary>
	public void StartRoll()
	{
		CurrentAnimationStatus = CharacterAnimationStatusEnum.闪避;
	}

	/// <summary>
	/// 结束动画滑铲
	/// </summary>
	public void EndRoll()
	{
		// Animation event ending a roll: clears roll flags, restores facing and gravity, stops
		// horizontal motion and returns to 待机.
		isRoll = false;
		isThrough = false;

		CharacterAnimator.SetBool("IsRoll", false);

		ChangeBodyRotation();
		EndRollMove();

		ResetIdleStatus();
	}

	/// <summary>
	/// 结束滑铲移动
	/// </summary>
	public void EndRollMove()
	{
		rb.useGravity = true;
		rb.velocity = new Vector3(0f, rb.velocity.y);
	}
	#endregion

	#region 闪避
	/// <summary>
	/// 开始动画闪避
	/// </summary>
	public void StratRollDodge()
	{
		// IsDodge feeds IsNotBeHurt; EndPlayerAnimation clears it on every state change.
		IsDodge = true;
	}

	/// <summary>
	/// 结束动画闪避
	/// </summary>
	public void EndRollDodge()
	{
		IsDodge = false;
	}

	/// <summary>
	/// 开始闪避动画
	/// </summary>
	public void StartDodgeAnimation()
	{
		// Animation event starting the dodge motion: gravity off and vertical speed zero keep it
		// level; the effect is named Effect_Dodge and parented to BodyDirection so
		// EndDodgeAnimation can find it.
		CurrentAnimationStatus = CharacterAnimationStatusEnum.闪避;

		rb.useGravity = false;

		rb.velocity = new Vector3(rb.velocity.x, 0);

		ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_Dodge", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
		{
			// 调整粒子位置
			effectController.transform.name = "Effect_Dodge";
			effectController.transform.SetParent(BodyDirection);
			effectController.transform.position = (Vector2)transform.position;

			// 创建闪避声音
			BaseSingleManage<SoundManage>.Instance.CreateSound(
				  SoundTypeEnum.特效音效, effectController.gameObject,
				  "Player/Dodge", (audioSource) =>
				  {
					  audioSource.Play();
				  }
				  , true);
		}, false);

		// 事件中心 角色闪避开始
		BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家闪避开始, this);
	}

	/// <summary>
	/// 结束闪避动画
	/// </summary>
	public void EndDodgeAnimation()
	{
		// Also reached from EndPlayerAnimation when a dodge is cut short; it ends in 待机 and
		// detaches the dodge effect so it no longer follows the body.
		isRoll = false;
		isThrough = false;

		rb.useGravity = true;

		ChangeBodyRotation();
		EndDodgeMove();

		ResetIdleStatus();

		// 调整粒子位置
		Transform effectTransform = ToolExpand.FindTransformByName(BodyDirection, "Effect_Dodge");

		if (effectTransform != null)
		{
			EffectController effectController = effectTransform.GetComponent<EffectController>();
			if (effectController != null)
			{
				effectController.transform.SetParent(null);
			}
		}

		// 事件中心 角色闪避结束
		BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家闪避结束, this);
	}

	/// <summary>
	/// 结束闪避移动
	/// </summary>
	public void EndDodgeMove()
	{
		rb.useGravity = true;
		rb.velocity = new Vector3(0f, rb.velocity.y);
	}

	/// <summary>
	/// 开始无敌
	/// </summary>
	public void StartDodge()
	{
		IsDodge = true;
	}

	/// <summary>
	/// 结束无敌
	/// </summary>
	public void EndDodge()
	{
		IsDodge = false;
	}
	#endregion

	#region 攀爬
	/// <summary>
	/// 动画开始时
	/// </summary>
	public void StartClimb()
	{
		// Runs only while alive and taking input, and then turns input off; both colliders become
		// triggers and root motion is enabled, so the clip moves the body past geometry.
		if (IsDeath || !AllowAction || !AllowInputEvent)
		{
			return;
		}

		AllowInputEvent = false;

		EndPlayerAnimation();

		CurrentAnimationStatus = CharacterAnimationStatusEnum.攀爬;

		rb.velocity = Vector3.zero;
		rb.useGravity = false;

		playerTopHalfCollider.isTrigger = true;
		playerDownHalfCollider.isTrigger = true;

		CharacterAnimator.applyRootMotion = true;

		interactiveItemController?.ShowInteractiveUI(false);
		interactiveItemController = null;
	}

	/// <summary>
	/// 当动画结束时执行
	/// </summary>
	public void EndClimb()
	{
		// Restores colliders, gravity, root motion and input, then sets y to climbPoint, which
		// SetClimbPoint must have provided.
		if (IsDeath)
		{
			return;
		}

		ResetIdleStatus();

		rb.useGravity = true;

		playerTopHalfCollider.isTrigger = false;
		playerDownHalfCollider.isTrigger = false;

		CharacterAnimator.applyRootMotion = false;

		AllowInputEvent = true;

		transform.position = new Vector3(transform.position.x, climbPoint.position.y);
	}

	/// <summary>
	/// 设置攀爬位置
	/// </summary>
	/// <param name="climbPoint"></param>
	public void SetClimbPoint(Transform climbPoint)
	{
		this.climbPoint = climbPoint;
	}
	#endregion

	#region 重置动画 
	/// <summary>
	/// 重置人物动画
	/// </summary>
	public void ResetPlayer()
	{
		#region 任何主要状态均结束
		// Full reset: ends every state, stops horizontal intent, returns to 待机 and plays Idle from
		// its start with the animator flags cleared; StopJump is the one flag set to true.
		EndPlayerAnimation();
		#endregion

		moveDirection = 0;

		ResetIdleStatus();

		#region 角色状态重置
		CharacterAnimator.Play("Base Layer.Idle", 0, 0f);

		CharacterAnimator.SetBool("IsRun", false);

		CharacterAnimator.SetBool("IsRoll", false);

		CharacterAnimator.SetBool("IsJump", false);

		CharacterAnimator.SetBool("IsClimb", false);

		CharacterAnimator.SetBool("IsJumpDown", false);
		CharacterAnimator.SetBool("StopJump", true);
		CharacterAnimator.SetBool("HadJumpEnd", false);


		CharacterAnimator.SetBool("IsAttack", false);

		CharacterAnimator.SetBool("IsUsingItemBack", false);

		CharacterAnimator.SetBool("IsDizzy", false);

		CharacterAnimator.SetFloat("Running", 0);

		#endregion

		// Undoes the attack-speed multiplier set by StartAttackAnimation, and the combo is then
		// reset.
		ResetCharacterAnimatorSpeed();

		// 攻击重置
		AttackFinish();
	}

	/// <summary>
	/// 重置主要状态的状态
	/// </summary>
	public void EndPlayerAnimation()
	{
		// The animator state is captured before any status change, so the jump-tag test below uses
		// the state as it was on entry.
		AnimatorStateInfo animatorClipInfo = CharacterAnimator.GetCurrentAnimatorStateInfo(0);

		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
		{
			// An interrupted attack also drops buffered weapon presses, so NextAttack cannot
			// replay them.
			AttackEnd();
			ClearWeaponKeyDownStack();
		}

		// Item-use recovery is closed unconditionally, which hides the weapon and current item and
		// restores animator speed.
		UsingItemBackEnd();

		// EndDodgeAnimation sets 待机, so the remaining status checks in this method no longer match
		// after a dodge is closed.
		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.闪避))
		{
			EndDodgeAnimation();
		}

		EndRollDodge();

		// Any jump-tagged animator state ends the landing hold, whatever the status.
		if (animatorClipInfo.IsTag("Jump"))//如果跳跃结束
		{
			EndJumpEnd();
		}

		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.瞬移))
		{
			EndFastMoving();
		}

		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攀爬))
		{
			EndClimb();
		}

		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.不可打断使用道具))
		{
			// Only 不可打断使用道具 tells the current item to stop; 可打断使用道具 leaves it running.
			if (currentWearItem != null)
			{
				currentWearItem.StopUsing();
			}
		}

		// Closing a ladder restores gravity and cross-fades to Idle over 0.15 s.
		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.爬梯))
		{
			rb.useGravity = true;

			ResetIdleStatus();

			CharacterAnimator.CrossFadeInFixedTime("Base Layer.Idle", 0.15f);
		}
	}
	#endregion

	#region 受伤处理
	/// <summary>
	/// 角色受伤
	/// </summary>
	/// <param name="characterHurtData">角色受伤结构体数据</param>
	public override void BeHurt(CharacterHurtData characterHurtData)
	{
		#region 受伤无敌判断
		// Only the post-hit window and 死亡 are checked here.
		if (IsAfterHurtAvoidBeHurt || CurrentAnimationStatus == CharacterAnimationStatusEnum.死亡)
		{
			return;
		}
		#endregion

		#region 受击伤害计算
		#region 减伤
		// DamageReductionPercentage is a whole-number percent and is divided by 100.
		characterHurtData.HurtValue -= characterHurtData.HurtValue * (CharacterData.DamageReductionPercentage / 100f);
		#endregion

		float afterHurtValue = characterHurtData.HurtValue;

		#region 护盾
		// The shield takes the hit after the damage-reduction step and the extra hurt percentage
		// are applied. The shield is lowered by the whole scaled hit (its setter stops at 0), and
		// then the shield's earlier value is taken off the damage, which does not go below 0. Example:
		// hit 20 with 10 percent reduction gives 18; a hurt percentage of 0.5 raises it to 27; a
		// shield of 5 drops to 0 and the damage becomes 22.
		float getShieldValue = CharacterData.ShieldValue;

		afterHurtValue += afterHurtValue * TotalBeHurtValuePercentage;

		CharacterData.ShieldValue -= afterHurtValue;

		afterHurtValue = Mathf.Max(0f, afterHurtValue - getShieldValue);
		#endregion

		#region 补正 无伤害阀值
		// At 25% HP or more, a hit that would kill leaves 1 HP, so 30 of 100 HP taking 40 loses
		// 29; below 25%, the hit can kill.
		if (CharacterData.HP / CharacterData.MaxHP >= 0.25f && afterHurtValue >= CharacterData.HP)
		{
			afterHurtValue = CharacterData.HP - 1;
		}
		#endregion

		characterHurtData.HurtValue = afterHurtValue;

		CharacterData.HP -= afterHurtValue;

		if (IsExistPlayerAdditionalAttribute)
		{
			if (PlayerData.PlayerAdditionalAttribute.IsAttackReturnHP.IsAttributeItemCheck)
			{
				// With IsAttackReturnHP, the damage actually taken is added to VirtualHP.
				CharacterData.VirtualHP += afterHurtValue;
			}
		}
		#endregion

		#region 角色属性改变事件中心
		// Hurt numbers show the final damage, because HurtValue was overwritten above.
		BaseSingleManage<UI_HurtNumberTextManage>.Instance.CreateHurtNumberText(characterHurtData);
		BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色受伤, this);
		#endregion

		#region 受击装饰表现
		// 受击火花特效
		if (!string.IsNullOrEmpty(characterHurtData.HitEffectPrefabPath))
		{
			string effectPath = characterHurtData.HitEffectPrefabPath;

			// A HitPosition of negative infinity means no position was given, so the spark appears
			// at the body.
			Vector3 createPosition = characterHurtData.HitPosition.Equals(Vector3.negativeInfinity) ? BodyDirection.position : characterHurtData.HitPosition;

			// Vector3.Angle is unsigned, from 0 to 180, so the spark's z rotation gives the angle
			// from right without telling up from down.
			float angle = Vector3.Angle(Vector3.right, characterHurtData.BeAttackDirection);

			Quaternion quaternion = Quaternion.AngleAxis(angle, Vector3.forward);

			ToolExpand.CreateEffect(effectPath, null, createPosition, default, (effectController) =>
			{
				// The spark stays attached unless this hit brings HP to 0, and detaches at its
				// tenth event frame.
				effectController.transform.SetParent(CharacterData.HP <= 0 ? null : transform);

				effectController.transform.rotation = quaternion;

				effectController.SetEventActionDictionary(new()
					{
						{
							// 第10帧时 脱离角色
							10, () =>
							{
								effectController.transform.SetParent(null);
							}
						}
					}
				);
			}, false);
		}

		// 关闭后摇声音
		AudioSource bgm = BaseSingleManage<SoundManage>.Instance.GetGameObjectAudioSource(gameObject);

		// Stops whatever the body's own source is playing, such as the run loop.
		if (bgm != null)
		{
			bgm.Stop();
		}

		#region 受击声音
		BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(
				SoundTypeEnum.特效音效, transform.position,
				"Player/BeHurt", this
				, (audioSource) =>
					 {
						 if (!audioSource)
						 {
							 return;
						 }

						 audioSource.Play();
					 }
					);
		#endregion
		#endregion

		#region 死亡判定
		if (CharacterData.HP <= 0)
		{
			// Dead handles the death sequence, and the return skips the interruption, knockback
			// and invulnerability logic below.
			Dead();

			return;
		}
		#endregion

		#region 特殊状态判定
		if (CurrentAnimationStatus == CharacterAnimationStatusEnum.死亡)
		{
			return;
		}
		#endregion

		#region 强化附加属性执行
		if (IsExistPlayerAdditionalAttribute)
		{
			#region 挥剑秘术逻辑
			// A hit marks the player as fighting, which removes the out-of-fighting speed bonus in
			// TotalSpeed.
			if (PlayerData.PlayerAdditionalAttribute.IsOutofFightingAdditionalSpeed.IsAttributeItemCheck)
			{
				PlayerData.PlayerAdditionalAttribute.OutofFighting_IsFighting = true;
			}
			#endregion

			#region 受击执行回调
			if (PlayerData.PlayerAdditionalAttribute.IsBeHurtAdditionalCallBack.IsAttributeItemCheck)
			{
				PlayerData.PlayerAdditionalAttribute.BeHurtAdditionalCallBack_Fixed(this);
			}
			#endregion
		}
		#endregion

		#region 允许打断攻击判定
		// A hit interrupts unless an attack started by StartAttackNotBreak or protected by
		// IsBeHurtNotBreakAttack is running.
		bool isCanPauseAttack = true;

		if (IsAttack && isAdditionalBeHurtNotBreakAttack)
		{
			isCanPauseAttack = false;
		}
		if (IsExistPlayerAdditionalAttribute)
		{
			if (IsAttack && PlayerData.PlayerAdditionalAttribute.IsBeHurtNotBreakAttack.IsAttributeItemCheck)
			{
				isCanPauseAttack = false;
			}
		}
		#endregion

		#region 取消攻击
		if (isCanPauseAttack)
		{
			// A hit while dizzy resets the player and removes 晕眩; otherwise a hit with
			// HitDizzyTime above 0 adds 晕眩 for that time.
			if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
			{
				ResetPlayer();

				RemoveCharacterEffectStatus(CharacterEffectStatusEnum.晕眩);
			}
			else if (characterHurtData.HitDizzyTime > 0f)
			{
				ResetPlayer();

				AddCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, characterHurtData.HitDizzyTime);
			}

			// The hurt reaction removes control through BeHurtStart and restores it through a
			// BeHurtEnd timer after 0.15 s.
			if (characterHurtData.IsPlayBeHurtAnimation)
			{
				ResetPlayer();

				BeHurtStart();

				ToolExpand.TimeExpand.StartCountdownTiming(this, this, "BeHurtEnd", 0.15f, 0, () =>
				{
					BeHurtEnd();
				});
			}

			// 玩家受到外界的冲击力会导致 角色的移动产生影响
			if (characterHurtData.IsBeAttackForce)
			{
				// 施加冲击力
				rb.velocity = Vector3.zero;

				// The attack direction's x is added to the force, so a force of (3, 4) with
				// direction (-1, 0) becomes (2, 4).
				characterHurtData.BeAttackForce += new Vector3(characterHurtData.BeAttackDirection.x, 0);

				rb.velocity = characterHurtData.BeAttackForce;
			}
		}
		#endregion

		#region 摄像机震动
		if (characterHurtData.CameraShakeTime > 0f)
		{
			// A negative-infinity strength means no shake is wanted.
			if (!characterHurtData.CameraShakeStrength.Equals(Vector3.negativeInfinity))
			{
				BaseSingleManage<CameraManage>.Instance.Shake(characterHurtData.CameraShakeTime, characterHurtData.CameraShakeStrength);
			}
		}
		#endregion

		#region 常规玩家受击逻辑
		// The post-hit window is AvoidBeHurtTime unless the attribute replaces it outright; the
		// flash below uses the same time, or 0.2 s when the window is 0.
		float useAvoidBeHurtTime = AvoidBeHurtTime;
		if (IsExistPlayerAdditionalAttribute && PlayerData.PlayerAdditionalAttribute.IsAdditionalAvoidBeHurtTime.IsAttributeItemCheck)
		{
			useAvoidBeHurtTime = PlayerData.PlayerAdditionalAttribute.AdditionalAvoidBeHurtTimeValue_Fixed;
		}

		if (useAvoidBeHurtTime > 0f)
		{
			IsAfterHurtAvoidBeHurt = true;

			ToolExpand.TimeExpand.StartCountdownTiming(this, this, "AvoidBeHurt", useAvoidBeHurtTime, 0, () =>
			{
				IsAfterHurtAvoidBeHurt = false;
			});
		}
		#endregion

		#region 受击材质表现
		AddMainMeshBeHurtMaterial(useAvoidBeHurtTime);
		#endregion
	}

	/// <summary>
	/// 失去控制
	/// </summary>
	private void LoseControl()
	{
		// Update skips everything but the death handling while AllowAction is false.
		AllowAction = false;
	}

	/// <summary>
	/// 恢复控制
	/// </summary>
	private void RestoreControl()
	{
		AllowAction = true;
	}

	/// <summary>
	/// 受击开始 -- 动画事件调用
	/// </summary>
	public void BeHurtStart()
	{
		//失去角色的控制
		LoseControl();
	}

	/// <summary>
	/// 受击结束 -- 动画事件调用
	/// </summary>
	public void BeHurtEnd()
	{
		//恢复角色的控制
		RestoreControl();
	}

	/// <summary>
	/// 增加 mainMesh 受击材质
	/// </summary>
	private void AddMainMeshBeHurtMaterial(float durationTime)
	{
		// A non-positive duration falls back to 0.2 s, so the flash is always visible.
		if (durationTime <= 0f)
		{
			durationTime = 0.2f;
		}

		// The flash pulses _Power between the material's _Min and _Max by 0.15 per tick until the
		// duration ends, then switches _Open off, pools the material and removes it from the mesh.
		AddMainMeshNewMaterial("NotInstantiate/Materials/PlayerBeHurtMaterial", false, (material) =>
		{
			float minPower = material.GetFloat("_Min");
			float maxPower = material.GetFloat("_Max");

			material.SetFloat("_Open", 1);
			material.SetFloat("_Power", minPower);

			// 每次变化的数值
			float initialChangeValue = 0.15f;
			float changeValue = initialChangeValue;

			//公共计时器源 开始计时任务 
			ToolExpand.TimeExpand.StartCountdownTiming(this, this, "PlayerBeHurtMaterialPushPool", durationTime, 0, () =>
			{
				// The pulse timer is stopped before the material is pooled, so it no longer writes
				// to a pooled material.
				ToolExpand.TimeExpand.StopCountdownTiming(this, "ChangePlayerBeHurtMaterial");

				material.SetFloat("_Open", 0);

				BaseSingleManage<PoolManage>.Instance.Push("NotInstantiate/Materials/PlayerBeHurtMaterial", material);

				RemoveMainMeshMaterial("NotInstantiate/Materials/PlayerBeHurtMaterial");
			});

			//公共计时器源 开始计时任务 
			ToolExpand.TimeExpand.StartCountdownTiming(this, this, "ChangePlayerBeHurtMaterial", 0f, -1, () =>
			{
				float getPower = material.GetFloat("_Power");

				// The step reverses at either bound; with _Min 0 and _Max 1 the sequence is 0,
				// 0.15, and so on up to 1.05, then 0.9 downward, so a bound can be passed by one
				// step.
				if (getPower <= minPower)
				{
					changeValue = initialChangeValue;
				}
				else if (getPower >= maxPower)
				{
					changeValue = -initialChangeValue;
				}

				material.SetFloat("_Power", getPower + changeValue);
			});

		});
	}
	#endregion

	#region 装饰物操作
	#region 可换武器装饰物操作
	/// <summary>
	/// 使用穿戴道具
	/// </summary>
	/// <param name="wearItemIndex">穿戴道具下标</param>
	/// <param name="characterGetKeyStatus">按键类型</param>
	private void UsePlayerWearItem(int wearItemIndex, GetKeyStatusEnum characterGetKeyStatus)
	{
		#region 无穿戴道具则返回
		// Returns unless the slot holds an item with a handler for this key phase.
		if (PlayerData == null || PlayerData.PlayerWearItem == null || PlayerData.PlayerWearItem[wearItemIndex] == null
			|| (characterGetKeyStatus == GetKeyStatusEnum.按下键 && PlayerData.PlayerWearItem[wearItemIndex].UseWearItemGetKeyDown == null)
			|| (characterGetKeyStatus == GetKeyStatusEnum.长按键 && PlayerData.PlayerWearItem[wearItemIndex].UseWearItemGetKey == null)
			|| (characterGetKeyStatus == GetKeyStatusEnum.抬起键 && PlayerData.PlayerWearItem[wearItemIndex].UseWearItemGetKeyUp == null))
		{
			return;
		}
		#endregion

		#region 配置当前可以使用的角色装饰道具数据
		// The pressed slot becomes current only when no uninterruptible item use is running; a
		// weapon switch is refused during an attack, and the old weapon is hidden and its combo
		// reset.
		if (currentWearItem != PlayerData.PlayerWearItem[wearItemIndex] && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.不可打断使用道具))
		{
			if (PlayerData.PlayerWearItem[wearItemIndex].PlayerWearItemType == ItemTypeEnum.武器)
			{
				#region 重置武器使用状态
				if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
				{
					return;
				}

				if (currentWeapon)
				{
					currentWeapon.ShowHideWearItem(false);
					AttackFinish();
				}
				#endregion
			}

			#region 武器类型的处理
			// currentWeapon changes only for weapon controllers, so choosing an item slot leaves
			// the last weapon recorded.
			if (PlayerData.PlayerWearItem[wearItemIndex] is PlayerWeaponController)
			{
				currentWeapon = PlayerData.PlayerWearItem[wearItemIndex] as PlayerWeaponController;
			}
			#endregion

			currentWearItem = PlayerData.PlayerWearItem[wearItemIndex];//改变可以使用道具的状态
		}
		#endregion

		#region 使用道具
		// If the switch was refused, the input is dropped instead of reaching the previous item.
		if (currentWearItem != PlayerData.PlayerWearItem[wearItemIndex]) { return; }

		switch (characterGetKeyStatus)
		{
			default:
				break;

			case GetKeyStatusEnum.按下键:
				currentWearItem.UseWearItemGetKeyDown(currentWearItem);
				break;

			case GetKeyStatusEnum.长按键:
				currentWearItem.UseWearItemGetKey(currentWearItem);
				break;

			case GetKeyStatusEnum.抬起键:
				currentWearItem.UseWearItemGetKeyUp(currentWearItem);
				break;
		}
		#endregion
	}

	/// <summary>
	/// 设置玩家作战装饰物
	/// </summary>
	/// <param name="playerWearItemControllers">穿戴道具列表</param>
	/// <param name="startIndex">开始下标</param>
	/// <returns>设置成功或者失败 -- 新的武器替换旧武器 false 新的武器添加到背包中 true</returns>
	public bool SetPlayerWearItem(List<ToolExpand.IPlayerWearItemController> playerWearItemControllers, int startIndex = -1)
	{
		// Returns true only when every item was placed in a free icon slot; a same-type item
		// already worn or too few free panels open the change panel and return false.
		if (playerWearItemControllers == null || playerWearItemControllers.Count <= 0)
		{
			return false;
		}

		List<Transform> iconPanelList = null;
		List<Transform> canUseIconPanelList = null;

		#region 获取对应的穿戴道具列表计算起始下标
		if (startIndex <= -1)
		{
			#region 判断背包中是否存在相同类穿戴道具
			// An item of the same concrete type in any slot sends the new items to the exchange
			// panel for that slot instead of adding them.
			for (int i = 0; i < PlayerData.PlayerWearItem.Length; i++)
			{
				if (PlayerData.PlayerWearItem[i] != null && PlayerData.PlayerWearItem[i].GetType().Equals(playerWearItemControllers[0].GetType()))
				{
					BaseSingleManage<GameManage>.Instance.ShowChangePlayerWearItemPanel(playerWearItemControllers, i, false);
					return false;
				}
			}
			#endregion

			// Weapons start at slot 1 and items at slot 3; free panels are the inactive ones.
			switch (playerWearItemControllers[0].PlayerWearItemType)
			{
				case ItemTypeEnum.武器:
					iconPanelList = changeableWeaponItemIconPanelList;
					startIndex = 1;
					break;
				case ItemTypeEnum.道具:
					iconPanelList = changeableItemIconPanelList;
					startIndex = 3;
					break;
			}

			if (iconPanelList == null || iconPanelList.Count <= 0)
			{
				return false;
			}

			canUseIconPanelList = iconPanelList.FindAll(ip => !ip.gameObject.activeSelf);

			// Weapons overflow to the bag, from slot 5, only when the bag's panel count equals
			// TakeAdditionalWeaponCount.
			if (canUseIconPanelList.Count < playerWearItemControllers.Count
				&& playerWearItemControllers[0].PlayerWearItemType == ItemTypeEnum.武器)
			{
				if (PlayerData.TakeAdditionalWeaponCount.CurrentCount > 0 && changeableWeaponBagIconPanelList != null
					&& changeableWeaponBagIconPanelList.Count == PlayerData.TakeAdditionalWeaponCount.CurrentCount)
				{
					iconPanelList = changeableWeaponBagIconPanelList;
					startIndex = 5;
				}
			}
		}
		else if (startIndex >= 5)
		{
			// An explicit startIndex picks the list by range: 5 and up is the bag, 3 and 4 are
			// items, and 1 and 2 are weapons.
			iconPanelList = changeableWeaponBagIconPanelList;
		}
		else if (startIndex >= 3)
		{
			iconPanelList = changeableItemIconPanelList;
		}
		else if (startIndex >= 1)
		{
			iconPanelList = changeableWeaponItemIconPanelList;
		}
		#endregion

		if (iconPanelList == null || iconPanelList.Count <= 0)
		{
			return false;
		}

		canUseIconPanelList = iconPanelList.FindAll(ip => !ip.gameObject.activeSelf);

		#region 未穿戴道具状态
		if (canUseIconPanelList.Count < playerWearItemControllers.Count)
		{
			BaseSingleManage<GameManage>.Instance.ShowChangePlayerWearItemPanel(playerWearItemControllers, -1, false);
			return false;
		}
		#endregion

		#region ==穿戴道具状态==
		// Each item goes to startIndex plus its panel's index in the whole list; with two weapon
		// panels and only the second free, a weapon lands in slot 1 + 1 = 2.
		for (int i = 0; i < playerWearItemControllers.Count; i++)
		{
			//使武器 Image 图标显影 
			canUseIconPanelList[i].gameObject.SetActive(true);

			int idx = startIndex;
			idx += iconPanelList.IndexOf(canUseIconPanelList[i]);

			playerWearItemControllers[i].InstallPlayerWearItem(this, false, 0f, 0f, canUseIconPanelList[i]);//拿起武器

			PlayerData.PlayerWearItem[idx] = playerWearItemControllers[i];
		}
		#endregion

		return true;
	}

	/// <summary>
	/// 卸载玩家装饰
	/// </summary>
	/// <param name="playerWearItemType">卸载的穿戴道具类型</param>
	public void UninstallPlayerWearItem(ItemTypeEnum playerWearItemType)
	{
		// Ranges are half-open: weapons cover 1 and 2, items 3 and 4, and any other type 1 to 4;
		// slot 0 and the bag slots are not touched.
		int from = 1;

		int to = from + 4;

		switch (playerWearItemType)
		{
			case ItemTypeEnum.武器:
				to = from + 2;
				break;
			case ItemTypeEnum.道具:
				from = 3;
				to = from + 2;
				break;
			default:
				break;
		}

		for (int i = from; i < to; i++)
		{
			if (PlayerData.PlayerWearItem[i] != null)
			{
				PlayerData.PlayerWearItem[i].UninstallPlayerWearItem(i, null);
				PlayerData.PlayerWearItem[i] = null;
			}
		}
	}

	/// <summary>
	/// 装饰 表现
	/// </summary>
	/// <param name="isShow">是否显示</param>
	private void ShowHideWearItem(bool isShow)
	{
		//检测当前状态是否拥有装饰物
		if (currentWearItem == null) { return; }

		currentWearItem.ShowHideWearItem(isShow);
	}

	/// <summary>
	/// 创建装饰物体特效
	/// </summary>
	/// <param name="effectIndex"></param>
	public void CreatePlayerWearItemEffect(int effectIndex)
	{
		//检测当前状态是否拥有装饰物
		if (currentWearItem == null) { return; }

		// Effects and sounds are chosen by the current combo step from AttackIndex.
		currentWearItem.CreateWearItemEffect(CharacterAnimator.GetInteger("AttackIndex"), effectIndex, currentWearItem);
	}

	/// <summary>
	/// 创建装饰物体声音
	/// </summary>
	/// <param name="soundIndex"></param>
	public void CreatePlayerWearItemSound(int soundIndex)
	{
		if (currentWearItem == null) { return; }

		currentWearItem.CreateWearItemSound(CharacterAnimator.GetInteger("AttackIndex"), soundIndex, currentWearItem);
	}

	/// <summary>
	/// 开始播放武器动画
	/// </summary>
	public void StartPlayerWearItemAnimation()
	{
		if (currentWearItem == null) { return; }

		// Animation event starting an uninterruptible item use; the status is set before
		// CancelAttackForceX, which acts only in attack or item states.
		EndPlayerAnimation();

		CurrentAnimationStatus = CharacterAnimationStatusEnum.不可打断使用道具;

		//关闭武器表现
		if (currentWeapon)
		{
			currentWeapon.ShowHideWearItem(false);
			AttackFinish();
		}

		CancelAttackForceX();
	}

	/// <summary>
	/// 停止使用穿戴道具
	/// </summary>
	public void StopUsingPlayerWearItem()
	{
		if (currentWearItem == null) { return; }

		currentWearItem.StopUsing();
	}

	/// <summary>
	/// 结束使用穿戴道具
	/// </summary>
	public void EndPlayerWearItemAnimation()
	{
		// Animation event ending an item use; only the status changes.
		ResetIdleStatus();
	}
	#endregion

	#region 攻击控制
	/// <summary>
	/// 开始攻击
	/// </summary>
	public void StartAttack()
	{
		// noForce is cleared so the attack's own push moves the player even after enemy contact
		// set it.
		EndPlayerAnimation();
		IsAttack = true;
		noForce = false;  //当点击攻击键时 允许角色受力    

		CurrentAnimationStatus = CharacterAnimationStatusEnum.攻击;

		StartAttackAnimation();
	}

	/// <summary>
	/// 开始攻击 -- 霸体攻击
	/// </summary>
	public void StartAttackNotBreak()
	{
		StartAttack();

		// Set after StartAttack, because StartAttack's EndPlayerAnimation calls AttackEnd, which
		// clears this flag.
		isAdditionalBeHurtNotBreakAttack = true;
	}

	/// <summary>
	/// 开始进入攻击动作状态 
	/// </summary>
	private void StartAttackAnimation()
	{
		// Animator speed becomes objectTimeScale times the weapon and player multipliers, so 1.2
		// and 1.5 at time scale 1 give 1.8; ResetCharacterAnimatorSpeed undoes it.
		attackKeepTime = 0f;

		//控制模型方向
		noChangeRotation = true;
		ChangeBodyRotation(true);

		CancelAttackForceX();

		ShowHideWeapon(true);

		#region 增加角色的动画速度
		//增加角色的动画速度
		var animatorSpeedMultiple = 1f;
		if (currentWeapon)
		{
			animatorSpeedMultiple *= currentWeapon.WeaponAttackSpeedMultiple;
			CreatePlayerWeaponAttackSound(1);
		}
		if (PlayerData != null)
		{
			animatorSpeedMultiple *= PlayerData.AttackSpeedMultiple;
		}
		CharacterAnimator.speed = objectTimeScale * animatorSpeedMultiple;
		#endregion
	}

	/// <summary>
	/// 向一个给定的方向添加力 
	/// </summary>
	/// <param name="forceX">给予一个角色可以攻击的初始化力的大小</param>
	public override void AttackForceX(float forceX)
	{
		// Forward pushes happen only when ground is found one unit ahead, so a lunge does not
		// carry the player off a ledge.
		if (!GetGround(out RaycastHit hit, BodyDirection.position + BodyDirection.right, Vector3.zero, BodyDirection.localPosition.y + 2f))
		{
			return;
		}

		AttackForce(forceX, 0f);
	}

	/// <summary>
	/// X轴强制受力
	/// </summary>
	/// <param name="forceX"></param>
	public override void AttackMandatoryForceX(float forceX)
	{
		// Mandatory forces bypass noForce, and CancelAttackForce, AttackEnd and AttackFinish clear
		// the flag again.
		mandatoryForce = true;
		AttackForce(forceX, 0f);
	}

	/// <summary>
	/// Y轴强制受力
	/// </summary>
	/// <param name="forceY"></param>
	public override void AttackMandatoryForceY(float forceY)
	{
		mandatoryForce = true;
		AttackForce(0f, forceY);
	}

	/// <summary>
	/// Y轴上施加的力
	/// </summary>
	/// <param name="forceY"></param>
	public override void AttackForceY(float forceY)
	{
		AttackForce(0f, forceY);
	}

	/// <summary>
	/// 玩家受到外力
	/// </summary>
	/// <param name="forceX"></param>
	/// <param name="forceY"></param>
	protected override void AttackForce(float forceX, float forceY)
	{
		// Facing is locked before the early returns; the x force follows facing, so 5 facing left
		// pushes -5 as an impulse.
		ChangeBodyRotation(true);

		//禁止角色可以转身
		noChangeRotation = true;

		//角色不允许受力
		if (noForce && !mandatoryForce)
		{
			return;
		}

		// During item-use recovery, steering input cancels the push.
		if (isUsingItemBack && HorizontalInput != 0)
		{
			return;
		}

		//施加力
		rb.AddForce(new Vector2(forceX * BodyDirection.right.x, forceY), ForceMode.Impulse);

		//使角色进入受力状态
		isAttackForceing = true;
	}

	/// <summary>
	/// 玩家瞬移
	/// </summary>
	/// <param name="teleportX"></param>
	public void AttackTeleport(float teleportX)
	{
		// A thin box is cast forward up to teleportX on SceneObjectLayer; on a hit, the player
		// stops at the hit's x and keeps the target y.
		Vector3 teleportPosition = transform.position + BodyDirection.right * teleportX;

		if (Physics.BoxCast(BodyDirection.position, new Vector3(0, 1.25f, 10), BodyDirection.right, out RaycastHit hit, Quaternion.identity, teleportX, LayerMask.GetMask("SceneObjectLayer")))
		{
			teleportPosition = new Vector3(hit.point.x, teleportPosition.y);
		}

		transform.position = teleportPosition;
	}

	/// <summary>
	/// 取消X方向上的力 
	/// </summary>
	public override void CancelAttackForceX()
	{
		CancelAttackForce(0f, rb.velocity.y);
	}

	/// <summary>
	/// 取消Y方向上的力 
	/// </summary>
	public override void CancelAttackForceY()
	{
		CancelAttackForce(rb.velocity.x, 0f);
	}

	/// <summary>
	/// 取消施加的力
	/// </summary>
	/// <param name="forceX">水平方向上对于给定力的衰弱值</param>
	/// <param name="forceY">竖直方向上对于给定力的衰弱值</param>
	protected override void CancelAttackForce(float forceX = 0f, float forceY = 0f)
	{
		//角色不在使用相应技能攻击状态
		if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.不可打断使用道具))
		{
			return;
		}

		//取消受力
		rb.velocity = new Vector2(forceX, forceY);

		// 角色不再受力
		isAttackForceing = false;
		mandatoryForce = false;
	}

	/// <summary>
	/// 取消被攻击的受力 
	/// </summary>
	public void CancelBeAttackForce()
	{
		rb.velocity = new Vector2(0f, rb.velocity.y);
	}
	#endregion

	#region 攻击方法

	/// <summary>
	/// 放梯子上的力
	/// </summary>
	public void ClimbLadderAddForce()
	{

	}

	/// <summary>
	/// 梯子上的力
	/// </summary>
	public void ClimbLadderCancelForce()
	{

	}

	/// <summary>
	/// 让角色进行连击 
	/// </summary>
	public void NextAttack()
	{
		//防止角色2次攻击时 身体方向发生变化
		noChangeRotation = false;

		// A buffered weapon press is replayed only after the status has left attack and item use
		// and when the top of the stack is the current item; popping consumes it.
		if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.不可打断使用道具, CharacterAnimationStatusEnum.攻击)
			&& weaponKeyDownStack != null && weaponKeyDownStack.Count > 0
			&& currentWearItem == weaponKeyDownStack.Peek())
		{
			currentWearItem = weaponKeyDownStack.Pop();
			currentWeapon = currentWearItem as PlayerWeaponController;
			currentWearItem.UseWearItemGetKeyDown(currentWearItem);
		}
	}

	/// <summary>
	/// 允许下一个动画索引的产生
	/// </summary>
	public void AllowNextAttackIndex()
	{
		// Animation event that advances the combo; AttackFinish or the AttackKeepTime timeout in
		// Update returns it to the starting index.
		CharacterAnimator.SetInteger("AttackIndex", CharacterAnimator.GetInteger("AttackIndex") + 1);
	}

	/// <summary>
	/// 重置连击次数 
	/// </summary>
	public void ResetAttackIndex()
	{
		CharacterAnimator.SetInteger("AttackIndex", attackIndexOnStart);
	}

	/// <summary>
	/// 动画执行完后出发事件
	/// </summary>
	public void AttackEnd()
	{
		// Ends the attack but keeps AttackIndex, so the combo can continue within AttackKeepTime;
		// AttackFinish is the method that resets it.
		IsAttack = false;

		isAdditionalBeHurtNotBreakAttack = false;

		ResetIdleStatus();

		mandatoryForce = false;

		noChangeRotation = false;

		DisengageWearItemEffect();
	}

	/// <summary>
	/// 使用物品后摇
	/// </summary>
	public void StartUsingItemBack()
	{
		// Returns to 待机 while isUsingItemBack stops Update's velocity write-back and lets holding
		// down lower the body; UsingItemBackEnd clears it.
		ResetIdleStatus();
		isUsingItemBack = true;
		CharacterAnimator.SetBool("IsUsingItemBack", isUsingItemBack);

		DisengageWearItemEffect();
	}

	/// <summary>
	/// 使用物品后摇结束
	/// </summary>
	public void UsingItemBackEnd()
	{
		isUsingItemBack = false;
		// Facing is unlocked and applied, so a weapon used in recovery cannot leave the body
		// facing the wrong way.
		noChangeRotation = false;

		//防止武器在后摇使用中，与角色朝向不一的情况，修正角色朝向
		ChangeBodyRotation();

		ShowHideWeapon(false);
		ShowHideWearItem(false);
		CharacterAnimator.SetBool("IsUsingItemBack", isUsingItemBack);

		ResetCharacterAnimatorSpeed();
	}

	/// <summary>
	/// 将攻击初始为攻击前 
	/// </summary>
	public void AttackFinish()
	{
		// Full combo reset: clears the attack flags, returns AttackIndex to its start and empties
		// the buffered presses.
		IsAttack = false;
		isAdditionalBeHurtNotBreakAttack = false;
		mandatoryForce = false;
		noChangeRotation = false;
		ResetAttackIndex();

		//防止二阶段攻击出错
		noChangeRotation = false;

		ClearWeaponKeyDownStack();
	}
	#endregion

	#region  玩家数据处理
	/// <summary>
	/// 初始化角色控制器
	/// </summary>
	public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
	{
		#region ==判断是否在使用手柄操控游戏==
		// The initial pad state is recorded so the first Update does not treat an already
		// connected pad as a change.
		isHadJoystickConnect = false;
		for (var i = 0; i < Input.GetJoystickNames().Length; i++)
		{
			if (!string.IsNullOrEmpty(Input.GetJoystickNames()[i]))
			{
				isHadJoystickConnect = true;
			}
		}
		#endregion

		#region 角色死亡触发监听过程
		//角色死亡时触发的监听过程
		BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色死亡, KillEnemyCallBack);
		#endregion

		#region 角色动画状态
		//设置初始状态
		CurrentAnimationStatus = CharacterAnimationStatusEnum.待机;
		#endregion

		#region 角色身体装饰 
		// Named children are looked up once here; BodyDirection is used throughout the class, so
		// it must exist in the hierarchy.
		BodyDirection = ToolExpand.FindTransformByName(transform, "BodyDirection");
		TopPosition = ToolExpand.FindTransformByName(transform, "TopPosition");
		DizzyEffectPoint = ToolExpand.FindTransformByName(transform, "DizzyEffectPoint");
		#endregion

		#region 角色组件
		// The first Collider component is the upper one that the lowered state disables, and the
		// second is the lower one used for placing the body on platforms; their order on the
		// object decides which is which.
		Collider[] colliders = transform.GetComponents<Collider>();

		if (colliders != null)
		{
			if (colliders.Length > 0)
			{
				playerTopHalfCollider = colliders[0];
			}
			if (colliders.Length > 1)
			{
				playerDownHalfCollider = colliders[1];
			}
		}
		CharacterAnimator = GetComponent<Animator>();
		#endregion

		#region 赋予模型可转身状态
		//赋予模型可转身状态
		BodyDirection.rotation = Quaternion.identity;
		ChangeBodyRotation();
		// The animator's initial AttackIndex is the combo baseline that ResetAttackIndex restores.
		attackIndexOnStart = CharacterAnimator.GetInteger("AttackIndex");
		#endregion

		#region ==角色属性==
		// New-game defaults are full HP of 100, no currency and no strengthening.
		float maxHP = 100f;
		float hp = maxHP;
		float virtualHp = 0f;
		int moneyCount = 0;
		int crystalCount = 0;
		int hpStrengthenLevel = 0;
		float hpStrengthenValue = 0f;
		int powerStrengthenLevel = 0;
		float powerStrengthenValue = 0f;
		List<PlayerAdditionalAttributeItemSaveFileDataClass> playerAdditionalAttributeCheckList = new();

		PlayerAdditionalAttributeSaveFileDataClass playerAdditionalAttributeData = new PlayerAdditionalAttributeSaveFileDataClass();
		#endregion

		#region ==角色存档数据== 
		// A save without CharacterData keeps the defaults except for money and crystals.
		PlayerSaveFileDataClass playerSaveFileData = characterSaveFileData as PlayerSaveFileDataClass;
		if (playerSaveFileData != null)
		{
			#region 读取角色属性数据
			moneyCount = playerSaveFileData.MoneyCount;
			crystalCount = playerSaveFileData.CrystalCount;

			if (playerSaveFileData.CharacterData != null)
			{
				BodyDirection.rotation = playerSaveFileData.BodyQuaternion;//设置角色的身体旋转程度
				// The player is placed 0.1 above the saved position.
				transform.position = playerSaveFileData.CharacterTransformPosition + Vector3.up * 0.1f;//设置角色的位置
				maxHP = playerSaveFileData.CharacterData.MaxHP;
				hp = playerSaveFileData.CharacterData.HP;
				virtualHp = playerSaveFileData.CharacterData.VirtualHP;
				moneyCount = playerSaveFileData.MoneyCount;
				crystalCount = playerSaveFileData.CrystalCount;
				hpStrengthenLevel = playerSaveFileData.HPStrengthenLevel;
				hpStrengthenValue = playerSaveFileData.HPStrengthenValue;
				powerStrengthenLevel = playerSaveFileData.PowerStrengthenLevel;
				powerStrengthenValue = playerSaveFileData.PowerStrengthenValue;
				playerAdditionalAttributeCheckList = playerSaveFileData.PlayerAdditionalAttributeCheckList;
				playerAdditionalAttributeData = playerSaveFileData.PlayerAdditionalAttributeData;
			}
			#endregion
		}
		#endregion

		#region ==初始化角色数据==
		PlayerData = new PlayerDataClass();

		PlayerData.MaxHP = maxHP;
		PlayerData.HP = hp;
		PlayerData.VirtualHP = virtualHp;
		PlayerData.MoneyCount = moneyCount;
		PlayerData.CrystalCount = crystalCount;
		PlayerData.HPStrengthenLevel = hpStrengthenLevel;
		PlayerData.HPStrengthenValue = hpStrengthenValue;
		PlayerData.PowerStrengthenLevel = powerStrengthenLevel;
		PlayerData.PowerStrengthenValue = powerStrengthenValue;
		PlayerData.PlayerAdditionalAttribute = playerAdditionalAttributeData;

		#region 初始化玩家天赋数据
		// Talent data is built before CharacterData is assigned and before the UI and wear items,
		// which read MaxRecoveryHPItemCount and TakeAdditionalWeaponCount.
		InitPlayerTalentData(playerSaveFileData?.PlayerTalentSaveFileData);
		#endregion

		// CharacterData and PlayerData refer to the same object, so base-class HP changes show in
		// PlayerData.
		CharacterData = PlayerData;

		#region 角色UI相关的信息 
		// 更新角色UI
		InitCharacterUI();
		#endregion

		#region 初始化角色穿戴道具数据
		// Wear items come last, because they attach to icon panels that InitCharacterUI collected.
		PlayerData.PlayerWearItem = InitPlayerWearItemData(playerSaveFileData);
		#endregion
		#endregion
	}

	/// <summary>
	/// 初始化玩家天赋数据
	/// </summary>
	/// <param name="playerTalentSaveFileData"></param>
	private void InitPlayerTalentData(PlayerTalentSaveFileDataClass playerTalentSaveFileData)
	{
		if (PlayerData == null)
		{
			return;
		}

		#region 初始化玩家天赋数据
		int maxRecoveryHPItemCount = 0;              // 回复生命值道具的最大数量
		int maxRecoveryHPItemCountCostCrystal = 0;   // 回复生命值道具的最大数量花费的水晶
		// Without a save, attribute slots start at 2 and every other talent at 0.
		int maxAdditionalAttributeCount = 2;          // 最大可选属性栏位的数量
		int maxAdditionalAttributeCountCostCrystal = 0; // 最大可选属性栏位的数量花费的水晶
		int deathKeepMoneyCount = 0;            // 玩家死亡保存持有的金币数量
		int deathKeepMoneyCountCostCrystal = 0; // 玩家死亡保存持有的金币数量花费的水晶
		int startAdditionalWeaponCount = 0;           // 开局额外携带的武器数量
		int startAdditionalWeaponCountCostCrystal = 0; // 开局额外携带的武器数量花费的水晶
		int startAdditionalItemCount = 0;           // 开局额外携带的道具数量
		int startAdditionalItemCountCostCrystal = 0; // 开局额外携带的道具数量花费的水晶
		int takeAdditionalWeaponCount = 0;           // 获得的额外携带武器的数量
		int takeAdditionalWeaponCountCostCrystal = 0;// 获得的额外携带武器的数量花费的水晶
		#endregion

		#region 读取角色存档数据的玩家天赋
		if (playerTalentSaveFileData != null)
		{
			#region 读取玩家对应的数据
			maxRecoveryHPItemCount = playerTalentSaveFileData.MaxRecoveryHPItemCount.CurrentCount;
			maxRecoveryHPItemCountCostCrystal = playerTalentSaveFileData.MaxRecoveryHPItemCount.CurrentCostCrystalCount;
			maxAdditionalAttributeCount = playerTalentSaveFileData.MaxAdditionalAttributeCount.CurrentCount;
			maxAdditionalAttributeCountCostCrystal = playerTalentSaveFileData.MaxAdditionalAttributeCount.CurrentCostCrystalCount;
			deathKeepMoneyCount = playerTalentSaveFileData.DeathKeepMoneyCount.CurrentCount;
			deathKeepMoneyCountCostCrystal = playerTalentSaveFileData.DeathKeepMoneyCount.CurrentCostCrystalCount;
			startAdditionalWeaponCount = playerTalentSaveFileData.StartAdditionalWeaponCount.CurrentCount;
			startAdditionalWeaponCountCostCrystal = playerTalentSaveFileData.StartAdditionalWeaponCount.CurrentCostCrystalCount;
			startAdditionalItemCount = playerTalentSaveFileData.StartAdditionalItemCount.CurrentCount;
			startAdditionalItemCountCostCrystal = playerTalentSaveFileData.StartAdditionalItemCount.CurrentCostCrystalCount;
			takeAdditionalWeaponCount = playerTalentSaveFileData.TakeAdditionalWeaponCount.CurrentCount;
			takeAdditionalWeaponCountCostCrystal = playerTalentSaveFileData.TakeAdditionalWeaponCount.CurrentCostCrystalCount;
			#endregion
		}
		#endregion

		// 存储数据
		{
			// 回复生命值道具的最大数量
			{
				// Each talent is built from its current count, maximum, crystals spent and two
				// int-to-int tables, all passed unchanged to PlayerTalentItemSaveFileDataClass.
				int currentCount = maxRecoveryHPItemCount;                              // 当前的数量
				int maxCount = 6;                                                   // 最大可以拥有的数量
				int currentCostCrystalCount = maxRecoveryHPItemCountCostCrystal; // 当前的选择花费的水晶数量
				Dictionary<int, int> countCostCrystalCountDictionary = new()
				{
					{ 0, 0 }, { 3, 10 }, { 4, 20 }, { 5, 30 }
				};
				Dictionary<int, int> countAddRecoveryValueByDefaultDictionary = new()
				{
					{ 0, 3 }, { 3, 4 }, { 4, 5 }, { 5, 6 }
				};

				PlayerData.MaxRecoveryHPItemCount = new PlayerTalentItemSaveFileDataClass(currentCount, maxCount, currentCostCrystalCount
					, countCostCrystalCountDictionary, countAddRecoveryValueByDefaultDictionary);
			}

			// 玩家死亡保存持有的金币数量
			{
				int currentCount = deathKeepMoneyCount;                              // 当前的数量
				int maxCount = 100;                                                   // 最大可以拥有的数量
				int currentCostCrystalCount = deathKeepMoneyCountCostCrystal; // 当前的选择花费的水晶数量
				Dictionary<int, int> countCostCrystalCountDictionary = new()
				{
					{ 0, 10 }, { 50, 20 }
				};
				Dictionary<int, int> countAddRecoveryValueByDefaultDictionary = new()
				{
					{ 0, 50 }, { 50, 100 }
				};

				PlayerData.DeathKeepMoneyCount = new PlayerTalentItemSaveFileDataClass(currentCount, maxCount, currentCostCrystalCount
					, countCostCrystalCountDictionary, countAddRecoveryValueByDefaultDictionary);
			}

			// 开局额外携带的武器数量
			{
				int currentCount = startAdditionalWeaponCount;                              // 当前的数量
				int maxCount = 4;                                                   // 最大可以拥有的数量
				int currentCostCrystalCount = startAdditionalWeaponCountCostCrystal; // 当前的选择花费的水晶数量
				Dictionary<int, int> countCostCrystalCountDictionary = new()
				{
					{ 0, 10 }, { 1, 20 }, { 2, 30 }, { 3, 40 }
				};
				Dictionary<int, int> countAddRecoveryValueByDefaultDictionary = new()
				{
					{ 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }
				};

				PlayerData.StartAdditionalWeaponCount = new PlayerTalentItemSaveFileDataClass(currentCount, maxCount, currentCostCrystalCount
					, countCostCrystalCountDictionary, countAddRecoveryValueByDefaultDictionary);
			}

			// 开局额外携带的道具数量
			{
				int currentCount = startAdditionalItemCount;                              // 当前的数量
				int maxCount = 4;                                                   // 最大可以拥有的数量
				int currentCostCrystalCount = startAdditionalItemCountCostCrystal; // 当前的选择花费的水晶数量
				Dictionary<int, int> countCostCrystalCountDictionary = new()
				{
					{ 0, 10 }, { 1, 20 }, { 2, 30 }, { 3, 40 }
				};
				Dictionary<int, int> countAddRecoveryValueByDefaultDictionary = new()
				{
					{ 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }
				};

				PlayerData.StartAdditionalItemCount = new PlayerTalentItemSaveFileDataClass(currentCount, maxCount, currentCostCrystalCount
					, countCostCrystalCountDictionary, countAddRecoveryValueByDefaultDictionary);
			}

			// 获得的额外携带武器的数量
			{
				int currentCount = takeAdditionalWeaponCount;                              // 当前的数量
				int maxCount = 2;                                                   // 最大可以拥有的数量
				int currentCostCrystalCount = takeAdditionalWeaponCountCostCrystal; // 当前的选择花费的水晶数量
				Dictionary<int, int> countCostCrystalCountDictionary = new()
				{
					{ 0, 10 }, { 1, 50 }
				};
				Dictionary<int, int> countAddRecoveryValueByDefaultDictionary = new()
				{
					{ 0, 1 }, { 1, 2 }
				};

				PlayerData.TakeAdditionalWeaponCount = new PlayerTalentItemSaveFileDataClass(currentCount, maxCount, currentCostCrystalCount
					, countCostCrystalCountDictionary, countAddRecoveryValueByDefaultDictionary);
			}

			// 最大可选属性栏位的数量
			{
				int currentCount = maxAdditionalAttributeCount;                              // 当前的数量
				int maxCount = 6;                                                   // 最大可以拥有的数量
				int currentCostCrystalCount = maxAdditionalAttributeCountCostCrystal; // 当前的选择花费的水晶数量
				Dictionary<int, int> countCostCrystalCountDictionary = new()
				{
					{ 2, 10 }, { 3, 20 }, { 4, 50 }, { 5, 100 }
				};
				Dictionary<int, int> countAddRecoveryValueByDefaultDictionary = new()
				{
					{ 2, 3 }, { 3, 4 }, { 4, 5 }, { 5, 6 }
				};

				PlayerData.MaxAdditionalAttributeCount = new PlayerTalentItemSaveFileDataClass(currentCount, maxCount, currentCostCrystalCount
					, countCostCrystalCountDictionary, countAddRecoveryValueByDefaultDictionary);
			}
		}
	}

	/// <summary>
	/// 初始化玩家穿戴道具数据
	/// </summary>
	/// <param name="playerSaveFileData"></param>
	/// <returns></returns>
	private ToolExpand.IPlayerWearItemController[] InitPlayerWearItemData(PlayerSaveFileDataClass playerSaveFileData)
	{
		// Seven slots: 0 is the recovery item, 1 and 2 are weapons, 3 and 4 are items, and 5 and 6
		// are the weapon bag.
		ToolExpand.IPlayerWearItemController[] playerWearItemList = new ToolExpand.IPlayerWearItemController[7];

		// Without a saved wear list, the recovery item is created with the talent count for both
		// the maximum and the count held.
		int createMaxRecoveryHPItemCount = PlayerData.MaxRecoveryHPItemCount.CurrentCount;
		int createHadRecoveryHPItemCount = createMaxRecoveryHPItemCount;

		#region 角色的穿戴装饰物
		if (playerSaveFileData != null && playerSaveFileData.PlayerWearItemDataList != null)
		{
			createMaxRecoveryHPItemCount = playerSaveFileData.CurrentMaxRecoveryHPItemCount;
			createHadRecoveryHPItemCount = playerSaveFileData.CurrentRecoveryHPItemCount;

			List<Transform> iconPanelList = new();

			// The null at index 0 lines this list up with slot numbers, so each saved
			// WearItemIndex indexes both this list and playerWearItemList.
			iconPanelList.Add(null);
			iconPanelList.AddRange(changeableWeaponItemIconPanelList);
			iconPanelList.AddRange(changeableItemIconPanelList);
			iconPanelList.AddRange(changeableWeaponBagIconPanelList);

			// Saved items are restored only when at least one icon panel exists.
			if (iconPanelList.Count > 1)
			{
				foreach (var item in playerSaveFileData.PlayerWearItemDataList)
				{
					if (item != null && item.PlayerWearItemData != null && !string.IsNullOrEmpty(item.PlayerWearItemData.ItemSceneIconResourcePath))
					{
						// Each saved item's scene icon object is fetched from the pool; its
						// controllers are installed with the saved remaining cooldown and effect
						// times in their recorded slots.
						BaseSingleManage<PoolManage>.Instance.Get<GameObject>(item.PlayerWearItemData.ItemSceneIconResourcePath, BodyDirection.position, (go) =>
						{
							ItemController itemController = go.GetComponent<ItemController>();
							if (itemController != null)
							{
								// 更新穿戴道具的数据
								itemController.InitialItem(item.PlayerWearItemData);

								// 取出穿戴道具控制器面板
								List<ToolExpand.IPlayerWearItemController> itemControllerList = itemController.PlayerWearItemControllers;

								if (itemControllerList == null || itemControllerList.Count <= 0)
								{
									return;
								}

								for (int i = 0; i < itemControllerList.Count; i++)
								{
									//使武器 Image 图标显影 
									iconPanelList[item.WearItemIndex[i]].gameObject.SetActive(true);

									//拿起武器
									itemControllerList[i].InstallPlayerWearItem(this, false, item.RemainingCDTime[i], item.RemainingEffectiveUsingTime[i]
										, iconPanelList[item.WearItemIndex[i]]);

									playerWearItemList[item.WearItemIndex[i]] = itemControllerList[i];
								}
							}
						}, true);
					}
				}
			}
		}
		#endregion
		// 初始化回复生命值道具
		playerWearItemList[0] = BaseSingleManage<PlayerRecoveryHPItemController>.Instance.InitialPlayerWearItem(this, createMaxRecoveryHPItemCount, createHadRecoveryHPItemCount, 0.5f, playerUIPanelController?.GetPlayerRecoveryHPItem);

		return playerWearItemList;
	}
	#endregion

	#region 角色UI相关
	/// <summary>
	/// 初始化角色UI相关信息
	/// </summary>
	protected override void InitCharacterUI()
	{
		// The panel is created under this transform; without it the icon lists stay empty, and
		// SetPlayerWearItem returns false.
		playerUIPanelController = BaseSingleManage<UIManage>.Instance.ShowHidePanel<UI_PlayerUIPanelController>(
				 transform, "Prefabs/UI/UI_PlayerUIPanel",
				 true, CanvasUILayerEnum.顶层, this, false);

		if (playerUIPanelController == null)
		{
			return;
		}

		playerUIPanelController.InitPlayerUIPanel();

		AddUIInList(playerUIPanelController);

		changeableWeaponItemIconPanelList.AddRange(playerUIPanelController.GetPlayerWearItemIconPanel(ItemTypeEnum.武器));
		changeableItemIconPanelList.AddRange(playerUIPanelController.GetPlayerWearItemIconPanel(ItemTypeEnum.道具));

		UpdateWeaponBagUI();

		UpdatePlayerAdditionalAttribute();
	}

	/// <summary>
	/// 更新武器背包UI
	/// </summary>
	public void UpdateWeaponBagUI()
	{
		// Replaces the bag list with as many panels as TakeAdditionalWeaponCount, and leaves it
		// alone when the count is 0.
		if (PlayerData != null && PlayerData.TakeAdditionalWeaponCount.CurrentCount > 0 && playerUIPanelController)
		{
			changeableWeaponBagIconPanelList = playerUIPanelController.GetPlayerWeaponBagIconPanel(PlayerData.TakeAdditionalWeaponCount.CurrentCount);
		}
	}
	#endregion

	#region 技能控制
	/// <summary>
	/// 开始技能攻击
	/// </summary>
	public void StartAttackSkill()
	{
		// mandatoryForce lets later skill pushes bypass noForce from enemy or border contact.
		EndPlayerAnimation();
		IsAttack = true;
		mandatoryForce = true;

		attackKeepTime = 0f;

		//控制模型方向
		noChangeRotation = true;
		ChangeBodyRotation(true);

		CancelAttackForce(0f, 0f);
	}

	/// <summary>
	/// 装饰 表现
	/// </summary>
	/// <param name="isShow">是否显示</param>
	private void ShowHideWeapon(bool isShow)
	{
		//检测当前状态是否拥有装饰物
		if (currentWeapon == null) { return; }

		currentWeapon.ShowHideWearItem(isShow);
	}

	// 技能方法
	public void AttackSkillForce()
	{
		ChangeBodyRotation(true);
		noChangeRotation = true;

		rb.velocity = Vector3.zero;
		// The impulse throws the body 25 up and 3 against its facing.
		rb.AddForce(new Vector2(3 * -BodyDirection.right.x, 25f), ForceMode.Impulse);
	}

	public void CancelAttackSkillForce()
	{
		rb.velocity = Vector3.zero;
	}

	public void AddFastMovingForce()
	{

	}

	public void CancelFastMovingForce()
	{

	}

	public void EndFastMoving()
	{
		// Ending a fast move returns to 待机 and applies the current facing.
		ResetIdleStatus();

		ChangeBodyRotation();
	}

	private void SetReadySkill(bool isActive)
	{
		BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_IndicatorController>(
			   transform, "Prefabs/UI/UI_Indicator",
			   isActive, CanvasUILayerEnum.中间层, this, (uic) =>
			   {
				   if (uic)
				   {
					   // isReadySkill follows isActive only when the callback receives a panel.
					   isReadySkill = isActive;
					   uic.ShowStatus = isActive;
					   AddUIInList(uic);
				   }
			   }
				, false
			   );
	}

	public void CreateThunderFlame()
	{

	}
	#endregion

	#region 角色攻击相关
	/// <summary>
	/// 更为特定的方法用来重置动画环境
	/// </summary>
	public void ResetIdleStatus()
	{
		// Changes only the status; the animator, physics and flags are untouched, unlike in
		// ResetPlayer.
		CurrentAnimationStatus = CharacterAnimationStatusEnum.待机;
	}

	public void EndReleaseSkill()
	{
		ResetIdleStatus();
	}
	public void CreateExecuteSkillEffect()
	{
		if (WeaponTakeTransform == null || WeaponTakeTransform.WeaponTake_RightHand == null
			|| WeaponTakeTransform.WeaponTake_RightHand.Count <= 0 || WeaponTakeTransform.WeaponTake_LeftHand == null
			|| WeaponTakeTransform.WeaponTake_LeftHand.Count <= 0)
		{
			return;
		}

		if (BodyDirection.right.x > 0)
		{
			CharacterAnimator.GetBoneTransform(HumanBodyBones.RightHand);
		}
		else
		{
			CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftHand);
		}
	}

	private void ClimbLadder(Collider2D collision)
	{
		if (VerticalInput != 0 && ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走, CharacterAnimationStatusEnum.跳跃))
		{
			if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("JumpStart") && !CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("JumpThrough"))
			{
				if (VerticalInput < 0 && !isExitGround)
				{
					return;
				}

				isExitGround = true;
				rb.velocity = Vector3.zero;
				jumpCount = JumpMaxCount;
				CurrentAnimationStatus = CharacterAnimationStatusEnum.爬梯;
				transform.position = new Vector3(collision.transform.position.x, transform.position.y, transform.position.z);
				BodyDirection.rotation = Quaternion.Euler(0, 0, 0);
				ChangeBodyRotation(true);

				if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ClimbLadder"))
				{
					return;
				}

				EndPlayerAnimation();
				CharacterAnimator.Play("Base Layer.ClimbLadder");
			}
		}
	}

	private void ClimbLadder(Collider collision)
	{
		// Mounting needs vertical input from 待机, 行走 or 跳跃; a ladder clip already playing while
		// jumping or in a transition is left to finish.
		if (VerticalInput != 0 && ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走, CharacterAnimationStatusEnum.跳跃))
		{
			if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("JumpThrough"))
			{
				if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ClimbLadder")
					&& (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.跳跃) || CharacterAnimator.IsInTransition(0)))
				{
					return;
				}

				// Down mounts only when already off the ground and not jumping, so pressing down
				// at a ladder's foot does nothing.
				if (VerticalInput < 0)
				{
					if (!isExitGround || ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.跳跃))
					{
						return;
					}
				}

				// Entering 爬梯 refills jumps, zeroes velocity, centres x on the ladder and faces
				// right.
				isExitGround = true;
				rb.velocity = Vector3.zero;
				jumpCount = JumpMaxCount;
				CurrentAnimationStatus = CharacterAnimationStatusEnum.爬梯;
				transform.position = new Vector3(collision.transform.position.x, transform.position.y, transform.position.z);
				BodyDirection.rotation = Quaternion.Euler(0, 0, 0);
				ChangeBodyRotation(true);

				if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ClimbLadder"))
				{
					return;
				}

				EndPlayerAnimation();
				CharacterAnimator.Play("Base Layer.ClimbLadder");
			}
		}
	}
	#endregion

	#region 角色状态
	/// <summary>
	/// 增加角色特效状态
	/// </summary>
	/// <param name="characterEffectStatus">角色状态</param>
	/// <param name="durationTime">持续时间</param>
	/// <param name="effectStatusValue">对应的数值</param>
	/// <param name="endCallback">结束回调</param>
	/// <param name="effectStayTimeInterval">特效停留判定间隔时间</param>
	/// <param name="effectStayCallback">特效停留的回调事件</param>
	public override void AddCharacterEffectStatus(CharacterEffectStatusEnum characterEffectStatus, float durationTime, float effectStatusValue = 0f
					, UnityAction endCallback = null, float effectStayTimeInterval = 0f, UnityAction effectStayCallback = null)
	{
		#region == 角色受伤态的判定 == 
		// Nothing is added while dead; with IsNotBeControl checked, the four control statuses are
		// refused.
		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡) || characterEffectStatus.Equals(null))
		{
			return;
		}

		#region 角色天赋
		if (ToolExpand.IsInEnumParams(characterEffectStatus, CharacterEffectStatusEnum.禁锢, CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.不受控制, CharacterEffectStatusEnum.冰冻)
			&& IsExistPlayerAdditionalAttribute && PlayerData.PlayerAdditionalAttribute.IsNotBeControl.IsAttributeItemCheck)
		{
			return;
		}
		#endregion
		#endregion

		#region 重复值处理
		// These four statuses do not stack: a new one replaces an active one only if its duration
		// is longer, so an active 冰冻 with DurationTime 2 ignores a new 1 s and is replaced by a
		// new 3 s.
		if (ToolExpand.IsInEnumParams(characterEffectStatus, CharacterEffectStatusEnum.免疫伤害, CharacterEffectStatusEnum.无限弹药
						, CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.控制反转))
		{
			CharacterController.CharacterEffectStatusData getCharacterEffectStatus =
							  currentEffectStatusList.Find((item) =>
							  {
								  return item.CharacterEffectStatus == characterEffectStatus;
							  });

			if (getCharacterEffectStatus != null)
			{
				if (getCharacterEffectStatus.DurationTime >= durationTime)
				{
					return;
				}
				else
				{
					RemoveCharacterEffectStatus(getCharacterEffectStatus.CharacterEffectStatus, getCharacterEffectStatus.EffectStatusValue);
				}
			}
		}
		#endregion

		#region 各种异常状态的间互斥相关的处理
		//判断是否可移除自身状态 或者 移除对应状态 
		CharacterController.CharacterEffectStatusData removeCharacterEffectStatus = null;

		// 冰冻 and 燃烧 cancel each other: adding one first removes the other.
		switch (characterEffectStatus)
		{
			case CharacterEffectStatusEnum.冰冻:
				removeCharacterEffectStatus =
							currentEffectStatusList.Find((item) =>
							{
								return item.CharacterEffectStatus == CharacterEffectStatusEnum.燃烧;
							});
				break;
			case CharacterEffectStatusEnum.燃烧:
				removeCharacterEffectStatus =
							currentEffectStatusList.Find((item) =>
							{
								return item.CharacterEffectStatus == CharacterEffectStatusEnum.冰冻;
							});
				break;
			default:
				break;
		}

		if (removeCharacterEffectStatus != null)
		{
			RemoveCharacterEffectStatus(removeCharacterEffectStatus.CharacterEffectStatus, removeCharacterEffectStatus.EffectStatusValue);
		}
		#endregion

		string timerIdentifier = string.Empty;
		UnityAction onCountEnd = null;

		#region 状态添加
		//加入角色状态列表 
		CharacterController.CharacterEffectStatusData characterEffectStatusData = new CharacterController.CharacterEffectStatusData();
		characterEffectStatusData.CharacterEffectStatus = characterEffectStatus;
		characterEffectStatusData.EffectStatusValue = effectStatusValue;

		// Other statuses stack, and each call adds its own entry with its own timers keyed on that
		// entry.
		currentEffectStatusList.Add(characterEffectStatusData);

		//执行相应状态
		switch (characterEffectStatus)
		{
			case CharacterEffectStatusEnum.禁锢:
				timerIdentifier = "ImprisonEffectStatus";

				// 禁锢 turns input off and resets the player, keeping only vertical motion.
				AllowInputEvent = false;

				ResetPlayer();
				//赋予角色垂直方向上的速度
				rb.velocity = new Vector3(0f, rb.velocity.y);

				break;
			case CharacterEffectStatusEnum.晕眩:
				timerIdentifier = "DizzyEffectStatus";

				DizzyStart();

				AdditionalEffectController(CharacterEffectStatusEnum.晕眩, "Prefabs/CommonEffect/Effect_Dizziness", DizzyEffectPoint, "Effect_Dizziness", durationTime);

				break;
			case CharacterEffectStatusEnum.不受控制:
				timerIdentifier = "LoseControlStatus";

				LoseControl();

				ResetPlayer();
				//赋予角色垂直方向上的速度
				rb.velocity = new Vector3(0f, rb.velocity.y);

				break;
			case CharacterEffectStatusEnum.控制反转:
				timerIdentifier = "InversionInputControlStatus";

				InversionInputControl(true);

				AdditionalEffectController(CharacterEffectStatusEnum.控制反转, "Prefabs/CommonEffect/Effect_InversionInputControl", TopPosition, "Effect_InversionInputControl", durationTime);

				break;
			case CharacterEffectStatusEnum.冰冻:
				timerIdentifier = "FrozenStatus";

				ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_ScreenFrost", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
				{
					Transform cameraTransform = BaseSingleManage<CameraManage>.Instance.CameraTransform;
					effectController.transform.name = "Effect_ScreenFrost";
					effectController.transform.SetParent(cameraTransform);
					effectController.transform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, 0f);
				}, false);

				break;
			case CharacterEffectStatusEnum.燃烧:
				timerIdentifier = "CombustionStatus";

				// 燃烧 deals 5 damage per 0.5 s tick, with no knockback or hurt animation, through
				// the normal BeHurt path.
				effectStayTimeInterval = 0.5f;

				effectStayCallback = () =>
				{
					BeHurt(new CharacterHurtData()
					{
						// 受击者
						BeHurter = this,
						// 受击值
						HurtValue = 5f,
						// 受击时攻击物质素力
						IsBeAttackForce = false,
						// 受击时攻击方向
						BeAttackDirection = -BodyDirection.right,
						// 受击时攻击力
						BeAttackForce = Vector3.zero,
						// 是否需要伤害动画
						IsPlayBeHurtAnimation = false
					});
				};
				break;
			case CharacterEffectStatusEnum.剥夺穿戴道具:
				timerIdentifier = "DepriveWearItemStatus";

				AllowInputEvent = false;

				ResetPlayer();

				UninstallPlayerWearItem(ItemTypeEnum.武器);

				//赋予角色垂直方向上的速度
				rb.velocity = new Vector3(0f, rb.velocity.y);
				break;
			case CharacterEffectStatusEnum.隐身:
				timerIdentifier = "HidingBodyStatus";

				StartHidingBodyStatus(durationTime);

				break;
			case CharacterEffectStatusEnum.暴击率提升:
				timerIdentifier = "AdditionalCritProbabilityStatus";

				// Stat boosts add effectStatusValue now and subtract the same value on removal, so
				// stacked boosts sum; two crit boosts of 0.1 give 0.2.
				AdditionalCritProbability += effectStatusValue;

				AdditionalEffectController(CharacterEffectStatusEnum.暴击率提升, LoadResourcesPrefabsPath + "Effect_AdditionalCritProbabilityStart", transform, "Effect_AdditionalCritProbabilityStart");

				AdditionalEffectController(CharacterEffectStatusEnum.暴击率提升, LoadResourcesPrefabsPath + "Effect_AdditionalCritProbabilityLooping", transform, "Effect_AdditionalCritProbabilityLooping", durationTime);
				break;
			case CharacterEffectStatusEnum.攻击伤害提升:
				timerIdentifier = "AdditionalAttackPowerPercentageStatus";

				AdditionalAttackPowerStrengthenPercentage += effectStatusValue;

				AdditionalEffectController(CharacterEffectStatusEnum.攻击伤害提升, LoadResourcesPrefabsPath + "Effect_AdditionalAttackPowerStart", transform, "Effect_AdditionalAttackPowerStart");

				AdditionalEffectController(CharacterEffectStatusEnum.攻击伤害提升, LoadResourcesPrefabsPath + "Effect_AdditionalAttackPowerLooping", transform, "Effect_AdditionalAttackPowerLooping", durationTime);
				break;
			case CharacterEffectStatusEnum.移动速度提升:
				timerIdentifier = "AdditionalSpeedStatus";

				AdditionalSpeed += effectStatusValue;

				// 事件中心 玩家移动速度增加
				BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度增加, this);

				AdditionalEffectController(CharacterEffectStatusEnum.移动速度提升, LoadResourcesPrefabsPath + "Effect_AdditionalSpeedLooping", transform, "Effect_AdditionalSpeedLooping", durationTime);
				break;
			case CharacterEffectStatusEnum.免疫伤害:
				timerIdentifier = "AdditionalAvoidBeHurtStatus";

				IsAdditionalAvoidBeHurt = true;
				break;
			case CharacterEffectStatusEnum.无限弹药:
				timerIdentifier = "UnlimitedAmmoStatus";

				AdditionalEffectController(CharacterEffectStatusEnum.无限弹药, LoadResourcesPrefabsPath + "Effect_UnlimitedAmmo", transform, "Effect_UnlimitedAmmo", durationTime);
				break;
			default:
				break;
		}

		// Statuses without a timer name get no timers and stay listed until they are removed.
		if (string.IsNullOrEmpty(timerIdentifier))
		{
			return;
		}

		// A negative duration starts no end timer, so the status lasts until removed explicitly.
		if (durationTime >= 0f)
		{
			onCountEnd += () =>
			{
				RemoveCharacterEffectStatus(characterEffectStatus, effectStatusValue, endCallback);
			};

			// 创建一个计时器 持续 状态时间
			ToolExpand.TimeExpand.StartCountdownTiming(characterEffectStatusData, this, timerIdentifier + "_End", durationTime, 0, onCountEnd, null, null, null
				 , (time, cycle) =>
				 {
					 // Each tick stores the timer's time value in DurationTime, which the
					 // duplicate check above compares.
					 characterEffectStatusData.DurationTime = time;
				 }
				);

			// 创建一个计时器 状态停留时间
			if (effectStayCallback != null)
			{
				// The stay callback repeats every effectStayTimeInterval for as long as the
				// entry's timers run.
				ToolExpand.TimeExpand.StartCountdownTiming(characterEffectStatusData, this, timerIdentifier + "_Stay", effectStayTimeInterval, -1, effectStayCallback, null, null
				 , null, null, effectStayTimeInterval
				);
			}
		}
		#endregion
	}

	/// <summary>
	/// 移除角色特效状态
	/// </summary>
	/// <param name="characterEffectStatus">角色状态</param>
	/// <param name="effectStatusValue">对应的数值</param>
	/// <param name="endCallback"></param>
	public override void RemoveCharacterEffectStatus(CharacterEffectStatusEnum characterEffectStatus, float effectStatusValue = 0f, UnityAction endCallback = null)
	{
		#region == 角色受伤态的判定 == 
		if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡) || characterEffectStatus.Equals(null))
		{
			return;
		}
		#endregion

		// Matches both status and value, so removing a 移动速度提升 added with 3 needs the value 3; any
		// other value finds nothing and does nothing.
		CharacterController.CharacterEffectStatusData removeCharacterEffectStatus = currentEffectStatusList.Find((item) =>
		{
			return item.CharacterEffectStatus == characterEffectStatus && item.EffectStatusValue == effectStatusValue;
		});

		if (removeCharacterEffectStatus == null)
		{
			return;
		}

		//移除状态
		currentEffectStatusList.Remove(removeCharacterEffectStatus);

		string timerIdentifier = string.Empty;

		#region 移除状态
		switch (characterEffectStatus)
		{
			case CharacterEffectStatusEnum.禁锢:
				timerIdentifier = "ImprisonEffectStatus";

				ImprisonEnd();
				break;
			case CharacterEffectStatusEnum.晕眩:
				timerIdentifier = "DizzyEffectStatus";

				DizzyEnd();
				break;
			case CharacterEffectStatusEnum.不受控制:
				timerIdentifier = "LoseControlStatus";

				RestoreControl();
				break;
			case CharacterEffectStatusEnum.控制反转:
				timerIdentifier = "InversionInputControlStatus";

				InversionInputControl(false);

				CancelAdditionalEffectController(CharacterEffectStatusEnum.控制反转, TopPosition, "Effect_InversionInputControl");

				break;
			case CharacterEffectStatusEnum.冰冻:
				timerIdentifier = "FrozenStatus";
				FrozenEnd();
				break;
			case CharacterEffectStatusEnum.燃烧:
				timerIdentifier = "CombustionStatus";
				break;
			case CharacterEffectStatusEnum.剥夺穿戴道具:
				timerIdentifier = "DepriveWearItemStatus";

				DepriveWearItemEnd();
				break;
			case CharacterEffectStatusEnum.隐身:
				timerIdentifier = "HidingBodyStatus";

				HidingBodyEnd();

				break;
			case CharacterEffectStatusEnum.暴击率提升:
				timerIdentifier = "AdditionalCritProbabilityStatus";

				AdditionalCritProbability -= effectStatusValue;

				CancelAdditionalEffectController(CharacterEffectStatusEnum.暴击率提升, transform, "Effect_AdditionalCritProbabilityLooping");

				break;
			case CharacterEffectStatusEnum.攻击伤害提升:
				timerIdentifier = "AdditionalAttackPowerPercentageStatus";

				AdditionalAttackPowerStrengthenPercentage -= effectStatusValue;

				CancelAdditionalEffectController(CharacterEffectStatusEnum.攻击伤害提升, transform, "Effect_AdditionalAttackPowerLooping");

				break;
			case CharacterEffectStatusEnum.移动速度提升:
				timerIdentifier = "AdditionalSpeedStatus";

				AdditionalSpeed -= effectStatusValue;

				// 事件中心 玩家移动速度减少
				BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度减少, this);

				CancelAdditionalEffectController(CharacterEffectStatusEnum.移动速度提升, transform, "Effect_AdditionalSpeedLooping");
				break;
			case CharacterEffectStatusEnum.免疫伤害:
				timerIdentifier = "AdditionalAvoidBeHurtStatus";

				IsAdditionalAvoidBeHurt = false;

				break;
			case CharacterEffectStatusEnum.无限弹药:
				timerIdentifier = "UnlimitedAmmoStatus";

				CancelAdditionalEffectController(CharacterEffectStatusEnum.无限弹药, transform, "Effect_UnlimitedAmmo");
				break;
			default:
				break;
		}

		if (!string.IsNullOrEmpty(timerIdentifier))
		{
			// 关闭持续计算功能
			ToolExpand.TimeExpand.StopCountdownTiming(removeCharacterEffectStatus, timerIdentifier + "_End");
			// Both timers keyed on the removed entry are stopped, so neither the end callback nor
			// a stay tick fires later.
			ToolExpand.TimeExpand.StopCountdownTiming(removeCharacterEffectStatus, timerIdentifier + "_Stay");
		}
		#endregion

		if (endCallback != null)
		{
			endCallback();
		}
	}

	#region 玩家异常处理
	/// <summary>
	/// 玩家晕眩开始
	/// </summary>
	private void DizzyStart()
	{
		// 晕眩 turns input off, keeps only vertical motion and plays DizzyStart; DizzyEnd restores
		// input and action.
		AllowInputEvent = false;

		ResetPlayer();

		//赋予角色垂直方向上的速度
		rb.velocity = new Vector3(0f, rb.velocity.y);

		CharacterAnimator.SetBool("IsDizzy", true);
		CharacterAnimator.Play("Base Layer.Dizzy.DizzyStart", 0, 0f);
	}

	/// <summary>
	/// 玩家晕眩结束
	/// </summary>
	private void DizzyEnd()
	{
		AllowInputEvent = true;

		RestoreControl();

		CancelAdditionalEffectController(CharacterEffectStatusEnum.晕眩, DizzyEffectPoint, "Effect_Dizziness");

		CharacterAnimator.Play("Base Layer.Dizzy.DizzyEnd", 0, 0f);
	}

	/// <summary>
	/// 禁锢结束
	/// </summary>
	private void ImprisonEnd()
	{
		// 禁锢 ends by restoring input and resetting the player.
		AllowInputEvent = true;

		ResetPlayer();
	}

	/// <summary>
	/// 角色控制反转
	/// </summary>
	/// <param name="isInversion">是否反转 </param>
	private void InversionInputControl(bool isInversion)
	{
		// Inversion flips both axes together.
		InversionInputControlHorizontal(isInversion);
		InversionInputControlVertical(isInversion);
	}

	/// <summary>
	/// 角色控制横轴输入反转
	/// </summary>
	/// <param name="isInversion">是否反转 </param>
	private void InversionInputControlHorizontal(bool isInversion)
	{
		totalInputAxis_Horizontal = isInversion ? -1 : 1;
	}

	/// <summary>
	/// 玩家冰冻结束 
	/// </summary>
	private void FrozenEnd()
	{
		CancelAdditionalEffectController(CharacterEffectStatusEnum.冰冻, BaseSingleManage<CameraManage>.Instance.CameraTransform, "Effect_ScreenFrost");
	}

	/// <summary>
	/// 角色允许穿戴道具结束
	/// </summary>
	private void DepriveWearItemEnd()
	{
		AllowInputEvent = true;

		ResetPlayer();
		RestoreControl();
	}

	/// <summary>
	/// 开启隐身状态
	/// </summary>
	/// <param name="durationTime"></param>
	private void StartHidingBodyStatus(float durationTime)
	{
		//取出替换材质
		if (!mainMeshRenderer)
		{
			// The mesh renderer is fetched if needed, and all its materials are replaced by the
			// pooled invisibility material; HidingBodyEnd restores them.
			GetMainMesh();
		}

		if (mainMeshRenderer)
		{
			string materialPath = "NotInstantiate/Materials/Item_HidingBody_InvisibleMaterial";

			BaseSingleManage<PoolManage>.Instance.Get<Material>(materialPath, Vector3.negativeInfinity, (material) =>
			{
				// 发生错误时返回
				if (!material)
				{
					return;
				}

				mainMeshRenderer.materials = new Material[] { material };
			}, true);
		}
		ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_Icon_Invisible", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
		{
			effectController.transform.name = "Effect_Icon_Invisible";
			effectController.transform.SetParent(TopPosition);
			effectController.transform.localPosition = Vector3.zero;
			// The icon above the head lives for the hiding duration and can be pooled early by
			// HidingBodyEnd.
			effectController.SetAllowExistTime(durationTime);
		}, false);
	}

	/// <summary>
	/// 停止隐身状态
	/// </summary>
	private void HidingBodyEnd()
	{
		ResetMainMeshRendererMaterials();

		Transform getEffect = ToolExpand.FindTransformByName(TopPosition, "Effect_Icon_Invisible");

		if (getEffect)
		{
			EffectController effectController = getEffect.GetComponent<EffectController>();

			if (effectController)
			{
				effectController.PushPool();
			}
		}
	}

	/// <summary>
	/// 角色控制纵轴输入反转
	/// </summary>
	/// <param name="isInversion">是否反转 </param>
	private void InversionInputControlVertical(bool isInversion)
	{
		totalInputAxis_Vertical = isInversion ? -1 : 1;
	}
	#endregion
	#endregion

	#region 武器攻击相关
	/// <summary>
	/// 设置武器X轴攻击力
	/// </summary>
	/// <param name="attackForceX"></param>
	public void SetAttackForceX(float attackForceX)
	{
		// Weapon hooks called from animation events; they do nothing without a current weapon.
		if (!currentWeapon)
		{
			return;
		}

		currentWeapon.SetWeaponAttackForceX(attackForceX);
	}

	/// <summary>
	/// 设置武器Y轴攻击力
	/// </summary>
	/// <param name="attackForceY"></param>
	public void SetAttackForceY(float attackForceY)
	{
		if (!currentWeapon)
		{
			return;
		}

		currentWeapon.SetWeaponAttackForceY(attackForceY);
	}

	/// <summary>
	/// 创建武器攻击特效
	/// </summary>
	/// <param name="effectIndex"></param>
	public void CreatePlayerWeaponAttackEffect(int effectIndex)
	{
		if (!currentWeapon)
		{
			return;
		}

		currentWeapon.CreateWearItemEffect(CharacterAnimator.GetInteger("AttackIndex"), effectIndex, currentWeapon);
	}

	/// <summary>
	/// 创建武器攻击声音
	/// </summary>
	/// <param name="soundIndex"></param>
	public void CreatePlayerWeaponAttackSound(int soundIndex)
	{
		if (!currentWeapon)
		{
			return;
		}

		currentWeapon.CreateWearItemSound(CharacterAnimator.GetInteger("AttackIndex"), soundIndex, currentWeapon);
	}
	#endregion

	/// <summary>
	/// 更新玩家金钱存档
	/// </summary>
	/// <param name="moneyCountData"></param>
	public void UpdateMoneyCountData(int moneyCountData)
	{
		if (PlayerData == null)
		{
			return;
		}

		// Adds a signed delta, so a negative value spends money, and then notifies listeners.
		PlayerData.MoneyCount += moneyCountData;

		// 事件中心 玩家金钱数目变化
		BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.玩家金钱数目变化);
	}

	/// <summary>
	/// 更新玩家水晶存档
	/// </summary>
	/// <param name="crystalCountData"></param>
	public void UpdateCrystalCountData(int crystalCountData)
	{
		if (PlayerData == null)
		{
			return;
		}

		PlayerData.CrystalCount += crystalCountData;

		// 事件中心 玩家水晶数目变化
		BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.玩家水晶数目变化);
	}

	/// <summary>
	/// 脱离武装特效
	/// </summary>
	private void DisengageWearItemEffect()
	{
		// 脱离武装特效
		if (currentWeapon != null)
		{
			currentWeapon.DisengageEffect();
		}

		if (currentWearItem != null)
		{
			currentWearItem.DisengageEffect();
		}
	}

	/// <summary>
	/// 更新强化数据
	/// </summary>
	/// <param name="addHPStrengthenValue"></param>
	/// <param name="addPowerStrengthenValue"></param>
	public void UpdateStrengthenData(float addHPStrengthenValue, float addPowerStrengthenValue)
	{
		if (PlayerData == null)
		{
			return;
		}

		string effectName = string.Empty;

		if (addHPStrengthenValue > 0f)
		{
			#region 玩家血量属性
			PlayerData.HPStrengthenLevel++;

			PlayerData.HPStrengthenValue += addHPStrengthenValue;

			// HP keeps its ratio: 50 of 100 with addHPStrengthenValue 0.2 makes MaxHP 120 and HP
			// 60, and the 10 gained is taken off VirtualHP, not going below 0.
			float hpRate = PlayerData.HP / PlayerData.MaxHP;

			PlayerData.MaxHP += 100f * addHPStrengthenValue;

			float addMaxHP = hpRate * PlayerData.MaxHP - PlayerData.HP;

			PlayerData.HP += addMaxHP;
			#endregion

			#region 玩家虚假血量属性
			PlayerData.VirtualHP = Mathf.Max(0f, PlayerData.VirtualHP - addMaxHP);

			effectName = "Effect_StrengthenHP";
			#endregion
		}

		if (addPowerStrengthenValue > 0f)
		{
			#region 玩家强化攻击力属性
			PlayerData.PowerStrengthenLevel++;

			PlayerData.PowerStrengthenValue += addPowerStrengthenValue;
			#endregion

			#region 玩家强化攻击力特效
			// When both values are positive, only the power effect plays, since it is assigned
			// last.
			effectName = "Effect_StrengthenPower";
			#endregion
		}

		if (!string.IsNullOrEmpty(effectName))
		{
			ToolExpand.CreateEffect(LoadResourcesPrefabsPath + effectName, this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
			{
				effectController.transform.SetParent(transform);
				effectController.transform.localPosition = Vector3.zero;
			}, false);
		}

		// 事件中心 玩家强化值变化
		BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家强化值变化, this);
	}

	/// <summary>
	/// 清空武器存储器
	/// </summary>
	public void ClearWeaponKeyDownStack()
	{
		if (weaponKeyDownStack != null)
		{
			weaponKeyDownStack.Clear();
		}
	}

	/// <summary>
	/// 显示隐藏刚体与碰撞体
	/// </summary>
	/// <param name="isOpen"></param>
	public override void ShowHideRigidbodyCollider(bool isOpen)
	{
		// 游戏对象
		{
			// 刚体
			{
				if (!rb)
				{
					rb = GetComponent<Rigidbody>();
				}

				if (rb)
				{
					// Hiding makes the body kinematic and disables both colliders; they are looked
					// up by order if not yet cached.
					rb.isKinematic = !isOpen; // 设置刚体是否受物理影响
				}
			}

			// 获取碰撞体
			{
				if (!playerTopHalfCollider || !playerDownHalfCollider)
				{
					Collider[] colliders = transform.GetComponents<Collider>();
					if (colliders != null)
					{
						if (colliders.Length > 0)
						{
							playerTopHalfCollider = colliders[0];
						}
						if (colliders.Length > 1)
						{
							playerDownHalfCollider = colliders[1];
						}
					}
				}

				if (playerTopHalfCollider)
				{
					playerTopHalfCollider.enabled = isOpen;
				}

				if (playerDownHalfCollider)
				{
					playerDownHalfCollider.enabled = isOpen;
				}
			}
		}
	}

	/// <summary>
	/// 角色传送
	/// </summary>
	/// <param name="teleportPosition"></param>
	/// <param name="callBack"></param>
	public override void Teleport(Vector3 teleportPosition, UnityAction callBack = null)
	{
		Vector3 teleportPositionOnStart = transform.position;

		// The start point is dropped to the ground hit when GetGround finds one within 100 units.
		if (GetGround(out groundHitInfo, Vector3.zero, Vector3.zero, 100f))
		{
			teleportPositionOnStart.y = groundHitInfo.point.y;
		}

		transform.position = teleportPositionOnStart;

		ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_TeleportStart", this, teleportPositionOnStart, Quaternion.identity, (ec_TeleportStart) =>
		{
			// 播放音效
			BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position,
					   "Player/TeleportStart", this, (audioSource) =>
					   {
						   if (!audioSource)
						   {
							   return;
						   }

						   audioSource.Play();
					   });

			// Frame 10 of the start effect hides the body; frame 20 moves it, snaps it to ground
			// and starts the end effect, whose frame 10 shows the body and runs callBack.
			ec_TeleportStart.SetEventActionDictionary(new()
			{
				// 第10帧时
				{
					10, () =>
					{
						ShowHideBody(false);
					}
				},
				// 第20帧时
				{
					20, () =>
					{
						transform.position = teleportPosition;

						Vector3 teleportPositionOnEnd = transform.position;
						if (GetGround(out groundHitInfo, Vector3.zero, Vector3.zero, 100f))
						{
							teleportPositionOnEnd.y = groundHitInfo.point.y;
						}

						transform.position = teleportPositionOnEnd;

						ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_TeleportEnd", this, teleportPositionOnEnd, Quaternion.identity, (ec_TeleportEnd) =>
						{
							// 播放音效
							BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position,
									   "Player/TeleportEnd", this, (audioSource) =>
									   {
										   if (!audioSource)
										   {
											   return;
										   }

										   audioSource.Play();
									   });
							ec_TeleportEnd.SetEventActionDictionary(new()
							{
								// 第10帧时
								{
									10, () =>
									{
										ShowHideBody(true);

										callBack?.Invoke();
									}
								}
							});
						}, false);
					}
				}
			});
		}, false);
	}

	/// <summary>
	/// 杀死的敌人的回调
	/// </summary>
	private void KillEnemyCallBack(CharacterController characterController)
	{
		#region 检查奖励生命属性
		// Heals EnemyDeathRecoveryHPValue_Fixed of MaxHP on each 角色死亡 event it receives while
		// below max, so 0.05 with 100 MaxHP adds 5; the character passed in is not inspected.
		if (IsExistPlayerAdditionalAttribute && PlayerData.PlayerAdditionalAttribute.IsEnemyDeathRecoveryHP.IsAttributeItemCheck
			&& PlayerData.HP < PlayerData.MaxHP)
		{
			PlayerData.HP += PlayerData.PlayerAdditionalAttribute.EnemyDeathRecoveryHPValue_Fixed * PlayerData.MaxHP;

			BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色HP增加, this);
		}
		#endregion
	}

	protected override void OnDestroy()
	{
		// The listener is removed so the event centre no longer calls back into this destroyed
		// controller.
		BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色死亡, KillEnemyCallBack);
		base.OnDestroy();
	}

	#region 治疗恢复相关
	/// <summary>
	/// 更新升级玩家回复生命道具的UI
	/// </summary>
	public void UpdateUpgradePlayerRecoveryHPItemUI()
	{
		if (PlayerData == null)
		{
			return;
		}

		PlayerRecoveryHPItemController hpItem = PlayerData.PlayerWearItem[0] as PlayerRecoveryHPItemController;

		if (hpItem != null)
		{
			int maxCount = PlayerData.MaxRecoveryHPItemCount.CurrentCount;

			// Passes the talent maximum and the larger of it and the current count plus one, so a
			// maximum of 4 with 2 held passes 4 and 4, and with 4 held passes 4 and 5.
			hpItem.UpdateRecoveryHPItem(maxCount, Mathf.Max(maxCount, (int)hpItem.UseWearItemCount + 1));
		}
	}


	/// <summary>
	/// 恢复角色的血量和可用的恢复HP道具的数量 -- 全部恢复
	/// </summary>
	/// <returns></returns>
	public bool RecoveryAllHPAndRecoveryHPItem()
	{
		if (PlayerData == null)
		{
			return false;
		}

		PlayerRecoveryHPItemController hpItem = PlayerData.PlayerWearItem[0] as PlayerRecoveryHPItemController;

		if (hpItem == null)
		{
			return false;
		}

		#region 回复玩家回复生命道具
		int maxCount = PlayerData.MaxRecoveryHPItemCount.CurrentCount;

		// Returns false without changes when the items are already at max and HP is full;
		// otherwise refills both and returns true.
		if (hpItem.UseWearItemCount >= maxCount && (PlayerData.HP >= PlayerData.MaxHP))
		{
			return false;
		}

		hpItem.UpdateRecoveryHPItem(maxCount, maxCount);
		#endregion

		#region 回复足够的生命值
		PlayerData.HP = PlayerData.MaxHP;
		PlayerData.VirtualHP = 0f;

		BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色HP增加, this);
		#endregion

		#region 创建对象
		ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_PlayerRecoveryAllHP", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
		{
			effectController.transform.SetParent(transform);
			effectController.transform.localPosition = Vector3.zero;
		}, false);
		#endregion

		return true;
	}

	/// <summary>
	/// 恢复角色的HP -- 全部恢复
	/// </summary>
	public void RecoveryAllHP()
	{
		#region 回复足够的生命值
		// Unlike the method above, this refills only HP and VirtualHP and does not check
		// PlayerData.
		PlayerData.HP = PlayerData.MaxHP;
		PlayerData.VirtualHP = 0f;

		BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色HP增加, this);
		#endregion

		#region 创建对象
		ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_PlayerRecoveryHP", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
		{
			effectController.transform.SetParent(transform);
			effectController.transform.localPosition = Vector3.zero;
		}, false);
		#endregion
	}
	#endregion

	/// <summary>
	/// 更新玩家额外属性
	/// </summary>
	public void UpdatePlayerAdditionalAttribute(bool isReset = false, PlayerAdditionalAttributeItemSaveFileDataClass playerAdditionalAttributeItem = null, PlayerAdditionalAttributeItemSaveFileDataClass replacePlayerAdditionalAttributeItem = null)
	{
		if (PlayerData == null)
		{
			return;
		}

		#region 重置属性信息
		// isReset replaces the whole attribute block, unchecking every attribute at once.
		if (isReset)
		{
			PlayerData.PlayerAdditionalAttribute = new PlayerAdditionalAttributeSaveFileDataClass();
		}
		#endregion

		#region 增加额外属性
		// Only an unchecked item is added; a checked replacement is unchecked and hidden, and its
		// CheckIndex is handed to the new item.
		if (playerAdditionalAttributeItem != null && !playerAdditionalAttributeItem.IsAttributeItemCheck)
		{
			int checkIndex = -1;
			// 是否装载已选择的属性
			if (replacePlayerAdditionalAttributeItem != null && replacePlayerAdditionalAttributeItem.IsAttributeItemCheck)
			{
				// 是否装载当前属性
				replacePlayerAdditionalAttributeItem.IsAttributeItemCheck = false;

				// 是否出现UI
				replacePlayerAdditionalAttributeItem.IsAttributeItemAppear = false;

				// 重置序号
				checkIndex = replacePlayerAdditionalAttributeItem.CheckIndex;

				replacePlayerAdditionalAttributeItem.CheckIndex = -1;
			}

			// 是否装载当前属性
			playerAdditionalAttributeItem.IsAttributeItemCheck = true;

			// 当前属性装载后的序号
			if (checkIndex < 0 && FixedTotalPlayerAdditionalAttributeItemList != null && FixedTotalPlayerAdditionalAttributeItemList.Count > 0)
			{
				// Without a replacement, CheckIndex is the number of checked entries minus one,
				// counted after this item is checked, so with two already checked the new one gets
				// 2.
				foreach (var item in FixedTotalPlayerAdditionalAttributeItemList)
				{
					if (item.IsAttributeItemCheck)
					{
						checkIndex++;
					}
				}
			}

			playerAdditionalAttributeItem.CheckIndex = checkIndex;

			// 创建对象
			ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_ChoosePlayerAdditionalAttribute", null, BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position, Quaternion.identity, (effectController) =>
			{
				effectController.transform.SetParent(transform);
				effectController.transform.localPosition = Vector3.zero;
			}, false);
		}

		#endregion

		#region 更新额外属性对玩家装备的影响
		// Ranged weapons are refreshed afterwards so the attribute changes reach them.
		UpdatePlayerWearWeaponItem();
		#endregion
	}

	public override void ChangeBodyRotation(bool isChange = false, bool needDOTween = true)
	{
		// TopPosition is reset to no rotation after each turn, so its children keep a fixed world
		// rotation whichever way the body faces.
		base.ChangeBodyRotation(isChange, needDOTween);

		if (TopPosition)
		{
			TopPosition.rotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// 开始使用回复生命值道具
	/// </summary>
	public void StartUseRecoveryHPItem()
	{
		if (IsDeath)
		{
			return;
		}

		#region 禁止玩家进行任何操作
		// ResetPlayer runs first, then 不可打断使用道具 blocks movement, jumps and switching;
		// IsReduceRecoveryHPItemGetKeyTime selects the SpeedUp clip.
		ResetPlayer();

		// 更新玩家状态
		CurrentAnimationStatus = CharacterAnimationStatusEnum.不可打断使用道具;

		// 禁止玩家受力
		rb.velocity = new Vector3(0, rb.velocity.y);

		#region 玩家动画管理
		string playAnimationName = "Base Layer.UseRecoveryHPItem.UseRecoveryHPItem_Normal";

		if (IsExistPlayerAdditionalAttribute && PlayerData.PlayerAdditionalAttribute.IsReduceRecoveryHPItemGetKeyTime.IsAttributeItemCheck)
		{
			playAnimationName = "Base Layer.UseRecoveryHPItem.UseRecoveryHPItem_SpeedUp";
		}

		CharacterAnimator.CrossFadeInFixedTime(playAnimationName, 0.25f);
		#endregion
		#endregion
	}

	/// <summary>
	/// 显示回复生命值道具
	/// </summary>
	public void ShowRecoveryHPItem()
	{
		// Animation event showing the held recovery item.
		ShowHideWearItem(true);
	}

	/// <summary>
	/// 结束使用回复生命值道具
	/// </summary>
	public void EndUseRecoveryHPItem()
	{
		if (IsDeath)
		{
			return;
		}

		#region 角色行动恢复
		// Ending the use resets the player and hides the item in hand.
		ResetPlayer();
		#endregion

		#region 装饰物显示
		// 角色手部的道具隐藏
		ShowHideWearItem(false);
		#endregion
	}

	/// <summary>
	/// 使用回复生命值道具
	/// </summary>
	public void UseRecoveryHPItem()
	{
		if (IsDeath)
		{
			return;
		}

		#region 玩家血量属性
		// Heals 0.5 of MaxHP unless the attribute sets another rate, so 50 on 100 MaxHP, and the
		// same amount is taken off VirtualHP, not going below 0.
		float getRecoveryHPRate = 0.5f;

		if (IsExistPlayerAdditionalAttribute && PlayerData.PlayerAdditionalAttribute.IsChangeRecoveryHPValue.IsAttributeItemCheck)
		{
			getRecoveryHPRate = PlayerData.PlayerAdditionalAttribute.ChangeRecoveryHPValue_Fixed;
		}

		float addHPValue = getRecoveryHPRate * PlayerData.MaxHP;

		PlayerData.HP += addHPValue;
		#endregion

		#region 玩家虚假血量属性
		PlayerData.VirtualHP = Mathf.Max(0f, PlayerData.VirtualHP - addHPValue);
		#endregion

		// 创建对象
		ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_PlayerRecoveryHP", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
		{
			// 播放音效
			BaseSingleManage<SoundManage>.Instance.CreateSound(
				  SoundTypeEnum.特效音效, effectController.gameObject,
				  "Player/RecoveryHP", (audioSource) =>
				  {
					  if (!audioSource)
					  {
						  return;
					  }

					  audioSource.Play();
				  }
				  , true);

			effectController.transform.SetParent(transform);
			effectController.transform.localPosition = Vector3.zero;

			effectController.SetEventActionDictionary(new()
			{
				// 第25帧时
				{
					25, () =>
					{
						// At frame 25 of the heal effect the item use ends, but only if the status
						// is still 不可打断使用道具.
						if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.不可打断使用道具))
						{
							EndUseRecoveryHPItem();
						}
					}
				}
			});
		}, false);

		// 事件中心 角色HP增加
		BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色HP增加, this);

		// 事件中心 玩家使用回复道具
		BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.玩家使用回复道具);
	}
	#endregion

	#region 角色天赋
	/// <summary>
	/// 更新玩家武器存档装饰物
	/// </summary>
	public void UpdatePlayerWearWeaponItem()
	{
		if (PlayerData == null || PlayerData.PlayerWearItem == null)
		{
			return;
		}

		// Only weapon slots 1 and 2 are checked; ranged weapons get this owner and a rebuilt UI
		// icon.
		for (int i = 1; i < 3; i++)
		{
			if (PlayerData.PlayerWearItem[i] != null)
			{
				PlayerWeaponController playerWeaponController = PlayerData.PlayerWearItem[i] as PlayerWeaponController;

				if (playerWeaponController.WeaponType == WeaponTypeEnum.远程)
				{
					playerWeaponController.SetOwner(this);
					playerWeaponController.CreateUIIcon(PlayerData.PlayerWearItem[i].IconPanel);
				}
			}
		}
	}

	/// <summary>
	/// 交换穿戴道具图标位置
	/// </summary>
	public void ExchangePlayerWearItem(int playerWearItemIndex)
	{
		// Only indexes 1 and 3 act; 2 and 4 pass the range check but select no list.
		if (playerWearItemIndex < 1 || playerWearItemIndex > 4)
		{
			return;
		}

		List<Transform> iconPanelList = null;

		switch (playerWearItemIndex)
		{
			case 1:
				iconPanelList = changeableWeaponItemIconPanelList;
				break;
			case 3:
				iconPanelList = changeableItemIconPanelList;
				break;
		}

		if (iconPanelList == null || iconPanelList.Count < 2)
		{
			return;
		}

		// The two panels swap parent and sibling index, and the list is reversed, so index 0 is
		// again the first panel on screen.
		Transform firstPanelParent = iconPanelList[0].parent;
		int firstPanelSiblingIndex = iconPanelList[0].GetSiblingIndex();

		iconPanelList[0].SetParent(iconPanelList[1].parent, false);
		iconPanelList[0].SetSiblingIndex(iconPanelList[1].GetSiblingIndex());

		iconPanelList[1].SetParent(firstPanelParent, false);
		iconPanelList[1].SetSiblingIndex(firstPanelSiblingIndex);

		iconPanelList.Reverse();
	}

	/// <summary>
	/// 获取近距离的穿戴道具
	/// </summary>
	/// <param name="playerWearItemController"></param>
	/// <returns></returns>
	public ToolExpand.IPlayerWearItemController GetNearPlayerWearItem(ToolExpand.IPlayerWearItemController playerWearItemController)
	{
		if (playerWearItemController == null || PlayerData == null || PlayerData.PlayerWearItem == null || PlayerData.PlayerWearItem.Length == 0)
		{
			return null;
		}

		// Returns the other member of the pair, 1 with 2 and 3 with 4; slot 0 and bag slots give
		// null.
		for (int i = 1; i < PlayerData.PlayerWearItem.Length; i++)
		{
			if (PlayerData.PlayerWearItem[i] != null && PlayerData.PlayerWearItem[i].Equals(playerWearItemController))
			{
				switch (i)
				{
					case 1:
						return PlayerData.PlayerWearItem[2];
					case 2:
						return PlayerData.PlayerWearItem[1];
					case 3:
						return PlayerData.PlayerWearItem[4];
					case 4:
						return PlayerData.PlayerWearItem[3];
				}
			}
		}

		return null;
	}
	#endregion

	#region 玩家死亡
	/// <summary>
	/// 玩家死亡开始
	/// </summary>
	public void Dead()
	{
		// Runs once; the status is set to 死亡 after ResetPlayer, whose ResetIdleStatus would
		// otherwise overwrite it.
		if (CurrentAnimationStatus == CharacterAnimationStatusEnum.死亡)
		{
			return;
		}

		AllowAction = false;
		AllowInputEvent = false;

		ResetPlayer();

		CurrentAnimationStatus = CharacterAnimationStatusEnum.死亡;

		// 死亡时保留的金币与水晶
		PlayerData.MoneyCount = Mathf.Clamp(PlayerData.MoneyCount, 0, PlayerData.DeathKeepMoneyCount.CurrentCount);
		// Money is capped at DeathKeepMoneyCount.CurrentCount and crystals are halved, rounding
		// down, so 300 money with 50 kept leaves 50, and 7 crystals leave 3.
		PlayerData.CrystalCount = Mathf.Max(0, Mathf.FloorToInt(PlayerData.CrystalCount * 0.5f));

		// 保存存档
		BaseSingleManage<GameManage>.Instance.SetAllowExitSaveGame(false);
		// Disallowing the exit save before saving keeps the death values as the saved state.
		BaseSingleManage<FileManage>.Instance.SaveCurrentSaveGameDataPlayTimeData(true);
		BaseSingleManage<FileManage>.Instance.SaveGameDataFile(true, true, null);

		BaseSingleManage<CameraManage>.Instance.DoOrthographicSize(8f, 1f);

		ToolExpand.TimeExpand.StopRestartWorldTime(0.25f, 1f, null);

		CharacterAnimator.Play("Base Layer.Death", 0, 0f);
	}

	public override void DeathAnimationEnd()
	{
		#region 角色碰撞体 隐藏
		// Physics and colliders go off; frame 75 of the death effect starts Death.
		ShowHideRigidbodyCollider(false);
		#endregion

		#region 创建死亡的特效表现
		ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Effect_PlayerDeath", this, transform.position, Quaternion.identity, (effectController) =>
		{
			effectController.SetEventActionDictionary(new()
			{
				//第75帧时
				
				{75,
					() =>
					{
						Death();
					}
				}
			});
		}, false);
		#endregion
	}

	/// <summary>
	/// 玩家死亡
	/// </summary>
	private void Death()
	{
		// After the mask fades, shows the death panel on top, hides this object, and drops its
		// timer and UI entries.
		BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1f, 0.5f, () =>
		{
			if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标)
			{
				BaseSingleManage<GameManage>.Instance.ShowHideCursor(true);
			}

			BaseSingleManage<UIManage>.Instance.ShowHidePanel<UI_PlayerDeathPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_PlayerDeathPanel", true, CanvasUILayerEnum.顶层, null, false).transform.SetAsLastSibling();

			gameObject.SetActive(false);

			ToolExpand.TimeExpand.RemoveDictionaryKey(this);

			BaseSingleManage<UIManage>.Instance.RemoveDictionaryKey(transform);

		}, true, false, "", "", 1f);
	}
	#endregion

	#region 角色状态改变
	/// <summary>
	/// 设置使用中穿戴道具动画状态
	/// </summary>
	/// <param name="characterAnimationStatus"></param>
	public void SetUseWearItemAnimationStatus(CharacterAnimationStatusEnum characterAnimationStatus)
	{
		// Accepts only the two item-use statuses; any other value is ignored.
		if (!ToolExpand.IsInEnumParams(characterAnimationStatus, CharacterAnimationStatusEnum.不可打断使用道具, CharacterAnimationStatusEnum.可打断使用道具))
		{
			return;
		}

		CurrentAnimationStatus = characterAnimationStatus;
	}
	#endregion
	#endregion

	#endregion
}
