/*
 * Base for hazards that wake up when the player comes near. Each frame, Update compares the trap's
 * position with the player's and either activates or resets the trap; while active, it forwards to
 * UpdateBehavior for subclasses. ActivateSceneTrap runs InitialSceneTrap, which starts a looping
 * positional sound when a path is set, and reset clears isActive and silences that sound.
 * Collision and trigger callbacks send objects tagged Player or Enemy into Hurt, which builds a
 * CharacterHurtData with a left-or-right knockback. Time-stop messages pass the object's time
 * scale on to its audio.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 陷阱控制脚本
/// 附带这个脚本的物体需要是有刚体的，因为基类完成了地刺/锯齿等需要碰到碰撞器物体造成伤害
/// （要有子类实现的物体是移动物体的陷阱，类似于：回转锤，Mobile ，刘子锤等等。
/// 这些陷阱碰撞到小怪物，玩家有造成伤害，且自身也会被 <Style="type:red;name:击飞;desc:效果如字面意思，这种击飞效果是朝着被击打方向的反方向的且比较远的距离，剩下的效果与普通击飞效果相同>
/// </summary>
public class SceneTrapController : ObjectController
{
    [Tooltip("玩家伤害值")]
    public float PlayerHurtValue;
    [Tooltip("是否是持续性伤害")]
    public bool IsStayHurt;
    [Tooltip("是否伤害到小怪物")]
    public bool IsHurtEnemy;
    [Tooltip("小怪物伤害值")]
    public float EnemyHurtValue;
    [Tooltip("是否受外力附加速")]
    public bool IsAttackAddForce = true;
    [Tooltip("陷阱对其他物体产生的附加力")]
    public Vector3 AttackForce = Vector3.zero;
    [Tooltip("陷阱音效预制体资源路径")]
    public string SoundResourcesPrefabPath = string.Empty;

    /// <summary>
    /// ActivateSceneTrap sets this and ResetSceneTrap clears it. Subclasses gate their per-step
    /// motion on it.
    /// </summary>
    protected bool isActive;//是否激活陷阱（功能）

    #region 回调
    /// <summary>
    /// Subclasses invoke this when a triggered sequence finishes, and TriggerTrapController uses it
    /// to allow the next trigger.
    /// </summary>
    public UnityAction TriggerEndCallBack { get; set; }
    #endregion

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {
        // With no player instance or transform there is nothing to measure, so the trap keeps
        // whatever state it has.
        if (!PlayerManage.IsExistInstance || !PlayerManage.Instance.PlayerTransform) return;

        var distance_X = Mathf.Abs(transform.position.x - PlayerManage.Instance.PlayerTransform.position.x);
        var distance_Y = Mathf.Abs(transform.position.y - PlayerManage.Instance.PlayerTransform.position.y);

        //如果陷阱功能为停止
        if (!isActive)
        {
            // Activation and reset use different ranges, which leaves a band where the state
            // holds. A player 80 units away on x neither activates an idle trap nor resets a
            // running one.
            if (distance_X <= 75f && distance_Y <= 30f)
            {
                ActivateSceneTrap();
            }
        }
        else//如果陷阱功能开启
        {
            if (distance_X >= 100f || distance_Y >= 35f)
            {
                ResetSceneTrap();
            }
            else
            {
                UpdateBehavior();
            }
        }
    }

    /// <summary>
    /// 陷阱更新行为
    /// </summary>
    protected virtual void UpdateBehavior()
    {

    }

    /// <summary>
    /// 激活陷阱功能
    /// </summary>
    public virtual void ActivateSceneTrap()
    {
        // This guard stops repeated activation from rerunning InitialSceneTrap.
        if (isActive) return;
        isActive = true;
        InitialSceneTrap();
    }
    /// <summary>
    /// 场景陷阱触发
    /// </summary>
    public virtual void TriggerSceneTrap()
    {

    }

    #region 陷阱物体初始化/行为执行/复位
    /// <summary>
    /// 初始化绘制物体
    /// </summary>
    protected virtual void InitialSceneTrap()
    {
        if (!string.IsNullOrEmpty(SoundResourcesPrefabPath))
        {
            // An existing AudioSource is reused: its mute is matched to the effect-sound setting
            // and it is restarted if stopped.
            var _audioSource = transform.GetChildComponent<AudioSource>();
            if (_audioSource)
            {
                _audioSource.mute = BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsEffectSoundMute;
                if (!_audioSource.isPlaying)
                {
                    _audioSource.Play();
                }
            }
            //需要音效，并且没获取到音频播放器时
            else
            {
                // When no player is found, one is created for this object and set up as a looping
                // 3D sound with rolloff from 10 to 15 units.
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, SoundResourcesPrefabPath, new UnityAction<AudioSource>((audioSource_Create) =>
                {
                    if (!audioSource_Create) return;

                    audioSource_Create.loop = true;
                    audioSource_Create.spatialBlend = 1f;
                    audioSource_Create.minDistance = 10f;
                    audioSource_Create.maxDistance = 15;
                    audioSource_Create.Play();
                }));
            }
        }
    }

    /// <summary>
    /// 陷阱复位
    /// </summary>
    protected virtual void ResetSceneTrap()
    {
        isActive = false;

        //关闭播放声音
        var _audioSource = transform.GetChildComponent<AudioSource>();
        if (_audioSource)
        {
            // The source is muted as well as stopped; InitialSceneTrap sets mute back from the
            // settings on the next activation.
            _audioSource.mute = true;
            _audioSource.Stop();
        }
    }
    #endregion

    /// <summary>
    /// 碰撞接触时触发
    /// </summary>
    protected virtual void OnCollisionEnter(Collision collision)
    {
        //到达玩家
        if (collision.transform.tag == "Player" && PlayerHurtValue >= 0f)
        {
            // A negative PlayerHurtValue turns player damage off. Enemies are hurt only when
            // IsHurtEnemy is set and EnemyHurtValue is not negative.
            PlayerController _player = collision.transform.GetComponent<PlayerController>();
            Hurt(_player);
        }

        //到达敌人
        if (collision.transform.tag == "Enemy" && IsHurtEnemy && EnemyHurtValue >= 0f)
        {
            EnemyController _enemy = collision.transform.GetComponent<EnemyController>();
            Hurt(_enemy);
        }
    }

    /// <summary>
    /// 碰撞中
    /// </summary>
    /// <param name="collision"></param>
    protected virtual void OnCollisionStay(Collision collision)
    {
        // Damage on every physics step of contact applies only to traps marked IsStayHurt.
        if (!IsStayHurt) return;

        //到达玩家
        if (collision.transform.tag == "Player" && PlayerHurtValue >= 0f)
        {
            PlayerController _player = collision.transform.GetComponent<PlayerController>();
            Hurt(_player);
        }

        //到达敌人
        if (collision.transform.tag == "Enemy" && IsHurtEnemy && EnemyHurtValue >= 0f)
        {
            EnemyController _enemy = collision.transform.GetComponent<EnemyController>();
            Hurt(_enemy);
        }
    }

    /// <summary>
    /// 触发接触时触发
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {
        //到达玩家
        if (other.transform.tag == "Player" && PlayerHurtValue >= 0f)
        {
            PlayerController _player = other.transform.GetComponent<PlayerController>();
            Hurt(_player);
        }

        //到达敌人
        if (other.transform.tag == "Enemy" && IsHurtEnemy && EnemyHurtValue >= 0f)
        {
            EnemyController _enemy = other.transform.GetComponent<EnemyController>();
            Hurt(_enemy);
        }
    }

    protected virtual void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            // Returning here also skips the enemy check below, which requires IsStayHurt anyway.
            if (!IsStayHurt) return;

            //到达玩家
            if (PlayerHurtValue >= 0f)
            {
                PlayerController _player = other.transform.GetComponent<PlayerController>();
                Hurt(_player);
            }
        }

        //到达敌人
        if (other.transform.tag == "Enemy" && IsStayHurt && IsHurtEnemy && EnemyHurtValue >= 0f)
        {
            EnemyController _enemy = other.transform.GetComponent<EnemyController>();
            Hurt(_enemy);
        }
    }

    /// <summary>
    /// 添加对目标角色的伤害
    /// </summary>
    /// <param name="characterController"></param>
    protected virtual void Hurt(CharacterController characterController)
    {
        // Targets that are gone, invulnerable players and characters without a BodyDirection take
        // no damage.
        if (!characterController) return;
        //玩家在不受伤状态下退出
        if (characterController as PlayerController)
        {
            PlayerController playerController = characterController as PlayerController;
            if (!playerController || playerController.IsNotBeHurt) return;
        }
        if (!characterController.BodyDirection) return;

        // This is the horizontal part of the unit vector from the trap to the target's body.
        float _userToTargetDirectionX = (((Vector2)characterController.BodyDirection.position) - (Vector2)transform.position).normalized.x;
        // The sign of x gives ±1. If the target is directly above or below, x is 0 and the
        // result is +1.
        Vector3 _normalizedAttackDirection = new Vector3(Mathf.Sign(_userToTargetDirectionX), 0);
        // Players take PlayerHurtValue and every other target takes EnemyHurtValue. The knockback
        // keeps AttackForce.y and points AttackForce.x away from the trap, so a target on the left
        // with AttackForce (10, 5) gets (-10, 5). With IsAttackAddForce off, the force is zero.
        characterController.BeHurt(new CharacterHurtData()
        {
            BeHurter = characterController,
            HurtValue = characterController as PlayerController ? PlayerHurtValue : EnemyHurtValue,
            BeAttackDirection = _normalizedAttackDirection,
            BeAttackForce = IsAttackAddForce ? new Vector3(_normalizedAttackDirection.x * AttackForce.x, AttackForce.y) : Vector3.zero,
            IsBeAttackForce = IsAttackAddForce,
            CameraShakeTime = 0.1f,
            CameraShakeStrength = new Vector3(5f, 5f),
        });
    }

    #region 事件消息
    #region 时停开始/结束
    protected override void TimeStopStatusInfoBehavior(float objectTimeScale)
    {
        base.TimeStopStatusInfoBehavior(objectTimeScale);

        // This keeps the trap's audio speed in step with the object's time scale during a time
        // stop.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale);
    }
    protected override void TimeRestartStatusInfoBehavior()
    {
        base.TimeRestartStatusInfoBehavior();

        // The current objectTimeScale is passed on, read after the base method has run.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale);
    }
    #endregion
    #endregion
}
