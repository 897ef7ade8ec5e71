/*
 * Drives a ground slime enemy: InitCharacterController rolls its speed, a short attack interval by
 * map and its stats before the base setup runs. PlayAttackAnimation only cross-fades to Attack.
 * CreateAttackEffect plays the attack sound and spawns a hit effect attached to the slime, whose
 * collider opens at event key 0 and closes at key 30. When that effect reports a hurt character,
 * it cancels the slime's horizontal attack force and returns to the pool.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

#region 普适-史莱姆
/// <summary>
/// 普适-史莱姆
/// </summary>
public class Enemy_UniversalSlimeController : EnemyController
{

    #region 初始化
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="characterSaveFileData">角色存档文件数据-</param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        if (BaseSingleManage<GameManage>.IsExistInstance
            && !string.IsNullOrEmpty(BaseSingleManage<GameManage>.Instance.CurrentGameSceneName))
        {
            var sceneName = BaseSingleManage<GameManage>.Instance.CurrentGameSceneName;
            // For a scene named S this gives "Prefabs/RandomMap/S/EnemyPrefabs/S_Slime", and it is
            // set only when a scene name exists.
            ResourcePrefabPath = "Prefabs/RandomMap/" + sceneName + "/EnemyPrefabs/" + sceneName + "_Slime";
        }
        loadResourcesPrefabsPath = "Prefabs/Enemy/Universal/Slime/";
        soundResourcesPrefabsPath = "Enemy/Universal/Slime/";

        Speed = 5 + UnityEngine.Random.Range(-0.5f, 0.5f);
        // The slime fights at its walking speed, 4.5 to 5.5.
        FightingMoveSpeed = Speed;
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1);
        AllowMovingTime = UnityEngine.Random.Range(5f, 10f);

        beHurtToDizzyThreshold = 1;

        // Intervals shrink on later maps and can reach 0. An AtMapIndex outside 1 to 6 leaves the
        // value unchanged.
        switch (AtMapIndex)
        {
            case 1:
            case 2:
                AttackIntervalTime = UnityEngine.Random.Range(0.25f, 1); break;
            case 3:
            case 4:
                AttackIntervalTime = UnityEngine.Random.Range(0, 0.75f); break;
            case 5:
            case 6:
                AttackIntervalTime = UnityEngine.Random.Range(0, 0.5f); break;
        }

        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            var maxHP = 60;
            CharacterData = new CharacterDataClass
            {
                MaxHP = maxHP + (AtMapIndex - 1) * maxHP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1,
            };
            // Attack scales with map, e.g. AtMapIndex 4 with 0.1 gives 10 + 3 × 10 × 0.1 = 13.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }
    #endregion

    #region 攻击行为
    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f);
    }
    /// <summary>
    /// 创建攻击特效
    /// </summary>
    public void CreateAttackEffect()
    {
        //播放音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}Attack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        });

        // The spawn position is a placeholder; the callback then parents the effect and sets it to
        // the slime's XY with z at 0.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            effectController.SetEventActionDictionary(
                new System.Collections.Generic.Dictionary<int, UnityAction>
                {
                    {
                        0
                        , () =>
                        {
                            // Key 0 opens the collider with the extra settings given here, and key
                            // 30 closes it again.
                            effectController.OpenClosedCollider(true, true, new Vector3(50, 0), 0.15f, Vector2.one * 5);
                        }
                    },
                    {
                        30
                        , () =>
                        {
                            effectController.OpenClosedCollider(false);
                        }
                    }
                });
            effectController.SetHurtEndCallBack((characterController) =>
            {
                // The effect ends as soon as its hurt callback runs, after the slime's horizontal
                // attack force is cancelled.
                CancelAttackForceX();
                effectController.PushPool();
            });
        });
    }
    #endregion
}
#endregion
