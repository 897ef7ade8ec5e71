/*
 * Base controller for Rigidbody-driven characters. Awake caches the Rigidbody and Collider.
 * ChangeBodyRotation and FaceToTarget turn the body left or right, and when the facing changes
 * ChangeWeaponHand moves mounted weapon objects between the left-hand and right-hand mount lists.
 * The controller tracks active effect statuses in currentEffectStatusList, attaches pooled effect
 * objects and extra materials that depend on those statuses, and saves and restores physics,
 * animator and audio state around time stops through the inherited statusInfoStack, which must be
 * used last-in first-out. Many gameplay hooks are empty virtuals that subclasses override.
 * CharacterDataClass holds the serialized stats, and its setters clamp each value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 人物控制器基类【需配合rb组件】
/// </summary>
public class CharacterController : ObjectController
{
    #region 内部类
    //武器挂点
    protected class WeaponTake
    {
        public Transform WeaponTake_BackLeft { get; set; }
        public Transform WeaponTake_BackRight { get; set; }
        public Transform WeaponTake_Middle { get; set; }
        public Transform WeaponTake_Middle_Front { get; set; }
        /// <summary>
        /// ChangeWeaponHand pairs these lists index by index, or in mirrored order. Both lists must
        /// be non-empty, and the target list needs at least as many entries as the source list
        /// being indexed.
        /// </summary>
        public List<Transform> WeaponTake_LeftHand { get; set; }
        public List<Transform> WeaponTake_RightHand { get; set; }
    }

    //人物武器攻击相关数据
    protected class WeaponAttackMethodDate
    {
        public float InsideDistance { get; set; }
        public float OutsideDistance { get; set; }
        public bool IsNotAllowContinuous { get; set; }
        public UnityAction AttackMethodAction { get; set; }
        /// <summary>
        /// A new entry starts ready to attack.
        /// </summary>
        public bool IsReadyAttack { get; set; } = true;
        public float ReadyAttackCDTime { get; set; }
    }

    //武器技能释放方式
    protected class WeaponAttackMethod
    {
        //最小历史技能统计数
        private const int MinLastAttackCount = 2;

        /// <summary>
        /// Duplicates are rejected by reference, because this class does not override Equals.
        /// </summary>
        public List<WeaponAttackMethodDate> AttackMethodDateList { get; private set; } = new List<WeaponAttackMethodDate>();
        /// <summary>
        /// Stays null until at least MinLastAttackCount entries have been added. After that, its
        /// capacity follows the entry count.
        /// </summary>
        public List<int> LastAttackMethod { get; set; }

        public void AddAttackMethodDate(WeaponAttackMethodDate weaponAttackMethodDate)
        {
            if (AttackMethodDateList.Contains(weaponAttackMethodDate))
            {
                return;
            }

            // Once there are enough entries, the capacity is set to half the entry count using
            // integer division. For example, 5 entries give a capacity of 2 and 4 entries give 2.
            AttackMethodDateList.Add(weaponAttackMethodDate);
            if (AttackMethodDateList.Count >= MinLastAttackCount)
            {
                LastAttackMethod ??= new List<int>();
                LastAttackMethod.Capacity = AttackMethodDateList.Count / MinLastAttackCount;
                if (LastAttackMethod.Capacity + 1 > AttackMethodDateList.Count)
                {
                    LastAttackMethod.Capacity += 1;
                }
            }
        }

        public void RemoveAttackMethodDate(WeaponAttackMethodDate weaponAttackMethodDate)
        {
            if (!AttackMethodDateList.Contains(weaponAttackMethodDate))
            {
                return;
            }

            AttackMethodDateList.Remove(weaponAttackMethodDate);
            // When fewer than MinLastAttackCount entries remain, the list keeps its old capacity
            // and contents.
            if (AttackMethodDateList.Count >= MinLastAttackCount && LastAttackMethod is not null)
            {
                // Clearing comes before the shrink because List<T> throws when Capacity is set
                // below the current Count. This also discards the recorded history each time an
                // entry is removed.
                LastAttackMethod.Clear();

                LastAttackMethod.Capacity = AttackMethodDateList.Count / MinLastAttackCount;
                if (LastAttackMethod.Capacity + 1 > AttackMethodDateList.Count)
                {
                    LastAttackMethod.Capacity += 1;
                }
            }
        }
    }

    //状态信息数据
    protected class CharacterStatusInfoClass : ObjectStatusInfoClass
    {
        /// <summary>
        /// A snapshot of the character's state, pushed on each time stop and popped on restore.
        /// Rigidbody constraints and velocity come from the inherited base snapshot.
        /// </summary>
        public bool AllowAction { get; set; }
        public bool ColliderEnabled { get; set; }
        /// <summary>
        /// These defaults stay in place when no Animator existed at snapshot time. Restore only
        /// writes them back if an Animator exists by then.
        /// </summary>
        public bool CharacterAnimatorEnabled { get; set; } = true;
        public float CharacterAnimatorSpeed { get; set; } = 1f;
        public float ObjectTimeScale { get; set; } = 1f;
    }

    //角色状态数据
    protected class CharacterEffectStatusData
    {
        /// <summary>
        /// IsCurrentInCharacterEffectStatus matches entries by this enum alone, so two entries with
        /// the same status count as one active status.
        /// </summary>
        public CharacterEffectStatusEnum CharacterEffectStatus { get; set; }
        public float DurationTime { get; set; }
        public float EffectStatusValue { get; set; }
    }
    #endregion

    #region 保护内部变量
    /// <summary>
    /// Starts as a fresh instance, so reads never see null unless a subclass assigns null.
    /// </summary>
    [HideInInspector]
    public CharacterDataClass CharacterData { get; protected set; } = new CharacterDataClass();
    //当前的状态
    public CharacterAnimationStatusEnum CurrentAnimationStatus { get; protected set; }
    //是否允许受伤状态
    protected bool isAllowBeHurtState = true;
    //上一次朝向状态
    protected Quaternion lastBodyQuaternion;
    //动画状态机状态默认值
    protected CharacterAnimationStatusEnum lastAnimationStatus;
    //角色显示在面前的UI列表
    protected List<UIController> characterUIList = new List<UIController>();
    //当前的武器
    protected PlayerWeaponController currentWeapon;
    //当前的穿戴物
    protected ToolExpand.IPlayerWearItemController currentWearItem;
    //人物主网格
    protected Renderer mainMeshRenderer;
    //初始人物主网格材质球颜色数组
    protected Material[] initialMainMeshRendererMaterials;
    //角色身上所有的网格
    protected List<Renderer> meshRendererList;
    //角色身上所有的状态
    protected List<CharacterEffectStatusData> currentEffectStatusList = new List<CharacterEffectStatusData>();
    //角色身上所有附加的材质球字典（Key：材质球，Value：材质球预制体路径）
    protected Dictionary<Material, string> mainMeshRendererAdditionalMaterialDictionary;
    //角色身上的碰撞器
    protected Collider characterCollider;
    //是否改变碰撞朝向
    protected bool toMoveChangeBodyRotation;
    //是否正在改变碰撞朝向
    protected bool isChangingBodyRotation;
    //固定武器的挂点位置
    protected bool isChangeWeaponHandByOrderIndex = true;
    //固定武器攻击手部属性
    protected WeaponAttackHandEnum fixedWeaponAttackHandAttribute;
    //地面碰撞信息
    protected RaycastHit groundHitInfo;
    //角色初始位置
    protected Vector3 initialTransformPosition;
    //死亡动画是否播放完成
    protected bool isDeathAnimationEnd;
    #endregion

    #region 组件
    [HideInInspector]
    public Animator CharacterAnimator { get; protected set; }
    [HideInInspector]
    protected WeaponTake WeaponTakeTransform { get; set; }
    #endregion

    #region 变量
    /// <summary>
    /// Time stops save this value and set it to false when the scale is zero or below. Time restore
    /// writes the saved value back.
    /// </summary>
    [HideInInspector]
    public bool AllowAction { get; set; }
    #endregion

    #region Transform
    //角色转向目标
    [HideInInspector]
    public Transform BodyDirection { get; set; }
    //角色头顶位置
    [HideInInspector]
    public Transform TopPosition { get; protected set; }
    //眩晕特效挂点位置
    [HideInInspector]
    public Transform DizzyEffectPoint { get; protected set; }
    #endregion

    #region 属性
    //角色当前状态为死亡（用于获取角色是否为死亡、继续播放动画等操作）
    [HideInInspector]
    public bool IsDeath
    {
        // Derived only from the current animation status, with no separate flag.
        get => CurrentAnimationStatus == CharacterAnimationStatusEnum.死亡;
    }
    //角色未处于战斗状态（用于获取角色是否为战斗状态、继续播放动画等操作）
    [HideInInspector]
    public bool IsNotBeFighting
    {
        // True whenever any 隐身 entry is in the active status list.
        get => IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.隐身);
    }
    //角色已创建的特殊效果列表
    [HideInInspector]
    public List<EffectController> ExistCreateEffectList { get; set; }
    #endregion

    #region 生命周期回调
    protected override void Awake()
    {
        // base.Awake runs first, so rb may already be set by the base class. It is only looked up
        // here if still missing.
        base.Awake();
        if (!rb)
        {
            rb = GetComponent<Rigidbody>();
        }
        // Cached here. OpenCloseCollider re-fetches it if it is missing later.
        characterCollider = gameObject.GetComponent<Collider>();
        // Awake initializes the character itself only for a player when no GameManage instance
        // exists, or for a non-boss enemy when no EnemyManage instance exists. In every other
        // case, including any EnemyBossController, InitCharacterController must be called
        // elsewhere.
        if (((this is PlayerController && !GameManage.IsExistInstance) || 
            (this is EnemyController && this is not EnemyBossController && !EnemyManage.IsExistInstance)))
        {
            InitCharacterController();
        }
    }

    protected virtual void OnEnable()
    {
    }

    // Start is called before the first frame update
    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }

    /// <summary>
    /// Adds nothing. It exists so subclasses can override it and chain to the base physics step.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }
    #endregion

    #region 内部回调
    /// <summary>
    /// 改变人物面向
    /// </summary>
    public virtual void ChangeBodyRotation(bool isChange = false, bool needDOTween = true)
    {
        //角色面对目标朝向
        Quaternion bodyQuaternion = BodyDirection.rotation;
        //角色朝向
        transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, BodyDirection.right.x * 90f, transform.localRotation.eulerAngles.z);
        // The body's Y angle is set from the facing sign: right.x = 1 gives 90° and -1 gives -90°.
        // If BodyDirection sits under this transform, that turn would also rotate it. Writing back
        // the world rotation saved earlier keeps the facing target unchanged.
        BodyDirection.rotation = bodyQuaternion;

        // On the first call lastBodyQuaternion is still the default, so no hand swap happens.
        // After that, hands swap only when the facing differs from the previous call.
        if (!lastBodyQuaternion.Equals(default(Quaternion)) && bodyQuaternion != lastBodyQuaternion)
        {
            ChangeWeaponHand();
        }

        if (CharacterAnimator)
        {
            // Rounded facing sign for the animator. For example, right.x = 0.7 sends 1 and -0.9
            // sends -1.
            CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        }
        // Remembered for the change check on the next call.
        lastBodyQuaternion = bodyQuaternion;
    }

    /// <summary>
    /// 改变武器对应手部
    /// </summary>
    protected virtual void ChangeWeaponHand()
    {
        // Both hand lists must exist and be non-empty, otherwise no mounts can be paired.
        if (WeaponTakeTransform is null
            || WeaponTakeTransform.WeaponTake_RightHand is null || WeaponTakeTransform.WeaponTake_RightHand.Count <= 0
            || WeaponTakeTransform.WeaponTake_LeftHand is null || WeaponTakeTransform.WeaponTake_LeftHand.Count <= 0)
        {
            return;
        }

        List<Transform> fromChangeWeaponHandList = null;
        List<Transform> toChangeWeaponHandList = null;
        // With a weapon equipped, the weapon's own hand attribute decides the move. For example,
        // facing +x with a 左手 weapon moves the right-hand mounts' children onto the left-hand
        // mounts, and facing -x reverses that.
        if (currentWeapon)
        {
            if (BodyDirection.right.x > 0f)
            {
                if (currentWeapon.WeaponAttackHandAttribute == WeaponAttackHandEnum.左手)
                {
                    fromChangeWeaponHandList = WeaponTakeTransform.WeaponTake_RightHand;
                    toChangeWeaponHandList = WeaponTakeTransform.WeaponTake_LeftHand;
                }
                else
                {
                    fromChangeWeaponHandList = WeaponTakeTransform.WeaponTake_LeftHand;
                    toChangeWeaponHandList = WeaponTakeTransform.WeaponTake_RightHand;
                }
            }
            else
            {
                if (currentWeapon.WeaponAttackHandAttribute == WeaponAttackHandEnum.左手)
                {
                    fromChangeWeaponHandList = WeaponTakeTransform.WeaponTake_LeftHand;
                    toChangeWeaponHandList = WeaponTakeTransform.WeaponTake_RightHand;
                }
                else
                {
                    fromChangeWeaponHandList = WeaponTakeTransform.WeaponTake_RightHand;
                    toChangeWeaponHandList = WeaponTakeTransform.WeaponTake_LeftHand;
                }
            }
        }
        else if (!fixedWeaponAttackHandAttribute.Equals(null))
        {
            // Without a weapon, the fixed attribute decides with the same facing rule. Any value
            // other than 左手 or 右手 leaves both lists null, so nothing moves.
            switch (fixedWeaponAttackHandAttribute)
            {
                case WeaponAttackHandEnum.左手:
                    if (BodyDirection.right.x > 0f)
                    {
                        fromChangeWeaponHandList = WeaponTakeTransform.WeaponTake_RightHand;
                        toChangeWeaponHandList = WeaponTakeTransform.WeaponTake_LeftHand;
                    }
                    else
                    {
                        fromChangeWeaponHandList = WeaponTakeTransform.WeaponTake_LeftHand;
                        toChangeWeaponHandList = WeaponTakeTransform.WeaponTake_RightHand;
                    }
                    break;
                case WeaponAttackHandEnum.右手:
                    if (BodyDirection.right.x > 0f)
                    {
                        fromChangeWeaponHandList = WeaponTakeTransform.WeaponTake_LeftHand;
                        toChangeWeaponHandList = WeaponTakeTransform.WeaponTake_RightHand;
                    }
                    else
                    {
                        fromChangeWeaponHandList = WeaponTakeTransform.WeaponTake_RightHand;
                        toChangeWeaponHandList = WeaponTakeTransform.WeaponTake_LeftHand;
                    }
                    break;
            }
        }

        // Reached with nulls when no branch picked a pair of lists.
        if (fromChangeWeaponHandList is null || toChangeWeaponHandList is null)
        {
            return;
        }

        // Each source mount i swaps contents with one target mount. The target is index i when
        // isChangeWeaponHandByOrderIndex is set, otherwise the mirrored index. For example, with 3
        // target mounts, i = 0 maps to index 2.
        for (int i = 0; i < fromChangeWeaponHandList.Count; i++)
        {
            // The target's current children are recorded before anything moves. Without this, the
            // objects just moved onto the target would be sent straight back.
            List<Transform> toChangeWeaponHandSubObject = new();
            for (int j = 0; j < toChangeWeaponHandList[isChangeWeaponHandByOrderIndex ? i : (toChangeWeaponHandList.Count - 1 - i)].childCount; j++)
            {
                toChangeWeaponHandSubObject.Add(toChangeWeaponHandList[isChangeWeaponHandByOrderIndex ? i : (toChangeWeaponHandList.Count - 1 - i)].GetChild(j));
            }

            // SetParent removes the child from the source mount, so index 0 always holds the next
            // remaining child and the loop ends when the mount is empty.
            while (fromChangeWeaponHandList[i].childCount > 0)
            {
                Transform thisWeaponTransform = fromChangeWeaponHandList[i].GetChild(0);
                thisWeaponTransform.SetParent(toChangeWeaponHandList[isChangeWeaponHandByOrderIndex ? i : (toChangeWeaponHandList.Count - 1 - i)]);

                // Each moved object is snapped onto the new mount's origin, with no rotation and
                // unit scale.
                thisWeaponTransform.localPosition = Vector3.zero;
                thisWeaponTransform.localRotation = Quaternion.identity;
                thisWeaponTransform.localScale = Vector3.one;
            }

            // The recorded original target children go to the source mount, which completes the
            // swap.
            while (toChangeWeaponHandSubObject.Count > 0)
            {
                Transform toThisWeaponTransform = toChangeWeaponHandSubObject[0];
                toThisWeaponTransform.SetParent(fromChangeWeaponHandList[i]);

                toThisWeaponTransform.localPosition = Vector3.zero;
                toThisWeaponTransform.localRotation = Quaternion.identity;
                toThisWeaponTransform.localScale = Vector3.one;

                toChangeWeaponHandSubObject.RemoveAt(0);
            }
        }
    }
    #endregion

    #region 接口
    /// <summary>
    /// 初始化人物控制
    /// </summary>
    /// <param name="characterSaveFileData"></param>
    public virtual void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    { 
    }

    /// <summary>
    /// 初始化角色的UI
    /// </summary>
    protected virtual void InitCharacterUI()
    { 
    }

    /// <summary>
    /// 添加角色面前的UI
    /// </summary>
    public virtual void AddUIInList(UIController uic)
    {
        // A UI entry is added at most once.
        if (!characterUIList.Contains(uic))
        {
            characterUIList.Add(uic);
        }
    }

    /// <summary>
    /// 移除角色面前的UI
    /// </summary>
    protected virtual void RemoveUIInList(UIController uic)
    {
        // Removes the entry only if it is present; nothing else changes.
        if (characterUIList.Contains(uic))
        {
            characterUIList.Remove(uic);
        }
    }

    /// <summary>
    /// 显示隐藏角色面前的UI
    /// </summary>
    public virtual void ShowHideUIList(bool isShow)
    {
        // Destroyed UI objects still in the list test false and are skipped, not removed.
        foreach (var item in characterUIList)
        {
            if (item)
            {
                if (isShow)
                {
                    // Showing restores each panel's own ShowStatus, so a panel whose ShowStatus is
                    // false stays hidden. Hiding forces every panel off.
                    item.ShowHidePanel(item.ShowStatus);
                }
                else
                {
                    item.ShowHidePanel(false);
                }
            }
        }
    }

    /// <summary>
    /// 是否面对该方向
    /// </summary>
    public virtual void FaceToTarget(Vector3 toTargetVector, bool isChange = false, bool needDOTween = true)
    {
        // A negative dot product means the target lies behind the current facing, so the facing
        // target turns 180° around Y. For example, right (1,0,0) and target (-3,1,0) give -3,
        // which flips. A dot of exactly 0 does not flip.
        if (Vector3.Dot(BodyDirection.right, toTargetVector) < 0f)
        {
            BodyDirection.rotation *= Quaternion.Euler(0f, 180f, 0f);
        }
        // Runs even without a flip, so the body and animator still resync to BodyDirection.
        ChangeBodyRotation(isChange, needDOTween);
    }

    /// <summary>
    /// 加载角色网格以及效果
    /// </summary>
    protected virtual void ReloadMesh()
    {
        // Caches every Renderer under this transform. Renderers added later are missed by
        // ShowHideMesh until this runs again.
        meshRendererList = ToolExpand.GetAllComponents<Renderer>(transform);
    }

    /// <summary>
    /// 获取角色主体网格
    /// </summary>
    protected virtual void GetMainMesh()
    {
        // The main mesh is looked up once, by the child name "MainMesh".
        if (!mainMeshRenderer)
        {
            Transform mainMeshTransform = ToolExpand.FindTransformByName(transform, "MainMesh");
            if (mainMeshTransform)
            {
                mainMeshRenderer = mainMeshTransform.GetComponent<Renderer>();
            }
        }

        if (initialMainMeshRendererMaterials is null && mainMeshRenderer)
        {
            // The material snapshot is taken only the first time a main renderer is found. Any
            // materials added before that point become part of the "initial" set that reset
            // restores.
            initialMainMeshRendererMaterials = mainMeshRenderer.materials;
        }
    }

    /// <summary>
    /// 重置角色播放动画速度
    /// </summary>
    protected virtual void ResetCharacterAnimatorSpeed()
    {
        // The animator speed follows the object's own time scale, not 1. CharacterAnimator must
        // already be assigned, because it is not checked here.
        CharacterAnimator.speed = objectTimeScale;
    }

    /// <summary>
    /// 重置角色主体网格
    /// </summary>
    protected virtual void ResetMainMeshRendererMaterials()
    {
        // Tries the lazy lookup once. If the renderer or snapshot is still missing, the method
        // does nothing.
        if (!mainMeshRenderer || initialMainMeshRendererMaterials is null)
        {
            GetMainMesh();
        }

        if (!mainMeshRenderer || initialMainMeshRendererMaterials is null)
        {
            return;
        }
        // Assigning the snapshot drops every material added since, but
        // mainMeshRendererAdditionalMaterialDictionary keeps its entries.
        mainMeshRenderer.materials = initialMainMeshRendererMaterials;
    }

    /// <summary>
    /// 显示隐藏人物刚体碰撞器
    /// </summary>
    /// <param name="isOpen"></param>
    public virtual void ShowHideRigidbodyCollider(bool isOpen)
    {
        if (!rb)
        {
            rb = GetComponent<Rigidbody>();
        }
        if (rb)
        {
            // Hiding makes the body kinematic, so physics stops moving it. Showing hands control
            // back to physics.
            rb.isKinematic = !isOpen;
        }
        // The collider is toggled even when no Rigidbody was found.
        OpenCloseCollider(isOpen);
    }

    /// <summary>
    /// 显示隐藏角色碰撞器
    /// </summary>
    public virtual void OpenCloseCollider(bool isOpen)
    {
        if (!characterCollider)
        {
            characterCollider = GetComponent<Collider>();
        }
        if (characterCollider)
        {
            characterCollider.enabled = isOpen;
        }
    }

    /// <summary>
    /// 显示隐藏角色身体
    /// </summary>
    public virtual void ShowHideBody(bool isShow)
    {
        // Hides rendering and also removes the body from physics and collisions.
        ShowHideMesh(isShow);
        ShowHideRigidbodyCollider(isShow);
    }

    /// <summary>
    /// 显示隐藏角色网格
    /// </summary>
    public virtual void ShowHideMesh(bool isShow)
    {
        if (meshRendererList is null)
        {
            // The renderer list is built lazily on first use.
            ReloadMesh();
        }

        if (meshRendererList is not null)
        {
            for (int i = 0; i < meshRendererList.Count; i++)
            {
                // Only the renderer's enabled flag changes, so GameObjects stay active.
                meshRendererList[i].enabled = isShow;
            }
        }
    }
    #endregion

    #region 物体状态记录时回调接口
    //时间停止调用（参数为当前正在调用的时间比[比如世界时间为0.5，而角色自身的时间可能是1.2，得出的物体时间比为0.6；物体在局部时间中停止，那么会受0除数导致为0的情况，将不受时间比的影响直接为0，否则物体行动可能还会有一定的状态影响]）
    protected override void TimeStopStatusInfoBehavior(float objectTimeScale)
    {
        if (statusInfoStack is null)
        {
            // The stack is created lazily. Each stop pushes one snapshot, and each restore pops
            // one, in reverse order.
            statusInfoStack = new Stack<ObjectStatusInfoClass>();
        }

        CharacterStatusInfoClass characterStatusInfo = new CharacterStatusInfoClass();
        // Saves the field's current value, not the incoming parameter, so restore returns to the
        // scale in effect before this stop.
        characterStatusInfo.ObjectTimeScale = this.objectTimeScale;
        characterStatusInfo.AllowAction = AllowAction;

        // At a scale of zero or below, the character loses control until the matching restore.
        if (objectTimeScale <= 0f)
        {
            AllowAction = false;
        }
        if (rb)
        {
            characterStatusInfo.Constraints = rb.constraints;
            characterStatusInfo.RigidbodyVelocity = rb.velocity;
            // Velocity is scaled by the same ratio. For example, (4,2) at 0.5 becomes (2,1), and
            // at 0 the body is also frozen on every axis.
            rb.velocity *= objectTimeScale;
            if (objectTimeScale <= 0f)
            {
                rb.constraints = RigidbodyConstraints.FreezeAll;
            }
        }
        if (CharacterAnimator)
        {
            characterStatusInfo.CharacterAnimatorSpeed = CharacterAnimator.speed;
            characterStatusInfo.CharacterAnimatorEnabled = CharacterAnimator.enabled;
            // Only the speed changes. The enabled state is recorded so restore can put back
            // whatever it is at that time.
            CharacterAnimator.speed = objectTimeScale;
        }

        statusInfoStack.Push(characterStatusInfo);

        // Audio on this object slows by the same ratio.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale, false);
    }

    //时间恢复调用
    protected override void TimeRestartStatusInfoBehavior()
    {
        // Restore without a matching stop does nothing.
        if (statusInfoStack is null || statusInfoStack.Count <= 0)
        {
            return;
        }

        ObjectStatusInfoClass objectStatusInfo = statusInfoStack.Pop();
        // A snapshot of another type has already been popped here, so it is discarded rather than
        // left on the stack.
        if (objectStatusInfo is not CharacterStatusInfoClass)
        {
            return;
        }
        CharacterStatusInfoClass characterStatusInfo = objectStatusInfo as CharacterStatusInfoClass;

        // Puts back the field value saved at stop time, undoing any change made while stopped.
        objectTimeScale = characterStatusInfo.ObjectTimeScale;
        AllowAction = characterStatusInfo.AllowAction;
        if (rb)
        {
            rb.constraints = characterStatusInfo.Constraints;
            rb.velocity = characterStatusInfo.RigidbodyVelocity;
        }
        if (CharacterAnimator)
        {
            CharacterAnimator.enabled = characterStatusInfo.CharacterAnimatorEnabled;
            CharacterAnimator.speed = characterStatusInfo.CharacterAnimatorSpeed;
        }

        // Audio is retimed with the restored scale.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale, false);
    }
    #endregion

    #region 状态回调接口
    //传送至（传送至指定坐标点；坐标出发位置保持不变）
    public virtual void Teleport(Vector3 teleportPosition, UnityAction callBack = null)
    { 
    }

    /// <summary>
    /// 添加角色人物状态（除厄运No.3以外的状态进行添加时，耐性允许角色抵抗）
    /// 添加角色处于无敌状态调用接口（状态值为无敌生效时间（-1表示永久生效））
    /// 添加角色处于持续掉血状态调用接口（状态值为每段时间扣除HP（-1表示永久生效））
    /// 添加角色处于免疫状态调用接口（状态值为免疫伤害次数（-1表示永久生效））
    /// 添加角色处于速度改变状态调用接口（状态值为加速增加移动速度（减速减少移动速度）百分比）
    /// 添加角色处于攻击速度改变状态调用接口（状态值为加成攻击速度降低冷却值（减速增加冷却值）百分比）
    /// 添加角色处于静止状态调用接口（状态值无意义）
    /// 添加角色处于眩晕状态调用接口（状态值无意义）
    /// 添加角色厄运No.3状态调用接口（状态调用无意义；持续时间可传入负数）
    /// </summary>
    /// <param name="characterEffectStatus"></param>
    /// <param name="durationTime"></param>
    /// <param name="effectStatusValue"></param>
    /// <param name="endCallback"></param>
    public virtual void AddCharacterEffectStatus(CharacterEffectStatusEnum characterEffectStatus, float durationTime, float effectStatusValue = 0f, 
        UnityAction endCallback = null, float effectStayTimeInterval = 0f, UnityAction effectStayCallback = null)
    {
    }

    /// <summary>
    /// 移除角色人物状态（除厄运No.3以外的状态进行添加、移除时，不影响角色耐性）
    /// 处于无敌（状态值无意义）
    /// 处于大量处于持续掉血（状态值为每段时间扣除百分比HP（-1表示直到结束））
    /// 免疫不受伤害（状态值为免疫不受伤害状态正常时间（-1表示直到结束））
    /// 速度改变（状态值为当前改变值还原（-1表示直到结束）；状态传入为沉默不可用所有指令攻击状态并非持续时间）
    /// 移除角色处于攻击速度改变状态调用接口（状态值为当前改变值还原（-1表示直到结束））
    /// 静止（状态值无意义）
    /// 眩晕（状态值无意义）
    /// 厄运No.3（状态调用无意义；持续时间无意义）
    /// 状态传入为沉默（状态值无意义）
    /// 状态传入为施法（状态值无意义）
    /// </summary>
    /// <param name="characterEffectStatus"></param>
    /// <param name="effectStatusValue"></param>
    /// <param name="endCallback"></param>
    public virtual void RemoveCharacterEffectStatus(CharacterEffectStatusEnum characterEffectStatus, float effectStatusValue = 0f, UnityAction endCallback = null)
    {
    }

    /// <summary>
    /// 移除所有角色人物状态
    /// </summary>
    protected virtual void RemoveAllCharacterEffectStatus()
    {
        // Walks every status enum value and calls RemoveCharacterEffectStatus for each active one,
        // with value 0 and no callback. The base RemoveCharacterEffectStatus is empty, so the list
        // only empties when a subclass implements removal.
        foreach (CharacterEffectStatusEnum characterEffectStatus in Enum.GetValues(typeof(CharacterEffectStatusEnum)))
        {
            if (IsCurrentInCharacterEffectStatus(characterEffectStatus))
            {
                RemoveCharacterEffectStatus(characterEffectStatus);
            }
        }
    }

    /// <summary>
    /// 角色是否处于特定状态当中
    /// </summary>
    public virtual bool IsCurrentInCharacterEffectStatus(params CharacterEffectStatusEnum[] characterStatuses)
    {
        // Returns true as soon as any listed status is active. For example, (眩晕, 隐身) with only 隐身
        // active gives true. Calling with no arguments returns false.
        for (int i = 0; i < characterStatuses.Length; i++)
        {
            if (currentEffectStatusList.Exists(item => item.CharacterEffectStatus == characterStatuses[i]))
            {
                return true;
            }
        }
        return false;
    }

    //获取地面
    public virtual bool GetGround(out RaycastHit hitInfo, Vector3 point = default, Vector3 pointDirection = default, float maxDistance = 100f)
    {
        // The ray defaults to starting at BodyDirection and pointing down.
        Vector3 pointV = BodyDirection.position;
        Vector3 pointDirectionV = Vector3.down;
        // Zero vectors mean "use the default", so the world origin cannot be passed as an explicit
        // start point.
        if (!point.Equals(default(Vector3)))
        {
            pointV = point;
        }

        // A zero direction likewise falls back to straight down.
        if (!pointDirection.Equals(default(Vector3)))
        {
            pointDirectionV = pointDirection;
        }

        // Casting to Vector2 drops z, so the ray starts on the z = 0 plane. For example, (3,5,2)
        // starts at (3,5,0). Only SceneObjectLayer hits tagged Ground, ThroughGround or
        // GroundSlope return true. hitInfo is still filled when a hit's tag fails.
        return Physics.Raycast(new Ray((Vector2)pointV, pointDirectionV), out hitInfo, maxDistance, LayerMask.GetMask(new string[] { "SceneObjectLayer" })) && hitInfo.transform
            && (hitInfo.transform.CompareTag("Ground") || hitInfo.transform.CompareTag("ThroughGround") || hitInfo.transform.CompareTag("GroundSlope"));
    }

    #region 角色受击接口
    /// <summary>
    /// 角色被击中调用（参数为（角色受击数据类））
    /// </summary>
    public virtual void BeHurt(CharacterHurtData characterHurtData)
    {
    }
    #endregion

    #region 角色攻击力影响调用接口
    /// <summary>
    /// 角色受X轴加速度影响接口（可长时间影响）
    /// 角色受瞬时X轴力影响接口（毁灭_瞬时加速调用；自然长期AddForceX使用）
    /// 角色受Y轴加速度影响接口（可长时间影响）
    /// 角色受瞬时Y轴力影响接口（毁灭_瞬时加速调用；自然长期AddForceY使用）
    /// 角色受到攻击X轴影响力
    /// 角色受到攻击Y轴影响力
    /// 角色强制受到攻击X轴影响力
    /// 角色强制受到攻击Y轴影响力
    /// 取消当前加速度影响（当前X轴）
    /// 取消当前加速度影响（当前Y轴）
    /// </summary>
    public virtual void AttackForceX(float forceX)
    { 
    }
    public virtual void AttackForceY(float forceY)
    { 
    }
    public virtual void AttackMandatoryForceX(float forceX)
    { 
    }
    public virtual void AttackMandatoryForceY(float forceY)
    {
    }
    protected virtual void AttackForce(float forceX, float forceY)
    { 
    }
    public virtual void CancelAttackForceX()
    { 
    }
    public virtual void CancelAttackForceY()
    {
    }
    protected virtual void CancelAttackForce(float forceX = 0f, float forceY = 0f)
    { 
    }

    /// <summary>
    /// 角色受到攻击X轴影响力
    /// 角色受到攻击Y轴影响力
    /// 取消当前加速度影响（当前X轴）
    /// 取消当前加速度影响（当前Y轴）
    /// </summary>
    public virtual void BeAttackForceX(float forceX)
    {
        // The X force is signed by facing, so a positive value pushes toward the facing side. For
        // example, forceX 5 while facing -x gives an impulse of (-5,0,0).
        BeAttackMandatoryForce(new Vector3(forceX * BodyDirection.right.x, 0f));
    }
    public virtual void BeAttackForceY(float forceY)
    {
        // The Y force is applied as given, with no facing sign.
        BeAttackMandatoryForce(new Vector3(0f, forceY));
    }

    /// <summary>
    /// 被强制固定力接口
    /// </summary>
    /// <param name="force"></param>
    public virtual void BeAttackMandatoryForce(Vector3 force)
    {
        // A zero vector is ignored.
        if (force == Vector3.zero)
        {
            return;
        }

        // An impulse changes velocity at once by force divided by mass. rb must already be set.
        rb.AddForce(force, ForceMode.Impulse);
    }

    /// <summary>
    /// 被固定力接口
    /// </summary>
    /// <param name="force"></param>
    public virtual void BeAttackForce(Vector3 force)
    {
    }

    public virtual void CancelBeAttackForceX()
    {
    }
    public virtual void CancelBeAttackForceY()
    {
    }
    #endregion
    #endregion

    #region 角色状态相关回调接口
    /// <summary>
    /// 附加的特效物体相关回调接口（effectPrefabPath：特效物体的预制体路径）
    /// 取消附加的特效物体相关回调接口
    /// </summary>
    protected virtual void AdditionalEffectController(CharacterEffectStatusEnum characterEffectStatus, string effectPrefabPath, 
        Transform parentTransform, string effectTransformName, float durationTime = 0, bool isNullCharacterController = false)
    {
        // The effect prefab path, parent transform and name must all be present, or nothing is
        // created.
        if (string.IsNullOrEmpty(effectPrefabPath) || !parentTransform || string.IsNullOrEmpty(effectTransformName))
        {
            return;
        }

        // The effect arrives through a callback. When isNullCharacterController is set, the effect
        // is created with no owner.
        ToolExpand.CreateEffect(effectPrefabPath, isNullCharacterController ? null : this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            // If the status is no longer active when the callback runs, the new effect is returned
            // to the pool instead of attached.
            if (!IsCurrentInCharacterEffectStatus(characterEffectStatus))
            {
                effectController.PushPool();
                return;
            }

            // The name set here is what CancelAdditionalEffectController searches for.
            effectController.transform.name = effectTransformName;
            effectController.transform.SetParent(parentTransform);
            // Under TopPosition, every child is spread on a row spaced 0.75 apart. With 3 children
            // they sit at -0.75, 0 and 0.75. With 4 children the center slot is skipped: -1.5,
            // -0.75, 0.75 and 1.5.
            if (effectController.transform.parent.Equals(TopPosition))
            {
                Transform topPoint = effectController.transform.parent;
                for (int i = 0; i < topPoint.childCount; i++)
                {
                    int thisCount = (i - (topPoint.childCount / 2));
                    if (topPoint.childCount % 2 is 0 && thisCount >= 0)
                    {
                        thisCount++;
                    }
                    float thisVector3X = 0.75f * thisCount;
                    topPoint.GetChild(i).localPosition = new Vector3(thisVector3X, 0f);
                }
                // The world rotation is reset so effects above the head stay upright whatever the
                // body's turn.
                effectController.transform.rotation = Quaternion.identity;
            }
            else
            {
                effectController.transform.localPosition = Vector3.zero;
            }
            // Only -1 or a positive duration is forwarded to SetAllowExistTime. A value of 0 or
            // any other negative leaves the effect's own lifetime setting.
            if (durationTime is -1f or > 0f)
            {
                effectController.SetAllowExistTime(durationTime);
            }
        });
    }
    protected virtual void CancelAdditionalEffectController(CharacterEffectStatusEnum characterEffectStatus, Transform parentTransform, string effectTransformName)
    {
        // Cancellation only proceeds after the status has left the active list. While the status
        // is still active, the call does nothing.
        if (IsCurrentInCharacterEffectStatus(characterEffectStatus) || !parentTransform || string.IsNullOrEmpty(effectTransformName))
        {
            return;
        }

        // The effect is found by the name it was given when attached. Only one match is returned
        // to the pool.
        Transform effectTransform = ToolExpand.FindTransformByName(parentTransform, effectTransformName);
        if (effectTransform)
        {
            var effectController = effectTransform.GetComponent<EffectController>();
            if (effectController)
            {
                effectController.PushPool();
            }
        }
    }

    /// <summary>
    /// 人物身上添加材质球相关回调接口（materialPrefabPath：材质球预制体路径）
    /// </summary>
    protected virtual void AddMainMeshNewMaterial(string materialPrefabPath, bool isAllowRepeat, UnityAction<Material> callBack = null)
    {
        // Without a prefab path there is nothing to fetch.
        if (string.IsNullOrEmpty(materialPrefabPath))
        {
            return;
        }

        if (mainMeshRenderer == null)
        {
            GetMainMesh();
        }
        if (mainMeshRenderer == null)
        {
            return;
        }

        // The material comes from the pool through a callback. Every step that follows runs inside
        // that callback.
        BaseSingleManage<PoolManage>.Instance.Get<Material>(materialPrefabPath, Vector3.negativeInfinity, (material) =>
        {
            if (!material)
            {
                return;
            }

            Material[] mainMeshRendererMaterials = mainMeshRenderer.materials;
            // The new array is one slot longer and the fetched material goes last. For example, 2
            // materials become 3, with the new one at index 2.
            Material[] toMainMeshRendererMaterials = new Material[mainMeshRendererMaterials.Length + 1];
            for (int i = 0; i < mainMeshRendererMaterials.Length; i++)
            {
                // Duplicates are judged by shader, not by material instance. When repeats are not
                // allowed, an existing material with the same shader cancels the add.
                if (!isAllowRepeat && material.shader.Equals(mainMeshRendererMaterials[i].shader))
                {
                    return;
                }
                toMainMeshRendererMaterials[i] = mainMeshRendererMaterials[i];
            }
            toMainMeshRendererMaterials[toMainMeshRendererMaterials.Length - 1] = material;
            mainMeshRenderer.materials = toMainMeshRendererMaterials;

            // Records which prefab path produced each added material, so RemoveMainMeshMaterial
            // can look it up by path.
            mainMeshRendererAdditionalMaterialDictionary ??= new Dictionary<Material, string>();
            if (!mainMeshRendererAdditionalMaterialDictionary.ContainsKey(material))
            {
                mainMeshRendererAdditionalMaterialDictionary.Add(material, materialPrefabPath);
            }
            // Only invoked when the material was actually added.
            callBack?.Invoke(material);
        });
    }

    /// <summary>
    /// 人物身上移除材质球相关回调接口（materialPrefabPath：材质球预制体路径）
    /// </summary>
    protected virtual void RemoveMainMeshMaterial(string materialPrefabPath)
    {
        // Only materials recorded by AddMainMeshNewMaterial can be removed this way.
        if (string.IsNullOrEmpty(materialPrefabPath) || mainMeshRendererAdditionalMaterialDictionary is null || mainMeshRendererAdditionalMaterialDictionary.Count <= 0)
        {
            return;
        }

        if (mainMeshRenderer == null)
        {
            GetMainMesh();
        }
        if (mainMeshRenderer == null)
        {
            return;
        }

        Material material = null;
        // The first recorded material with this path is taken. If the path was added more than
        // once, each call removes one.
        foreach (var item in mainMeshRendererAdditionalMaterialDictionary)
        {
            if (item.Value.Equals(materialPrefabPath))
            {
                material = item.Key;
                break;
            }
        }
        if (!material)
        {
            return;
        }

        bool isFind = false;
        Material[] mainMeshRendererMaterials = mainMeshRenderer.materials;
        // When the mesh no longer carries a material with this shader, only the stale entry is dropped.
        if (!Array.Exists(mainMeshRendererMaterials, item => material.shader.Equals(item.shader)))
        {
            mainMeshRendererAdditionalMaterialDictionary.Remove(material);
            return;
        }
        // The new array is one shorter. j lags i by one after the skipped slot.
        Material[] toMainMeshRendererMaterials = new Material[mainMeshRendererMaterials.Length - 1];
        for (int i = 0, j = 0; i < mainMeshRendererMaterials.Length; i++, j++)
        {
            // Only the first material with the matching shader is dropped, and it may be a
            // different instance than the one recorded. For example, [A, B(S), C] with shader S
            // becomes [A, C].
            if (!isFind && material.shader.Equals(mainMeshRendererMaterials[i].shader))
            {
                j--;
                isFind = true;
                continue;
            }
            toMainMeshRendererMaterials[j] = mainMeshRendererMaterials[i];
        }
        mainMeshRenderer.materials = toMainMeshRendererMaterials;
        // The record is removed together with the material.
        mainMeshRendererAdditionalMaterialDictionary.Remove(material);
    }
    #endregion

    #region 角色死亡回调接口
    protected override void OnDestroy()
    {
        // UI panels are hidden before the base teardown runs.
        ShowHideUIList(false);
        base.OnDestroy();
    }
    /// <summary>
    /// 角色死亡动画结束调用
    /// </summary>
    public virtual void DeathAnimationEnd()
    {
    }
    #endregion
}

/// <summary>
/// Serializable stat block. Unity serialization writes the fields directly and skips the setters,
/// so values set in the inspector are unclamped until assigned through a property.
/// </summary>
[Serializable]
public class CharacterDataClass
{
    /// <summary>
    /// 角色最大生命值
    /// </summary>
    [SerializeField]
    private float maxHP;
    public float MaxHP
    {
        get => maxHP;
        set
        {
            // Negative values become 0. Lowering MaxHP does not re-clamp HP or VirtualHP.
            if (value < 0f)
            {
                value = 0f;
            }
            maxHP = value;
        }
    }
    /// <summary>
    /// 角色当前生命值
    /// </summary>
    [SerializeField]
    private float characterHP;
    public float HP
    {
        get => characterHP;
        // Clamped against the current maxHP, so set MaxHP first. For example, with maxHP 100,
        // setting 130 gives 100 and -5 gives 0. With maxHP 0, HP is always 0.
        set => characterHP = Mathf.Clamp(value, 0f, maxHP);
    }
    /// <summary>
    /// 角色当前虚拟生命值
    /// </summary>
    [SerializeField]
    private float characterVirtualHP;
    public float VirtualHP
    {
        get => characterVirtualHP;
        // Bounded by MaxHP, the same as HP.
        set => characterVirtualHP = Mathf.Clamp(value, 0f, maxHP);
    }
    /// <summary>
    /// 角色攻击力
    /// </summary>
    [SerializeField]
    private float attackPower;
    public float AttackPower
    {
        get => attackPower;
        // Floored at 0.
        set => attackPower = Mathf.Max(0f, value);
    }
    /// <summary>
    /// 角色额外增加的攻击力百分比
    /// </summary>
    [SerializeField]
    private float additionalAttackPowerPercentage;
    public float AdditionalAttackPowerPercentage
    {
        get => additionalAttackPowerPercentage;
        // Floored at 1, not 0. For example, 0.5 becomes 1. The field starts at 0 until assigned
        // through the property.
        set => additionalAttackPowerPercentage = Mathf.Max(1f, value);
    }
    /// <summary>
    /// 角色暴击几率
    /// </summary>
    [SerializeField]
    private float critProbability;
    public float CritProbability
    {
        get => critProbability;
        // Bounded to 0..100. For example, 150 becomes 100.
        set => critProbability = Mathf.Clamp(value, 0f, 100f);
    }
    /// <summary>
    /// 角色护盾值
    /// </summary>
    [SerializeField]
    private float shieldValue;
    public float ShieldValue
    {
        get => shieldValue;
        // Floored at 0.
        set => shieldValue = Mathf.Max(0f, value);
    }
    /// <summary>
    /// 角色伤害减免百分比
    /// </summary>
    [SerializeField]
    private float damageReductionPercentage;
    public float DamageReductionPercentage
    {
        get => damageReductionPercentage;
        // Bounded to 0..100.
        set => damageReductionPercentage = Mathf.Clamp(value, 0f, 100f);
    }
    /// <summary>
    /// 角色攻击速度倍率
    /// </summary>
    [SerializeField]
    private float attackSpeedMultiple = 1f;
    /// <summary>
    /// Defaults to 1. The setter floors at 0, so a value of 0 is accepted.
    /// </summary>
    public float AttackSpeedMultiple
    {
        get => attackSpeedMultiple;
        set => attackSpeedMultiple = Mathf.Max(0f, value);
    }

    /// <summary>
    /// 当前可承受攻击数（即角色韧性）
    /// </summary>
    [SerializeField]
    private float maxToughness;
    public float MaxToughness
    {
        get => maxToughness;
        set
        {
            // Negative values become 0. Lowering this does not re-clamp Toughness.
            if (value < 0f)
            {
                value = 0f;
            }

            maxToughness = value;
        }
    }
    /// <summary>
    /// 当前可承受攻击数（即角色韧性）
    /// </summary>
    [SerializeField]
    private float toughness;
    public float Toughness
    {
        get => toughness;
        // Clamped against the current maxToughness, so set MaxToughness first. For example, with a
        // maximum of 3, setting 5 gives 3.
        set => toughness = Mathf.Clamp(value, 0, maxToughness);
    }

    /// <summary>
    /// 当前角色韧性恢复时间（即角色韧性恢复时间）
    /// </summary>
    [SerializeField]
    private float restoreToughnessTime;
    public float RestoreToughnessTime
    {
        get => restoreToughnessTime;
        set
        {
            // Negative values become 0.
            if (value < 0f)
            {
                value = 0f;
            }
            restoreToughnessTime = value;
        }
    }

    /// <summary>
    /// 当前角色韧性恢复时间内即可恢复韧性值
    /// </summary>
    [SerializeField]
    private float restoreToughnessValue;
    public float RestoreToughnessValue
    {
        get => restoreToughnessValue;
        set
        {
            // Negative values become 0.
            if (value < 0f)
            {
                value = 0f;
            }
            restoreToughnessValue = value;
        }
    }

    /// <summary>
    /// 受伤等级
    /// 用于取消不相同等级技的冲突
    /// </summary>
    [SerializeField]
    private float beHurtLevel;
    public float BeHurtLevel
    {
        get => beHurtLevel;
        set
        {
            // Floored at 1. The field itself starts at 0, so reading before any assignment through
            // this setter can return less than 1.
            if (value < 1f)
            {
                value = 1f;
            }
            beHurtLevel = value;
        }
    }
}
