/*
 * Sets up a ranged-stat enemy and drives its attacks. PlayAttackAnimation either starts a skill
 * attack (when a 50 roll passes and the skill is off cooldown) or walks toward the target and then
 * plays a close attack or ends it. AttackFinish re-enables the skill after a 5 second countdown.
 * The public Create methods spawn effects with frame-keyed collider actions. downTargetPosition is
 * shared state: AttackForceY records it on upward force, SetTransformOnGroundWall reads it to keep
 * gravity on, and PlayAttackAnimation and AttackFinish clear it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy_CyberIronRobotController : EnemyController
{
	public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
	{
		ResourcePrefabPath = "Prefabs/RandomMap/Cyber/EnemyPrefabs/Cyber_IronRobot";
		loadResourcesPrefabsPath = "Prefabs/Enemy/Cyber/IronRobot/";
		soundResourcesPrefabsPath = "Enemy/Cyber/IronRobot/";
		// Each stat is jittered per instance, so Speed lands in 4.5..5.5 and FightingMoveSpeed in
		// 9.5..10.5.
		Speed = 5.0f + Random.Range(-0.5f, 0.5f);
		FightingMoveSpeed = 10.0f + Random.Range(-0.5f, 0.5f);
		AttackIntervalTime = Random.Range(0, 0.5f);
		WaitMoveTime = Random.Range(0.5f, 1.0f);
		AllowMovingTime = Random.Range(5.0f, 10.0f);
		beHurtToDizzyThreshold = 0.3f;
		AtMapIndex = 6;
		if (characterSaveFileData != null)
		{
			// Loaded characters keep their saved stats instead of rolling new ones.
			CharacterData = characterSaveFileData.CharacterData;
			// 重置韧性
			RestoreToughness();
		}
		else
		{
			// HP scales with map index: with AtMapIndex 6 and a roll of 0.2, MaxHP = 100 + 5 * 100
			// * 0.2 = 200.
			float baseValue = 100.0f;
			CharacterData = new CharacterDataClass
			{
				MaxHP = baseValue + (AtMapIndex - 1) * baseValue * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
				AttackPower = 15,
				AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
				MaxToughness = 60,
				RestoreToughnessTime = 20,
				RestoreToughnessValue = 10,
				BeHurtLevel = 2
			};
			// Same scaling for attack: 15 + 5 * 15 * p, so p = 0.1 gives 22.5.
			CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
			CharacterData.HP = CharacterData.MaxHP;
			CharacterData.Toughness = CharacterData.MaxToughness;
		}
		base.InitCharacterController(characterSaveFileData);
	}
	protected override void PlayAttackAnimation()
	{
		// Clears any upward start point from an earlier attack so it cannot keep gravity forced on
		// in SetTransformOnGroundWall.
		downTargetPosition = Vector3.negativeInfinity;
		if (ToolExpand.RandomProbability(50) && allowSkillAttack)
		{
			CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttackStartPoint", 0.25f, 0, 0f);
			// Blocks the skill until AttackFinish's cooldown sets this back to true.
			allowSkillAttack = false;
			return;
		}
		// Captured by the closures below; the stop check refreshes it, so the finish callback
		// decides with the latest distance.
		float distanceX = Mathf.Abs(transform.position.x - targetController.transform.position.x);
		// The final lambda ends the approach once the target is in close range, gone, dead, beyond
		// ChaseDistance, or at a move border; the finish callback then zeroes horizontal velocity.
		ToolExpand.TimeExpand.StartCountdownTiming(this, this, "MoveToAttack", 0, -1, () => {
			MoveToBodyDirection();
		}, () => {
			rb.velocity = new Vector3(0, rb.velocity.y);
			// Only a stop caused by reaching close range leads to the attack animation; the other
			// stop reasons end the attack.
			if (distanceX <= CloseAttackDistance)
			{
				CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0f);
			}
			else
			{
				AttackEnd();
			}
		}, null, () => {
			// A destroyed target ends the approach before its transform is read.
			if (!targetController)
			{
				return true;
			}
			distanceX = Mathf.Abs(transform.position.x - targetController.transform.position.x);
			return distanceX <= CloseAttackDistance || !targetController || targetController.IsDeath || distanceX >= ChaseDistance || onMoveBorder;
		});
	}
	protected override void AttackFinish()
	{
		base.AttackFinish();
		downTargetPosition = Vector3.negativeInfinity;
		// The cooldown runs only after a skill attack, since only that path clears
		// allowSkillAttack.
		if (!allowSkillAttack)
		{
			// 技能CD
			ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttackCDTime", skillAttackCDTime, 0, () => {
				allowSkillAttack = true;
			});
		}
	}
	// 施加一个Y轴的力
	public override void AttackForceY(float forceY)
	{
		// 如果是向上施加力
		if (forceY > 0)
		{
			// 记录开始位置
			downTargetPosition = this.transform.position;
		}
		base.AttackForceY(forceY);
	}
	protected override void SetTransformOnGroundWall(Collider other, Collider transformCollider = null, Transform transformValue = null)
	{
		// 如果目标位置初始化过，且，当前位置大于目标位置，代表在向上施加力，则开启重力，直到碰撞到物品
		if (!downTargetPosition.Equals(Vector3.negativeInfinity) && transform.position.y > downTargetPosition.y)
		{
			// While still above the recorded start height, gravity is switched on and the base
			// ground and wall placement is skipped.
			UseGravityTrue();
			return;
		}
		base.SetTransformOnGroundWall(other, transformCollider, transformValue);
	}
	public void CreateAttackSound()
	{
		// The callback may receive no audio source, so it returns without playing.
		BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) => {
			if (!audioSource)
			{
				return;
			}
			audioSource.Play();
		});
	}
	/// <summary>
	/// attackIndex 1 to 4 selects effect, collider frames and force; any other value leaves
	/// effectName empty and returns at the check below without spawning anything.
	/// </summary>
	public void CreateAttackEffect(int attackIndex)
	{
		int startColliderFrame = 0, endColliderFrame = 0;
		Vector3 attackForce = Vector3.zero;
		float cameraShakeTime = 0;
		// Case 4 keeps this negative-infinity strength and a zero shake time, and shakes the
		// camera directly instead.
		Vector3 cameraShakeStrength = Vector3.negativeInfinity;
		string effectName = string.Empty;
		UnityEngine.Events.UnityAction<EffectController> locationCallBack = null;
		switch (attackIndex)
		{
			case 1:
				effectName = "Effect_AttackA";
				startColliderFrame = 3;
				endColliderFrame = 15;
				attackForce = new Vector3(15, 0);
				cameraShakeTime = 0.15f;
				// The Vector2 converts to a Vector3 of (10, 10, 0).
				cameraShakeStrength = Vector2.one * 10;
				locationCallBack = (effectController) => {
					AddBeHurtHideEffect(effectController);
					effectController.transform.SetParent(transform);
					// The Vector2 cast drops z, so the effect sits at z = 0 while following this
					// transform.
					effectController.transform.position = (Vector2)transform.position;
					effectController.transform.rotation = BodyDirection.rotation;
				};
				ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_AttackA_Hand", this, Vector3.negativeInfinity, new Quaternion(), (effectController) => {
					AddBeHurtHideEffect(effectController);
					// When facing right (BodyDirection.right.x > 0) the hand effect attaches under
					// the right shoulder's tagged hand transform, otherwise under the left.
					Transform parentTransform = BodyDirection.right.x > 0 ? ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.RightShoulder), "WeaponTake_RightHand") : ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder), "WeaponTake_LeftHand");
					effectController.transform.SetParent(parentTransform);
					effectController.transform.localPosition = Vector3.zero;
					effectController.transform.localRotation = Quaternion.identity;
				}, false, true, null, true, true);
				break;
			case 2:
				// The facing picks a mirrored prefab, so rotation is left as identity below.
				effectName = BodyDirection.right.x > 0 ? "Effect_AttackB_Right" : "Effect_AttackB_Left";
				startColliderFrame = 3;
				endColliderFrame = 11;
				attackForce = new Vector3(15, 0);
				cameraShakeTime = 0.15f;
				cameraShakeStrength = Vector2.one * 10;
				locationCallBack = (effectController) => {
					AddBeHurtHideEffect(effectController);
					effectController.transform.SetParent(transform);
					effectController.transform.position = (Vector2)transform.position;
					effectController.transform.rotation = Quaternion.identity;
				};
				ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_AttackB_Hand", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) => {
					AddBeHurtHideEffect(effectController);
					// Case 2 uses the opposite hand to cases 1 and 3.
					Transform parentTransform = BodyDirection.right.x > 0 ? ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder), "WeaponTake_LeftHand") : ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.RightShoulder), "WeaponTake_RightHand");
					effectController.transform.SetParent(parentTransform);
					effectController.transform.localPosition = Vector3.zero;
					effectController.transform.localRotation = Quaternion.identity;
				}, false, true, null, true, true);
				break;
			case 3:
				effectName = "Effect_AttackC";
				startColliderFrame = 0;
				endColliderFrame = 15;
				attackForce = new Vector3(15, 0);
				cameraShakeTime = 0.15f;
				cameraShakeStrength = Vector2.one * 10;
				locationCallBack = (effectController) => {
					AddBeHurtHideEffect(effectController);
					effectController.transform.SetParent(transform);
					effectController.transform.position = (Vector2)transform.position;
					effectController.transform.rotation = BodyDirection.rotation;
					// Position at spawn time; the update callback pins child 0 there each update
					// while the parent effect moves with the enemy. The prefab must have at least
					// one child for GetChild(0).
					Vector3 createPosition = transform.position;
					Transform lightTransform = effectController.transform.GetChild(0);
					effectController.SetUpdateCallBack(() => {
						if (lightTransform)
						{
							lightTransform.position = createPosition;    // 固定围绕敌人扩散
						}
					});
				};
				ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_AttackC_Hand", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) => {
					AddBeHurtHideEffect(effectController);
					Transform parentTransform = BodyDirection.right.x > 0 ? ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.RightShoulder), "WeaponTake_RightHand") : ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder), "WeaponTake_LeftHand");
					effectController.transform.SetParent(parentTransform);
					effectController.transform.localPosition = Vector3.zero;
					effectController.transform.localRotation = Quaternion.identity;
				}, false, true, null, true, true);
				break;
			case 4:
				effectName = "Effect_AttackD";
				startColliderFrame = 10;
				endColliderFrame = 18;
				attackForce = new Vector3(15, 0);
				// Case 4 spawns its own effect here with an added camera shake on the opening
				// frame.
				effectName = loadResourcesPrefabsPath + effectName;
				ToolExpand.CreateEffect(effectName, this, Vector3.negativeInfinity, Quaternion.identity, (effectController) => {
					AddBeHurtHideEffect(effectController);
					effectController.transform.SetParent(transform);
					effectController.transform.position = (Vector2)transform.position;
					effectController.transform.rotation = BodyDirection.rotation;
					if (startColliderFrame == endColliderFrame)
					{
						return;
					}
					effectController.SetAttackTransform(transform);
					// Keys are animation frames; the start and end frames must differ or the
					// initializer throws on a duplicate key.
					effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction> {
						{ startColliderFrame, ()=>
						{
							effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength, true);
							BaseSingleManage<CameraManage>.Instance.Shake(0.2f, new Vector3(25, 15));
						} },
						{ endColliderFrame, ()=>{ effectController.OpenClosedCollider(false, true, Vector3.zero, 0, Vector3.zero, true); } }
					});
				}, false, true, null, true, true);
				// Emptying the name makes the check below return, so the shared spawn does not
				// create a second effect.
				effectName = string.Empty;
				break;
		}
		if (string.IsNullOrEmpty(effectName))
		{
			return;
		}
		effectName = loadResourcesPrefabsPath + effectName;
		// new Quaternion() is all zeros rather than identity; each locationCallBack overwrites the
		// rotation.
		ToolExpand.CreateEffect(effectName, this, Vector3.negativeInfinity, new Quaternion(), (effectController) => {
			locationCallBack?.Invoke(effectController);
			if (startColliderFrame == endColliderFrame)
			{
				return;
			}
			effectController.SetAttackTransform(transform);
			effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction> {
				{ startColliderFrame, ()=>{ effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength, true); } },
				{ endColliderFrame, ()=>{ effectController.OpenClosedCollider(false, true, Vector3.zero, 0, Vector3.zero, true); } }
			});
		}, false, true, null, true, true);
	}
	public void CreateSkillAttackStartSound()
	{
		CreateAttackCommonGameObjectSound(soundResourcesPrefabsPath + "SkillAttackStart", 8);
	}
	// 技能攻击
	public void CreateSkillAttackEffect()
	{
		ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttackStartPoint", this, (Vector2)transform.position, Quaternion.identity, (ec_SkillAttackStartPoint) => {
			// 隐藏身体
			ShowHideBody(false);
		}, false, true, null, true, true);
		string attackEndPointEffectName = loadResourcesPrefabsPath + "Effect_SkillAttackEndPoint";
		// Only x is taken from the target, so the enemy reappears at its own height; with no
		// target it lands back where it stood.
		Vector3 targetPosition = transform.position;
		if (targetController)
		{
			targetPosition.x = targetController.transform.position.x;
		}
		ToolExpand.CreateEffect(attackEndPointEffectName, this, (Vector2)targetPosition, Quaternion.identity, (ec_SkillAttackEndPoint) => {
			// targetPosition is fixed when the skill starts, so a target that moves during the
			// frames before 60 can leave the strike point.
			ec_SkillAttackEndPoint.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction> {
				{ 60, ()=>
				{
					// Frame 60 opens the hit collider with a (30, 0) force, shakes the camera and
					// plays the end sound.
					ec_SkillAttackEndPoint.OpenClosedCollider(true, true, new Vector3(30, 0), 0, Vector3.zero, true);
					BaseSingleManage<CameraManage>.Instance.Shake(0.3f, new Vector3(35, 20));
					CreateAttackCommonGameObjectSound(soundResourcesPrefabsPath + "SkillAttackEnd", 8);
				} },
				{ 70, ()=>{
					// 将敌人移动到攻击点
					transform.position = targetPosition;
					// The target may be destroyed by frame 70, so facing is only updated when it
					// still exists.
					if (targetController)
					{
						// 朝向目标角色
						FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, true, true);
					}
					// 隐藏显示身体
					ShowHideBody(true);
					// 播放技能攻击动画
					CharacterAnimator.Play("Base Layer.SkillAttack.SkillAttackEndPoint", 0, 0f);
				} },
				{ 75, ()=>
				{
					// Frame 75 closes the collider, giving the strike a frames 60 to 75 window.
					ec_SkillAttackEndPoint.OpenClosedCollider(false, true, Vector3.zero, 0, Vector3.zero, true);
				} }
			});
		}, false, true, null, true, true);
	}
	/// <summary>
	/// Seconds between skill attacks, counted from AttackFinish.
	/// </summary>
	private readonly float skillAttackCDTime = 5.0f;
	// 是否允许技能攻击
	private bool allowSkillAttack = true;
	/// <summary>
	/// Negative infinity marks "no upward start recorded"; SetTransformOnGroundWall compares
	/// against it with Equals.
	/// </summary>
	private Vector3 downTargetPosition = Vector3.negativeInfinity;
}
