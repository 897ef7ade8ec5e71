/*
 * Swings a plank out with an impulse and then brings it back, as a trap fired by a trigger.
 * TriggerSceneTrap shows the object and pushes it. UpdateBehavior, run by the base Update while
 * active, watches the angle from the starting right vector. At 90° it stops the spin and, after
 * 0.5 s, calls TriggerSceneTrap again for a slow reverse with the collider off. Back at 0° it
 * stops, fires TriggerEndCallBack and hides the object.
 */
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

/// <summary>
/// 陷阱机关物体：旋转型跳板
/// </summary>
public class TrapTriggerObject_RotatingPlankController : SceneTrapController
{
    [Tooltip("移动方向（默认为-90°）")]
    public float MoveDirection;
    [Tooltip("移动速度")]
    public float MoveSpeed;


    bool isBackRotating;//开始收回跳板切换功能
    Collider trapMovingObjectCollider;//陷阱的碰撞器
    Vector3 initialVector;


    /// <summary>
    /// This replaces the base Start, so the reference direction is taken before the plank has
    /// turned.
    /// </summary>
    protected override void Start()
    {
        //获取初始向量
        initialVector = transform.right;
    }

    protected override void UpdateBehavior()
    {
        var _angle = ToolExpand.ClampAngle(initialVector, transform.right, transform.forward);
        if (!isBackRotating)
        {
            if (_angle >= 90f)
            {
                isBackRotating = true;
                rb.angularVelocity = Vector3.zero;
                TimeExpand.StartCountdownTiming(this, this, nameof(TriggerSceneTrap), 0.5f, 0, new UnityAction(() =>
                {
                    TriggerSceneTrap();
                }));
            }
        }
        else
        {
            if (_angle <= 0f)
            {
                isBackRotating = false;
                rb.angularVelocity = Vector3.zero;
                TriggerEndCallBack?.Invoke();
                gameObject.SetActive(false);
            }
        }
    }

    public override void TriggerSceneTrap()
    {
        gameObject.SetActive(true);
        var _moveDirection = MoveDirection;
        var _moveSpeed = MoveSpeed;
        if (isBackRotating)
        {
            _moveDirection = -_moveDirection;
            _moveSpeed *= 0.1f;
        }
        OpenCollider(!isBackRotating);

        // The impulse is applied one unit along the plank's right axis, so it turns the plank. The
        // push direction is right rotated by MoveDirection × 90° about forward. On the way back
        // the sign flips and the speed drops to 10%; a MoveSpeed of 20 gives 2.
        rb.AddForceAtPosition(Quaternion.AngleAxis(_moveDirection * 90, transform.forward) * transform.right * _moveSpeed, transform.position + transform.right, ForceMode.Impulse);
    }

    /// <summary>
    /// 开启碰撞器
    /// </summary>
    /// <param name="isOpen"></param>
    private void OpenCollider(bool isOpen)
    {
        if (!trapMovingObjectCollider)
        {
            trapMovingObjectCollider = GetComponent<Collider>();
        }
        if (!trapMovingObjectCollider) return;

        trapMovingObjectCollider.enabled = isOpen;
    }

    #region 碰撞动作
    /// <summary>
    /// This replaces the base damage handling. Players are made uncontrollable and launched with
    /// AttackForce, enemies are stunned and pushed sideways, and nothing happens while the plank
    /// returns.
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        if (isBackRotating) return;

        //进入玩家
        if (other.transform.tag == "Player")
        {
            PlayerController _playerController = other.GetComponent<PlayerController>();
            if (_playerController && !_playerController.IsNotBeHurt)
            {
                _playerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.不受控制, 0.5f);
                _playerController.rb.AddForce(AttackForce, ForceMode.Impulse);
            }
        }

        //进入敌人
        if (other.transform.tag == "Enemy")
        {
            var _enemyController = other.GetComponent<EnemyController>();
            if (_enemyController)
            {
                _enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, 0.5f);
                // A MoveDirection of -1 gives a push of (-50, 0).
                _enemyController.rb.AddForce(new Vector3(MoveDirection * 50, 0), ForceMode.Impulse);
            }
        }
    }
    #endregion
}
