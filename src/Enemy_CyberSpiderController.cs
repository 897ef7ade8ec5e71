/*
 * Sets up a cyber spider enemy. Init follows the same save-or-roll stat pattern scaled by map
 * index, with higher speed and lower base HP and attack. Each attack picks the normal or the skill
 * animation at even odds. Animation events spawn effects that are parented to the spider and open
 * and close their colliders at set keys. The normal attack's effect cancels the x force and
 * returns to the pool once a hit ends. When the death animation ends, an explosion is spawned on
 * the ground below; it hurts for the spider's attack power, shakes the camera, and finally creates
 * the bounty and deactivates the spider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 赛博蜘蛛 控制器
/// </summary>
public class Enemy_CyberSpiderController : EnemyController
{
    #region 方法

    /// <summary>
    /// 初始化角色控制器
    /// </summary>
    /// <param name="characterSaveFileData"></param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Cyber/EnemyPrefabs/Cyber_Spider";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cyber/Spider/";
        soundResourcesPrefabsPath = "Enemy/Cyber/Spider/";

        // Base speed 8 with ±0.5 jitter, so 7.5 to 8.5, and it is reused while fighting.
        Speed = 8f + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range(0f, 0.5f);
        WaitMoveTime = Random.Range(0.5f, 1f);
        AllowMovingTime = Random.Range(5f, 10f);
        beHurtToDizzyThreshold = 0.6f;
        AtMapIndex = 6;
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // MaxHP = 60 + 5 × 60 × r; r = 0.1 gives 90. Attack uses 10 + 5 × 10 × p, so p = 0.2
            // gives 20.
            float hpValue = 60f;
            CharacterData = new CharacterDataClass()
            {
                MaxHP = hpValue + (AtMapIndex - 1) * hpValue * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10f,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10f,
                RestoreToughnessTime = 20f,
                RestoreToughnessValue = 10f,
                BeHurtLevel = 1f,
            };
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }
        // Base init runs after CharacterData is set.
        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // Half the attacks use the skill state; both crossfade over 0.25 seconds from the state's
        // start.
        if (ToolExpand.RandomProbability(50))
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0, 0);
            return;
        }
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
    }
    #endregion
    #region 动画事件方法

    /// <summary>
    /// 创建攻击触发声音
    /// </summary>
    public void CreateAttackSound(int attackIndex)
    {
        // Plays the "Attack" clip on the spider whatever attackIndex is passed.
        BaseSingleManage<SoundManage>.Instance.CreateSound(
            SoundTypeEnum.特效音效,
            gameObject,
            soundResourcesPrefabsPath + "Attack",
            (audioSource) =>
            {
                if (audioSource)
                {
                    audioSource.Play();
                }
            });
    }

    /// <summary>
    /// 创建攻击效果
    /// </summary>
    public void CreateAttackEffect()
    {
        // The position passed here is replaced in the callback, which parents the effect and
        // places it at the spider.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            // Parenting makes the effect travel with the spider during the attack.
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {0, () =>
                        {
                            // The collider opens at key 0 with these arguments and closes at key
                            // 25.
                            effectController.OpenClosedCollider(true, true, new Vector3(50f, 0), 0.15f, Vector2.one * 5);
                        }
                },
                {25, () =>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
            });
            // On hit end the attack's x force is cancelled and the effect goes back to the pool,
            // so a hit cuts the effect short.
            effectController.SetHurtEndCallBack((targetController) =>
            {
                CancelAttackForceX();
                effectController.PushPool();
            });
        });
    }

    /// <summary>
    /// 创建特殊攻击效果
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttack", this, transform.position, BodyDirection.rotation, (effectController) =>
        {
            // The sound is attached to the effect object, not the spider.
            BaseSingleManage<SoundManage>.Instance.CreateSound(
                SoundTypeEnum.特效音效,
                effectController.gameObject,
                soundResourcesPrefabsPath + "SkillAttack",
                (audioSource) =>
                {
                    if (audioSource)
                    {
                        audioSource.Play();
                    }
                });

            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {55, () =>
                        {
                            // The skill collider opens at key 55 with these arguments and closes
                            // at key 78.
                            effectController.OpenClosedCollider(true, true, new Vector3(10f, 0), 0.15f, Vector2.one * 10);
                        }
                },
                {78, () =>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
            });
        });
    }

    /// <summary>
    /// 死亡动画播放结束
    /// </summary>
    public override void DeathAnimationEnd()
    {
        string path = loadResourcesPrefabsPath + "Effect_DeathExplosion";
        Vector3 pos = (Vector2)transform.position;
        // Searches up to 100 units for ground; on a hit the explosion drops to the ground height,
        // otherwise it stays at the body.
        if (GetGround(out groundHitInfo, Vector3.zero, Vector3.zero, 100f))
        {
            pos.y = groundHitInfo.point.y;
        }
        // No owner is passed, so the explosion is not tied to the spider that deactivates at key
        // 105.
        ToolExpand.CreateEffect(path, null, pos, Quaternion.identity, (effectController) =>
         {
             // The explosion damage is AttackPower, which was already scaled for the map at init.
             effectController.SetHurtValue(CharacterData.AttackPower);
             effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
             {
                 {25, () =>
                     {
                         BaseSingleManage<SoundManage>.Instance.CreateSound(
                          SoundTypeEnum.特效音效,
                          effectController.gameObject,
                          soundResourcesPrefabsPath + "DeathExplosion",
                          (audioSource) =>
                          {
                              if (audioSource)
                              {
                                  audioSource.Play();
                              }
                          });
                     }
                 },
                 {80, () =>
                     {
                         // Key 80 shakes the camera and opens the damage collider, and key 100
                         // closes it.
                         BaseSingleManage<CameraManage>.Instance.Shake(0.25f, new Vector3(25, 25));
                         effectController.OpenClosedCollider(true, true);
                     }
                 },
                 {100, () =>
                     {
                         effectController.OpenClosedCollider(false);
                     }
                 },
                 {105, () =>
                     {
                         // The bounty and deactivation come only after the collider has closed at
                         // key 100.
                         CreateBounty();
                         gameObject.SetActive(false);
                     }
                 },
             });
         });
    }
    #endregion
}
