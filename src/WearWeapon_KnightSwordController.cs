/*
 * Sets up a four-step melee sword and produces the animation state name, the hit effect and the
 * sound for each attack step, all keyed by the same attack index from 1 to 4. Effect creation
 * first works out damage and crit chance from the item data plus the owner's bonuses. It then
 * picks a prefab that depends on facing and a per-step setup callback, and rescales the collider
 * frames by attack speed. The shared creation callback applies the common damage stats first and
 * then runs the per-step callback, so step-specific settings are applied last. Sound creation maps
 * the same step index to a clip and a transform type.
 */
using static ToolExpand;
using UnityEngine.Events;

public class WearWeapon_KnightSwordController: PlayerWeaponController
{
	#region 设置类型
	/// <summary>
	/// Sets maxAttackIndex to 4 to match the four steps handled below, and returns this so the call
	/// can be chained.
	/// </summary>
	public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
	{
		WeaponType = WeaponTypeEnum.近战;
		weaponPrefabPath = LoadResourcesPrefabsPath + "KnightSword/KnightSword";
		WeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
		AttackRangeX = 3f;
		maxAttackIndex = 4;
		PlayerWearItemData = playerWearItemData; //赋值
		UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
		return this;
	}
	#endregion

	#region 攻击动画
	/// <summary>
	/// Reads the animator's AttackIndex and maps 1 to 4 onto sword states; any other value gives an
	/// empty string, because this version does not wrap the index.
	/// </summary>
	protected override string GetAttackAnimation()
	{
		var animationName = string.Empty;
		switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
		{
			case 1: animationName = "Base Layer.WeaponAnimation.KnightSword.AttackA"; break;
			case 2: animationName = "Base Layer.WeaponAnimation.KnightSword.AttackB"; break;
			case 3: animationName = "Base Layer.WeaponAnimation.KnightSword.AttackC"; break;
			case 4: animationName = "Base Layer.WeaponAnimation.KnightSword.AttackD"; break;
		}
		return animationName;
	}
	#endregion

	#region 创建武器效果
	public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
	{
		// Damage grows by the owner's percentage: an ItemHurtValue of 10 with a
		// TotalAttackPowerStrengthenPercentage of 0.2 gives 10 + 10 * 0.2 = 12.
		var _attackPower = PlayerWearItemData.ItemHurtValue; //攻击力
		var _attackPowerPercentage = 0f;        //增加百分比的值
		var _critProbability = PlayerWearItemData.ItemCritProbability;  //暴击率

		if (ownerPlayerController)
		{
			_attackPowerPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
			_critProbability += ownerPlayerController.TotalCritProbability;
		}

		_attackPower += _attackPower * _attackPowerPercentage;

		var resourcesPrefabsPath = string.Empty;
		UnityAction<EffectController> createCallBack = null;
		var openColliderFrame = 0;  //打开碰撞体所需帧
		var closedColliderFrame = 0;    //关闭碰撞体所需帧
		switch (attackIndex)
		{
			case 1:
				// The _Right prefab is chosen only when BodyDirection.right.x is positive; zero or
				// negative gives _Left.
				resourcesPrefabsPath = LoadResourcesPrefabsPath + "KnightSword/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
				openColliderFrame = 4;
				closedColliderFrame = 12;
				// The lambda captures openColliderFrame and closedColliderFrame as variables. It
				// runs from the CreateEffect callback, which is set up after those frames are
				// rescaled, so the dictionary keys are the speed-adjusted frames.
				createCallBack = (effectController) =>
				{
					currentWeaponEffect = effectController;
					effectController.transform.SetParent(ownerPlayerController.transform);
					// The cast to Vector2 drops z, so the effect sits at the owner's x and y with
					// z set to 0.
					effectController.transform.position = (UnityEngine.Vector2)ownerPlayerController.transform.position;
					effectController.transform.rotation = UnityEngine.Quaternion.identity;
					effectController.transform.localScale = UnityEngine.Vector3.one;
					effectController.SetAttackBeAddForce(0.5f);
					effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
					effectController.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
					{
						{ openColliderFrame, ()=> {
							// Opening the collider also passes the weapon's attack force. The
							// closing frame undoes that force through CancelWeaponAttackForce.
							effectController.OpenClosedCollider(true,true, new UnityEngine.Vector3(weaponAttackForceX, weaponAttackForceY));
						} },
						{ closedColliderFrame, ()=> {
							effectController.OpenClosedCollider(false,true);
							CancelWeaponAttackForce();
						} },
					});
				};
				break;
			case 2:
				resourcesPrefabsPath = LoadResourcesPrefabsPath + "KnightSword/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
				openColliderFrame = 3;
				closedColliderFrame = 11;
				createCallBack = (effectController) =>
				{
					currentWeaponEffect = effectController;
					effectController.transform.SetParent(ownerPlayerController.transform);
					effectController.transform.position = (UnityEngine.Vector2)ownerPlayerController.transform.position;
					effectController.transform.rotation = UnityEngine.Quaternion.identity;
					effectController.transform.localScale = UnityEngine.Vector3.one;
					effectController.SetAttackBeAddForce(0.5f);
					effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
					effectController.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
					{
						{ openColliderFrame, ()=> {
							effectController.OpenClosedCollider(true,true, new UnityEngine.Vector3(weaponAttackForceX, weaponAttackForceY));
						} },
						{ closedColliderFrame, ()=> {
							effectController.OpenClosedCollider(false,true);
							CancelWeaponAttackForce();
						} },
					});
				};
				break;
			case 3:
				// Step 3 first spawns a separate sword-light effect that faces the body direction.
				// It is parented to the owner at local zero, so it follows the player.
				CreateEffect(LoadResourcesPrefabsPath + "KnightSword/Effect_AttackC_SwordLight" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left"), ownerPlayerController, UnityEngine.Vector3.negativeInfinity,
				ownerPlayerController.BodyDirection.rotation, (effectController) =>
				{
					effectController.transform.SetParent(ownerPlayerController.transform);
					effectController.transform.localPosition = UnityEngine.Vector3.zero;
				});

				resourcesPrefabsPath = LoadResourcesPrefabsPath + "KnightSword/Effect_AttackC";
				// Unlike the other steps, the main step-3 effect is not parented and takes the
				// body rotation. Its collider frames 2 and 20 are literals, so the attack-speed
				// scaling below does not change them.
				createCallBack = (effectController) =>
				{
					effectController.transform.position = (UnityEngine.Vector2)ownerPlayerController.transform.position;
					effectController.transform.rotation = ownerPlayerController.BodyDirection.rotation;
					effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
					effectController.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
					{
						{ 2, ()=> {
							effectController.OpenClosedCollider(true,true, new UnityEngine.Vector3(weaponAttackForceX, weaponAttackForceY));
						} },
						{ 20, ()=> {
							effectController.OpenClosedCollider(false,true);
							CancelWeaponAttackForce();
						} },
					});
					// While an enemy stays in the trigger, it is pulled toward the effect by 0.3
					// units per callback as long as it is at least 1 unit away. For example, an
					// enemy 3 units away moves to about 2.7. Dead enemies and those flagged
					// IsNotMovePosition are skipped.
					effectController.AddOnTriggerStayCallBack("TriggerStay_Enemy", (other) =>
					{
						if (other.transform.CompareTag("Enemy"))
						{
							var enemyController = other.transform.GetComponent<EnemyController>();
							// The EnemyController may sit on a parent of the collider, so the
							// lookup falls back to the parent hierarchy.
							if (!enemyController)
								enemyController = other.GetComponentInParent<EnemyController>();

							if (!enemyController || enemyController.IsDeath || enemyController.IsNotMovePosition) return;

							//如果距离大于指定值则移动敌人
							var maxDistance = 1f;
							if (UnityEngine.Vector3.Distance(other.transform.position, effectController.transform.position) >= maxDistance)
								other.transform.position += (effectController.transform.position - other.transform.position).normalized * 0.3f;
						}
					});
				};
				break;
			case 4:
				resourcesPrefabsPath = LoadResourcesPrefabsPath + "KnightSword/Effect_AttackD" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
				openColliderFrame = 2;
				closedColliderFrame = 12;
				createCallBack = (effectController) =>
				{
					currentWeaponEffect = effectController;
					effectController.transform.SetParent(ownerPlayerController.transform);
					effectController.transform.position = (UnityEngine.Vector2)ownerPlayerController.transform.position;
					effectController.transform.rotation = UnityEngine.Quaternion.identity;
					effectController.transform.localScale = UnityEngine.Vector3.one;
					effectController.SetAttackBeAddForce(0.5f);
					effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
					effectController.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
					{
						{ openColliderFrame, ()=> {
							effectController.OpenClosedCollider(true,true, new UnityEngine.Vector3(weaponAttackForceX, weaponAttackForceY));
						} },
						{ closedColliderFrame, ()=> {
							effectController.OpenClosedCollider(false,true);
							CancelWeaponAttackForce();
						} },
					});
				};
				break;
		}

		// An attack index outside 1 to 4 leaves the path empty and no effect is created.
		if (string.IsNullOrEmpty(resourcesPrefabsPath)) return;

		//根据武器攻速与玩家角色攻速计算加速播放
		var attackSpeedMultiple = WeaponAttackSpeedMultiple;
		// The character multiplier is applied only when it is positive. A weapon value of 1.5 and
		// a character value of 2 give 3.
		if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
			attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;

		// Frames are divided by the speed multiple and rounded. With a multiple of 3, step 1 opens
		// at RoundToInt(4 / 3) = 1 and closes at RoundToInt(12 / 3) = 4.
		openColliderFrame = UnityEngine.Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
		// Any opening frame that rounds below 1 becomes 0. For example, 2 / 5 = 0.4 rounds to 0.
		// The closing frame has no such clamp.
		openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
		closedColliderFrame = UnityEngine.Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);

		CreateEffect(resourcesPrefabsPath, ownerPlayerController, UnityEngine.Vector3.negativeInfinity, UnityEngine.Quaternion.identity, (effectController) =>
		{
			currentWeaponEffect = effectController;
			effectController.SetHurtValue(_attackPower);
			effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
			effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
			// Crit is rolled once per created effect, using the item's crit chance plus the
			// owner's total.
			effectController.SetIsCrit(ToolExpand.RandomProbability(_critProbability));
			effectController.SetHitDizzyTime(defaultHitDizzyTime);
			effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "KnightSword/Effect_Hit");
			// The per-step callback runs after the common stats, so its transform and event
			// settings take effect last.
			createCallBack?.Invoke(effectController);
		});
	}
	#endregion

	#region 创建音效
	public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
	{
		// No sound is made without an owner. The soundIndex parameter is not used by this weapon.
		if (!ownerPlayerController) return;

		var resourcesPrefabsPath = string.Empty;
		var transformType = 0;
		switch (attackIndex)
		{
			case 1:
				resourcesPrefabsPath = SoundResourcesPrefabsPath + "KnightSword/AttackA";
				transformType = 3;
				break;
			case 2:
				resourcesPrefabsPath = SoundResourcesPrefabsPath + "KnightSword/AttackB";
				transformType = 3;
				break;
			case 3:
				resourcesPrefabsPath = SoundResourcesPrefabsPath + "KnightSword/AttackC";
				transformType = 8;
				break;
			case 4:
				resourcesPrefabsPath = SoundResourcesPrefabsPath + "KnightSword/AttackD";
				transformType = 3;
				break;
		}

		if (!string.IsNullOrEmpty(resourcesPrefabsPath))
		{
			// Steps 1, 2 and 4 pass transform type 3 and step 3 passes 8. Out-of-range steps leave
			// the path empty and produce no sound.
			CreateWeaponAttackSound(resourcesPrefabsPath, transformType);
		}
	}
	#endregion
}
