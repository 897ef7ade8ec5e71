/*
 * A door that opens on the interact key and closes again after a delay. The door can also be
 * smashed by a dodging player or through DoorBeDestroy. Opening turns the door toward the player's
 * side, disables its collider and plays an open clip named after the object. A CloseDoor countdown
 * then re-enables the collider and plays the close clip. CloseDoorEnd, once it is called, allows
 * the door to open again if AllowOpenAgain is set, and resets the rotation. Smashing locks all
 * interaction and stuns enemies in a 20-unit sweep on the far side.
 */
using UnityEngine;
using static ToolExpand;

public class DoorInteractiveController : MonoBehaviour, IInteractiveItemController
{
    /// <summary>
    /// 需要获取按键交互
    /// </summary>
    public bool NeedGetKey { get; } = true;

    /// <summary>
    /// 是否已经交互了
    /// </summary>
    public bool IsInteractiveing { get; set; }

    /// <summary>
    /// 允许交互
    /// </summary>
    public bool AllowInteractive { get; private set; } = true;

    /// <summary>
    /// 需要让附加在上面的交互显示（如果能获取到附加物体Transform则返回附加物体的Transform位置，如果为null则返回Vector3.negativeInfnity）
    /// </summary>
    public Transform AttachedTransform { get { return (this ? transform : null); } }

    /// <summary>
    /// 是否允许被销毁
    /// </summary>
    public bool AllowDestroy = true;
    /// <summary>
    /// 关闭时间
    /// </summary>
    public float CloseTime = 3.5f;
    /// <summary>
    /// 是否允许可以再次打开
    /// </summary>
    public bool AllowOpenAgain = true;

    /// <summary>
    /// 动画器
    /// </summary>
    private Animator animator;
    /// <summary>
    /// 该门的碰撞体
    /// </summary>
    private Collider doorCollider;

    /// <summary>
    /// 脚本启动
    /// </summary>
    private void Start()
    {
        //初始化门
        InitialDoor();
    }

    /// <summary>
    /// 按键交互
    /// </summary>
    /// <param name="playerController">交互的角色（通常为玩家）</param>
    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        // An open door ignores presses until CloseDoorEnd clears the flag.
        if (IsInteractiveing) { return; }

        //初始化门
        InitialDoor();

        // If the player is on the door's facing side, the door turns 180 degrees about up, so the
        // open animation swings away from the player.
        IsInteractiveing = true;
        ShowInteractiveUI(false);
        //转向交互方向
        if (Vector3.Dot(transform.right, transform.position - BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position) < 0) { transform.rotation *= Quaternion.AngleAxis(180, Vector3.up); }
        //关闭碰撞体
        if (doorCollider) { doorCollider.enabled = false; }
        // Clip names come from the object name, so a door named A plays Base Layer.OpenDoorA. The
        // countdown that follows waits CloseTime seconds, and its check passes only while the door
        // exists and no Player or EnemyLayer collider lies within 2 units.
        if (animator) { animator.Play($"Base Layer.OpenDoor{transform.name}", 0, 0); }

        //关闭门
        ToolExpand.TimeExpand.StartCountdownTiming(this, null, "CloseDoor", CloseTime, 0, () =>
        {
            //开启碰撞体
            if (doorCollider) { doorCollider.enabled = true; }
            // The collider comes back before the close clip starts.
            if (animator) { animator.Play($"Base Layer.CloseDoor{transform.name}", 0, 0); }
        }, null, () => { return this && !Physics.CheckSphere(transform.position, 2, LayerMask.GetMask("Player", "EnemyLayer")); });
    }

    /// <summary>
    /// 关闭门的结束
    /// </summary>
    public void CloseDoorEnd()
    {
        //允许再次打开大门
        if (AllowOpenAgain) { IsInteractiveing = false; }

        //重置门的朝向
        transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// 碰撞体的碰撞事件
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        //碰撞中触发被销毁
        DestroyDoorByRoll(collision);
    }

    /// <summary>
    /// 碰撞体的碰撞停留事件
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        //碰撞中触发被销毁
        DestroyDoorByRoll(collision);
    }

    /// <summary>
    /// 通过角色翻滚造成销毁
    /// </summary>
    private void DestroyDoorByRoll(Collision collision)
    {
        // Only colliders tagged Player can smash the door.
        if (collision.transform.tag != "Player") { return; }

        PlayerController playerController = collision.transform.GetComponent<PlayerController>();
        // The player must be in the 闪避 dodge state; walking into the door does nothing.
        if (!playerController || !playerController.CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.闪避)) { return; }

        // After smashing, the player's velocity is set to the collision's relative velocity so the
        // dodge keeps going through the gap.
        DoorBeDestroy(collision.transform.position);

        //修正角色的移动
        collision.rigidbody.velocity = collision.relativeVelocity;
    }

    /// <summary>
    /// 门被销毁（destroyerPosition为摧毁者的坐标）
    /// </summary>
    public void DoorBeDestroy(Vector3 destroyerPosition, string hitEffectPrefabPath = "")
    {
        // Past this guard, the door disables its collider, blocks further interaction and shakes
        // the camera. The sweep direction is the sign of the x offset from destroyer to door: a
        // door at x 5 hit from x 2 gives +1 and sweeps toward +x. When the offset is exactly 0,
        // transform.right.x is used instead.
        if (!AllowDestroy) { return; }

        //关闭碰撞体
        if (doorCollider) { doorCollider.enabled = false; }
        IsInteractiveing = true;
        //不允许再交互
        AllowInteractive = false;

        //开启摄像机震动，震动持续时间为0.5秒，震动幅度为Vector3(50, 15)
        BaseSingleManage<CameraManage>.Instance.Shake(0.5f, new Vector3(50, 15));

        //展示门被撞飞的效果
        if (!string.IsNullOrEmpty(hitEffectPrefabPath)) { ToolExpand.CreateEffect(hitEffectPrefabPath, null, transform.position); }

        //获取摧毁者相对门在X轴上的方向
        float xMultiplicationCameraPosition = (transform.position - destroyerPosition).normalized.x;
        //防止角色位置刚好位于门的正中，使修正后的变量结果为0，影响修正角色位置
        if (xMultiplicationCameraPosition == 0) { xMultiplicationCameraPosition = transform.right.x; }
        //修正角色位置
        xMultiplicationCameraPosition /= Mathf.Abs(xMultiplicationCameraPosition);

        //获取门另一侧的敌人
        RaycastHit[] hits = Physics.BoxCastAll(transform.position, new Vector3(0, 2), new Vector3(xMultiplicationCameraPosition, 0), Quaternion.identity, 20, LayerMask.GetMask("EnemyLayer"));
        //遍历敌人
        for (int i = 0; i < hits.Length; i++)
        {
            // Each EnemyLayer hit that has an EnemyController gets 晕眩 with the value 2; other hits
            // are skipped.
            EnemyController enemy = hits[i].transform.GetComponent<EnemyController>();
            if (!enemy) { continue; }

            //为敌人添加晕眩状态
            enemy.AddCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, 2);
        }
    }

    /// <summary>
    /// 长按持续交互
    /// </summary>
    /// <param name="playerController">交互的角色（通常为玩家）</param>
    public void InteractiveGetKey(PlayerController playerController = null)
    {

    }

    /// <summary>
    /// 松开按键交互
    /// </summary>
    /// <param name="playerController">交互的角色（通常为玩家）</param>
    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {

    }

    /// <summary>
    /// 显示交互UI（无论参数为何值都应当保证：如果BaseSingleManage<UIManage>.IsExistInstance或BaseSingleManage<UIManage>.Instance.CanvasInteractiveNoticePerfab为空，则直接return）
    /// </summary>
    /// <param name="isShow">是否显示</param>
    public void ShowInteractiveUI(bool isShow)
    {
        // The 开启 prompt shows only when asked and when the door is allowed, closed and still
        // exists.
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "开启");
    }

    /// <summary>
    /// 初始化门
    /// </summary>
    private void InitialDoor()
    {
        //获取动画器
        if (!animator) { animator=GetComponent<Animator>(); }
        //获取门的碰撞体
        if (!doorCollider) { doorCollider = GetComponent<Collider>(); }
    }
}
