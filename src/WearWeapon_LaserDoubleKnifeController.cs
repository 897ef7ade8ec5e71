/*
 * Sets up a three-step laser double-knife melee weapon and produces its animation state, hit
 * effect and sounds. Each step's effect differs only in prefab, collider frames and camera-shake
 * strength. After choosing those, the code computes damage and crit chance, rescales the frames by
 * attack speed, and configures everything in one creation callback. A hurt-start callback turns
 * the hit into a crit against living enemies in the 触电 status. Step 3 also requests its own sound
 * with soundIndex 2, which passes the sound method's guard for that step.
 */
using static ToolExpand;
using UnityEngine.Events;

public class WearWeapon_LaserDoubleKnifeController : PlayerWeaponController
{
	#region 设置类型
	public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
	{
		WeaponType = WeaponTypeEnum.近战;
		weaponPrefabPath = LoadResourcesPrefabsPath + "LaserDoubleKnife/LaserDoubleKnife_Right";
		WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
		AttackRangeX = 3f;
		// Three steps; GetAttackIndex-based methods below handle cases 1 to 3.
		maxAttackIndex = 3;
		PlayerWearItemData = playerWearItemData; //赋值
		UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
		return this;
	}
	#endregion

	#region 攻击动画
	protected override string GetAttackAnimation()
	{
		var animationName = string.Empty;

		// An index above 3 is written back to the animator as 1, so the combo wraps: an
		// AttackIndex of 4 plays AttackA and stays 1 afterwards.
		if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
			ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);

		switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
		{
			case 1: animationName = "Base Layer.WeaponAnimation.LaserDoubleKnife.AttackA"; break;
			case 2: animationName = "Base Layer.WeaponAnimation.LaserDoubleKnife.AttackB"; break;
			case 3: animationName = "Base Layer.WeaponAnimation.LaserDoubleKnife.AttackC"; break;
		}
		return animationName;
	}
	#endregion

	#region 创建武器效果
	public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
	{
		var resourcesPrefabsPath = string.Empty;
		var openColliderFrame = 0;  //打开碰撞体所需帧
		var closedColliderFrame = 0;    //关闭碰撞体所需帧
		var _cameraShakeTime = 0f;	//摄像机晃动时间
		var _attackBeAddForce = 0f; //被攻击后受力大小
		// Every known step replaces this starting value, and an unknown step returns before the
		// value is used.
		var _cameraShakeStrength = UnityEngine.Vector3.negativeInfinity;    //相机晃动强度
		switch (attackIndex)
		{
			case 1:
				resourcesPrefabsPath = LoadResourcesPrefabsPath + "LaserDoubleKnife/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
				openColliderFrame = 5;
				closedColliderFrame = 11;
				_cameraShakeTime = 0.15f;
				_cameraShakeStrength = UnityEngine.Vector3.one * 5;
				_attackBeAddForce = 0;
				break;
			case 2:
				resourcesPrefabsPath = LoadResourcesPrefabsPath + "LaserDoubleKnife/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
				openColliderFrame = 6;
				closedColliderFrame = 11;
				_cameraShakeTime = 0.15f;
				_cameraShakeStrength = UnityEngine.Vector3.one * 5;
				_attackBeAddForce = 0;
				break;
			case 3:
				resourcesPrefabsPath = LoadResourcesPrefabsPath + "LaserDoubleKnife/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
				// Requests the extra step-3 sound here with soundIndex 2. The guard in
				// CreateWearItemSound skips step-3 sounds whose soundIndex is 1 or lower.
				CreateWearItemSound(attackIndex, 2);

				openColliderFrame = 7;
				closedColliderFrame = 17;
				_cameraShakeTime = 0.15f;
				_cameraShakeStrength = UnityEngine.Vector3.one * 10;
				_attackBeAddForce = 0;
				break;
		}

		if (string.IsNullOrEmpty(resourcesPrefabsPath)) return;

		// Damage and crit chance are computed only after the path check, so an unknown step does
		// no stat work. For example, 20 damage with a 0.5 bonus gives 30.
		var attackPower = PlayerWearItemData.ItemHurtValue; //攻击力
		var attackPowerPercentage = 0f;	//增加百分比的值
		var critProbability = PlayerWearItemData.ItemCritProbability;  //暴击率

		if (ownerPlayerController)
		{
			attackPowerPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
			critProbability += ownerPlayerController.TotalCritProbability;
		}

		attackPower += attackPower * attackPowerPercentage;

		//根据武器攻速与玩家角色攻速计算加速播放
		var attackSpeedMultiple = WeaponAttackSpeedMultiple;
		if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
			attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;

		// Step 3 at a speed multiple of 2 opens at RoundToInt(3.5) = 4 and closes at
		// RoundToInt(8.5) = 8, since Mathf.RoundToInt rounds halves to even.
		openColliderFrame = UnityEngine.Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
		openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
		closedColliderFrame = UnityEngine.Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);

		// The callback captures the rescaled frame variables, the shake values and the damage. All
		// its settings are applied when the effect is created.
		CreateEffect(resourcesPrefabsPath, ownerPlayerController, UnityEngine.Vector3.negativeInfinity, UnityEngine.Quaternion.identity,(effectController) =>
		{
			currentWeaponEffect = effectController;
			effectController.transform.SetParent(ownerPlayerController.transform);
			effectController.transform.position = (UnityEngine.Vector2)ownerPlayerController.transform.position;
			effectController.transform.rotation = UnityEngine.Quaternion.identity;
			effectController.transform.localScale = UnityEngine.Vector3.one;
			effectController.SetAttackBeAddForce(_attackBeAddForce);
			effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
			effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "LaserDoubleKnife/Effect_Hit");
			effectController.SetHurtValue(attackPower);
			effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
			effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
			effectController.SetIsCrit(RandomProbability(critProbability));
			effectController.SetHitDizzyTime(defaultHitDizzyTime);
			effectController.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
		{
			{ openColliderFrame, ()=> {
				// Camera shake is passed only when the collider opens, with strength 5 on steps 1
				// and 2 and 10 on step 3, each for 0.15 seconds.
				effectController.OpenClosedCollider(true,true,new UnityEngine.Vector3(weaponAttackForceX,weaponAttackForceY),_cameraShakeTime, _cameraShakeStrength);
			} },
			{ closedColliderFrame, ()=> {
				effectController.OpenClosedCollider(false,true);
				CancelWeaponAttackForce();
			} },
		});
			// When a hit begins on a living EnemyController that is in the 触电 status, the effect
			// is set to crit, whatever the random roll from creation gave.
			effectController.SetHurtStartCallBack((characterController) =>
				{
					if (characterController is EnemyController && !characterController.IsDeath && characterController.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.触电))
						effectController.SetIsCrit(true);
				});
		});
	}
	#endregion

	#region 创建音效
	public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
	{
		// No sound is made without an owner.
		if (!ownerPlayerController) return;

		var resourcesPrefabsPath = string.Empty;
		var transformType = 0;
		switch (attackIndex)
		{
			case 1:
				resourcesPrefabsPath = SoundResourcesPrefabsPath + "LaserDoubleKnife/AttackA";
				transformType = 10;
				break;
			case 2:
				resourcesPrefabsPath = SoundResourcesPrefabsPath + "LaserDoubleKnife/AttackB";
				transformType = 5;
				break;
			case 3:
				// Step 3 plays its sound only for a soundIndex above 1, such as the 2 passed from
				// CreateWearItemSound's caller in effect creation.
				if (soundIndex <= 1) return;
				resourcesPrefabsPath = SoundResourcesPrefabsPath + "LaserDoubleKnife/AttackC";
				transformType = 0;
				break;
		}

		if (!string.IsNullOrEmpty(resourcesPrefabsPath))
		{
			// Transform types are 10, 5 and 0 for steps 1 to 3. Any other step leaves the path
			// empty and plays nothing.
			CreateWeaponAttackSound(resourcesPrefabsPath, transformType);
		}
	}
	#endregion
}
