/*
 * Runs one pooled effect object. On enable it gathers its particle systems, trail and line
 * renderers, colliders and rigidbody, resets them and starts a clock. Each Update advances that
 * clock by scaled time and turns it into fixed-step frames. It then fires frame-keyed actions,
 * sets particle speed and scrolls trail materials. Through PushPool it goes back to the pool once
 * its particles stop or a frame limit passes. InitialEffect clears all callbacks, so they are
 * registered after it; it sets owner, speed and damage and can restore a snapshot from
 * EffectSaveFileData, while time stops push and pop saved state.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using static ToolExpand.TimeExpand;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 特效物体类
/// </summary>
public class EffectController : ObjectController
{
    /// <summary>
    /// 攻击力量
    /// </summary>
    [HideInInspector]
    public Vector3 AttackForce { get; protected set; } = Vector3.negativeInfinity;
    /// <summary>
    /// 物体渲染器组件集合
    /// </summary>
    protected List<TrailRenderer> trailRenderers;
    /// <summary>
    /// 轨迹渲染器控制参数名称
    /// </summary>
    private string controlShaderPropertyName = "_MoveToMaterialUV";
    /// <summary>
    /// 轨迹渲染器材质数据集合
    /// </summary>
    protected List<TrailMaterialData> trailMaterialDatas;
    /// <summary>
    /// 线性渲染器集合
    /// </summary>
    protected List<LineRenderer> lineRenderers;
    /// <summary>
    /// 特效停播回调方法
    /// </summary>
    protected UnityAction stopCallBack;
    /// <summary>
    /// 碰撞体集合
    /// </summary>
    protected List<Collider> colliders;
    /// <summary>
    /// 是否开始播放
    /// </summary>
    protected bool startPlay = false;
    /// <summary>
    /// 是否攻击附加力量
    /// </summary>
    protected bool isAttackAddForce = true;
    /// <summary>
    /// 事件帧委托字典
    /// </summary>
    protected Dictionary<int, UnityAction> eventActionDictionary;
    /// <summary>
    /// 播放帧数
    /// </summary>
    protected int playingFrame = 0;
    /// <summary>
    /// 默认最大存在帧数
    /// </summary>
    protected const float AllowExistTime = 250;
    /// <summary>
    /// 最大存在帧数，250*0.02秒等于5秒
    /// </summary>
    protected float allowExistTime = AllowExistTime;
    /// <summary>
    /// 播放速度
    /// </summary>
    protected float playSpeed = 0;
    /// <summary>
    /// 是否触发销毁
    /// </summary>
    public bool IsTriggerDisappear { get; protected set; }
    /// <summary>
    /// 是否触发停留伤害
    /// </summary>
    protected bool isTriggerStayHurt = false;
    /// <summary>
    /// 是否强制播放被击动画
    /// </summary>
    protected bool isMandatoryPlayBeHurtAnimation = false;
    /// <summary>
    /// 震动偏移值
    /// </summary>
    protected Vector3 cameraShakeStrength = Vector3.negativeInfinity;
    /// <summary>
    /// 更新回调方法
    /// </summary>
    protected UnityAction updateCallBack;
    /// <summary>
    /// 碰撞进入方法字典 帧事件需要使用
    /// </summary>
    protected Dictionary<string, UnityAction<Collision>> onCollisionEnterKeyDictionary;
    /// <summary>
    /// 碰撞停留方法字典
    /// </summary>
    protected Dictionary<string, UnityAction<Collision>> onCollisionStayKeyDictionary;
    /// <summary>
    /// 碰撞离开方法字典
    /// </summary>
    protected Dictionary<string, UnityAction<Collision>> onCollisionExitKeyDictionary;
    /// <summary>
    /// 触发进入方法字典
    /// </summary>
    protected Dictionary<string, UnityAction<Collider>> onTriggerEnterKeyDictionary;
    /// <summary>
    /// 触发停留方法字典
    /// </summary>
    protected Dictionary<string, UnityAction<Collider>> onTriggerStayKeyDictionary;
    /// <summary>
    /// 触发离开方法字典
    /// </summary>
    protected Dictionary<string, UnityAction<Collider>> onTriggerExitKeyDictionary;
    /// <summary>
    /// 震屏时间
    /// </summary>
    protected float cameraShakeTime = 0;
    /// <summary>
    /// 攻击命中造成的眩晕时间
    /// </summary>
    protected float hitDizzyTime = 0;
    /// <summary>
    /// 是否暴击
    /// </summary>
    protected bool isCrit = false;
    /// <summary>
    /// 伤害力度
    /// </summary>
    protected float hurtLevel = 1;
    /// <summary>
    /// 伤害数值
    /// </summary>
    protected float hurtValue = 0;
    /// <summary>
    /// 伤害韧性数值
    /// </summary>
    protected float hurtToughnessValue = 0;
    protected bool isNeedHitGoundWallEffect = true;
    protected string hitEffectPrefabPath = string.Empty;
    protected string hitSoundPrefabPath = string.Empty;
    /// <summary>
    /// 攻击特效的攻击Transform组件引用
    /// </summary>
    protected Transform attackTransform;
    /// <summary>
    /// 攻击击杀时候停顿时间
    /// </summary>
    protected bool isAttackDeathStopTime = false;
    /// <summary>
    /// 伤害开始方法
    /// </summary>
    protected UnityAction<CharacterController> hurtStartCallBack;
    /// <summary>
    /// 伤害结束方法
    /// </summary>
    protected UnityAction<CharacterController> hurtEndCallBack;

    /// <summary>
    /// Seconds of play time, already multiplied by the object time scale, accumulated by Update;
    /// playingFrame is derived from it, and snapshots save and restore it so a reloaded effect
    /// resumes at the same frame.
    /// </summary>
    float totalDeltaTime = 0;
    /// <summary>
    /// 攻击击飞力量
    /// </summary>
    protected float attackBeAddForce = 0;
    /// <summary>
    /// IK动画方法
    /// </summary>
    protected UnityAction<int, EffectController> IKAnimation;
    /// <summary>
    /// 游戏物体时间缩放控制
    /// </summary>
    protected IObjectTimeScaleExpand objectTimeScaleController;
    /// <summary>
    /// 拥有者角色控制器
    /// </summary>
    [HideInInspector]
    public CharacterController OwnerController { get; protected set; }
    /// <summary>
    /// 碰撞体集合
    /// </summary>
    [HideInInspector]
    public List<Collider> Colliders
    {
        get
        {
            // Fills the shared colliders field on first read, so the property works even before
            // OnEnable has run; OnEnable and OpenClosedCollider use the same lazy fill.
            if (colliders == null)
            {
                colliders = ToolExpand.GetAllComponents<Collider>(transform);
            }
            return colliders;
        }
    }
    /// <summary>
    /// 当前特效文件保存数据
    /// </summary>
    [HideInInspector]
    public EffectSaveFileDataClass EffectSaveFileData
    {
        get
        {
            // Builds a fresh snapshot on every read, capturing transform, speed, clock and play
            // flag; InitialEffect takes such an object back to resume the effect where it was.
            EffectSaveFileDataClass effectSaveFileData = new EffectSaveFileDataClass()
            {
                ResourcePrefabPath = ResourcePrefabPath,
                EffectTransformPosition = transform.position,
                EffectTransformQuaternion = transform.rotation,
                PlaySpeed = playSpeed,
                HitDizzyTime = hitDizzyTime,
                PlayingFrame = playingFrame,
                TotalDeltaTime = totalDeltaTime,
                StartPlay = startPlay
            };
            // One particle time per system, in list order; InitialEffect reads the saved list by
            // the same index, so the order of ParticleSystemList has to match between save and
            // restore.
            if (ParticleSystemList != null)
            {
                effectSaveFileData.SimulateTimeList = new List<float>();
                for (int i = 0; i < ParticleSystemList.Count; i++)
                {
                    effectSaveFileData.SimulateTimeList.Add(ParticleSystemList[i].time);
                }
            }
            // Rigidbody state is recorded only when a rigidbody is present, and InitialEffect
            // applies it back only when given a real snapshot.
            if (rb)
            {
                effectSaveFileData.RbConstraints = rb.constraints;
                effectSaveFileData.RigidbodyUseGravity = rb.useGravity;
                effectSaveFileData.RigidbodyVelocity = rb.velocity;
            }
            // Reads the field rather than the Colliders property, so if colliders were never
            // gathered CollidersEnabled stays unset and a restore leaves colliders as they are.
            if (colliders != null)
            {
                effectSaveFileData.CollidersEnabled = new bool[colliders.Count];
                for (int i = 0; i < colliders.Count; i++)
                {
                    effectSaveFileData.CollidersEnabled[i] = colliders[i].enabled;
                }
            }
            return effectSaveFileData;
        }
    }
    /// <summary>
    /// 粒子系统集合
    /// </summary>
    [HideInInspector]
    public List<ParticleSystem> ParticleSystemList { get; protected set; }

    /// <summary>
    /// Runs on each activation, including reuse from the pool. Component lists are gathered only
    /// while still null, so later activations reuse the first lists and only reset their state.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (ParticleSystemList == null)
        {
            ParticleSystemList = ToolExpand.GetAllComponents<ParticleSystem>(transform);
        }
        if (trailRenderers == null)
        {
            // Trail data is built only on the first activation; later activations keep the same
            // TrailMaterialData entries and their accumulated MoveValue.
            trailRenderers = ToolExpand.GetAllComponents<TrailRenderer>(transform);//索引该特效所包含的拖尾渲染器
            if (trailRenderers != null && trailRenderers.Count > 0)//如果特效上有轨迹渲染器
            {
                trailMaterialDatas = new List<TrailMaterialData>();//创建新的轨迹渲染器材质数据集合
                foreach (TrailRenderer trailRenderer in trailRenderers)//遍历轨迹渲染器集合
                {
                    if (trailRenderer != null)//如果轨迹渲染器组件有效
                    {
                        // Reading TrailRenderer.material gives this renderer its own material
                        // instance in Unity, so the scroll value written in Update affects only
                        // this trail.
                        Material material = trailRenderer.material;//获取轨迹渲染器材质
                        if (material)//如果轨迹渲染器材质有效
                        {
                            // Trails without a material get no entry, so Update never scrolls
                            // them.
                            trailMaterialDatas.Add(new TrailMaterialData
                            {
                                TrailPosition = trailRenderer.transform.position,//设置当前轨迹渲染器的位置
                                TrailRendererComponent = trailRenderer,//设置当前轨迹渲染器组件
                                UVTiling = material.mainTextureScale,//设置当前轨迹渲染的UV单元大小
                                MoveValue = 0,//设置移动值
                            });
                        }
                    }
                }
            }
        }

        // Clearing drops trail points left from the previous use, so a reused effect does not draw
        // a streak from its old position.
        TrailRenderersClear();
        if (lineRenderers == null)
        {
            lineRenderers = ToolExpand.GetAllComponents<LineRenderer>(transform);
        }
        if (lineRenderers != null)
        {
            for (int i = 0; i < lineRenderers.Count; i++)
            {
                // A position count of zero hides each line until LineRenderersSetPositions
                // supplies points.
                lineRenderers[i].positionCount = 0;
            }
        }
        if (colliders == null)
        {
            colliders = ToolExpand.GetAllComponents<Collider>(transform);
        }
        // Starts with colliders off and set as triggers; because the close branch also sets
        // AttackForce to zero and the shake strength to negativeInfinity, every activation forgets
        // the force and shake of the previous use.
        OpenClosedCollider(false, true);
        if (!rb)
        {
            rb = GetComponent<Rigidbody>();
        }
        if (rb)
        {
            // Clears motion left over from the last use before the pooled object plays again.
            rb.velocity = Vector3.zero;
        }
        // Restarting the clock and frame here makes event keys count from this activation;
        // InitialEffect may then overwrite both from a snapshot.
        totalDeltaTime = 0;
        playingFrame = 0;
        startPlay = true;
    }
    
    protected virtual void Start()
    {
    }
    
    /// <summary>
    /// Does nothing until startPlay is set by OnEnable or by a time restore; a time stop with scale
    /// zero or below clears it, freezing the clock, events, particle speed updates and the lifetime
    /// check.
    /// </summary>
    protected virtual void Update()
    {
        if (!startPlay)
        {
            return;
        }
        if (eventActionDictionary != null)
        {
            // Picks the first entry, in dictionary enumeration order, whose frame has been
            // reached; only one entry fires per Update. Example: keys 3 and 5 both due at frame 6
            // fire in two successive Updates.
            int removeKey = -1;
            UnityAction removeValue = null;
            foreach (KeyValuePair<int, UnityAction> item in eventActionDictionary)
            {
                // Uses less-or-equal rather than equality, so a frame skipped by a large time step
                // still fires later instead of being passed over.
                if (item.Key <= playingFrame)
                {
                    removeKey = item.Key;
                    removeValue = item.Value;
                    break;
                }
            }
            if (removeValue != null)
            {
                removeValue.Invoke();
                // The invoked action can reach PushPool, whose ResetEffect sets
                // eventActionDictionary to null, so the removal goes through a null check.
                eventActionDictionary?.Remove(removeKey);
            }
        }
        // When a time scale controller is set its scale slows or pauses the clock. Example: scale
        // 0.5 with a 0.02-second render frame adds 0.01 seconds.
        totalDeltaTime += Time.deltaTime * (objectTimeScaleController != null ? objectTimeScaleController.objectTimeScale : 1);
        // Frames are counted in fixed-step units whatever the render rate. Example: totalDeltaTime
        // 0.513 with Time.fixedDeltaTime 0.02 gives 25.65, rounded to frame 26.
        playingFrame = Mathf.RoundToInt(totalDeltaTime / Time.fixedDeltaTime);
        if (ParticleSystemList != null)
        {
            bool isPlaying = false;
            // Every system gets the same speed: playSpeed, multiplied by the controller's scale
            // when a controller is set; a speed of 0 leaves the particles frozen in place.
            float finalPlaySpeed = playSpeed;
            for (int i = 0; i < ParticleSystemList.Count; i++)
            {
                ParticleSystem.MainModule particleSystemMain = ParticleSystemList[i].main;
                if (objectTimeScaleController != null)
                {
                    finalPlaySpeed = playSpeed * objectTimeScaleController.objectTimeScale;
                }
                particleSystemMain.simulationSpeed = finalPlaySpeed;
                if (ParticleSystemList[i].isPlaying)
                {
                    isPlaying = true;
                }
            }
            // The effect counts as finished once no system reports isPlaying, which includes an
            // empty list; effects without a ResourcePrefabPath are not ended here and rely on the
            // lifetime limit.
            if (!isPlaying && !string.IsNullOrEmpty(ResourcePrefabPath))
            {
                PushPool();
            }
        }
        // Writes each trail's accumulated travel distance, scaled by its texture tiling, into the
        // material's control property whenever its transform has moved since the last Update.
        if (trailMaterialDatas != null && trailMaterialDatas.Count > 0)//如果轨迹渲染器材质集合中有元素
        {
            foreach (TrailMaterialData trailMaterialData in trailMaterialDatas)//遍历轨迹渲染器材质集合
            {
                if (trailMaterialData != null)//如果轨迹渲染器组件有效
                {
                    if (trailMaterialData.TrailRendererComponent)//如果轨迹渲染器组件有效
                    {
                        Vector3 currentPosition = trailMaterialData.TrailRendererComponent.transform.position;//获取所用组件位置
                        if (currentPosition != trailMaterialData.TrailPosition)//如果组件位置发生变化
                        {
                            float distance = Vector3.Distance(currentPosition, trailMaterialData.TrailPosition);//计算轨迹渲染器组件和记录点间的距离
                            trailMaterialData.TrailPosition = currentPosition;//更新轨迹渲染器组件的数据位置
                            if (trailMaterialData.TrailRendererComponent.material)//如果轨迹渲染器材质有效
                            {
                                // Distance is scaled by the horizontal tiling and wrapped back
                                // toward 0..1. Example: tiling 4 and a move of 0.3 adds 1.2; from
                                // 0 that gives 1.2, stored as 0.2. A value of exactly 1 stays 1,
                                // since the test is strictly greater.
                                trailMaterialData.MoveValue += distance * trailMaterialData.UVTiling.x;//计算移动值
                                if (trailMaterialData.MoveValue > 1)//如果移动值超过最大限度
                                {
                                    trailMaterialData.MoveValue = trailMaterialData.MoveValue % 1;//移动值等于当前移动值对1取余
                                }
                                // The property name is fixed by controlShaderPropertyName, so the
                                // trail material's shader needs a float of that name for the value
                                // to have any effect.
                                trailMaterialData.TrailRendererComponent.material.SetFloat(controlShaderPropertyName, trailMaterialData.MoveValue);//设置轨迹渲染器材质的控制参数值
                            }
                        }
                    }
                }
            }
        }
        // allowExistTime is measured in fixed frames: the default 250 ends the effect at frame
        // 250, any value of -1 or lower disables the limit, and a value above -1 but not above 0
        // ends it on the first Update.
        if (allowExistTime > -1 && playingFrame >= allowExistTime)
        {
            PushPool();
        }
        // Runs last; if PushPool ran earlier in this Update, ResetEffect has already set this
        // callback to null, so it is skipped for that frame.
        updateCallBack?.Invoke();
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnAnimatorIK(int layerIndex)
    {
        // Passes Unity's IK layer index and this effect to the handler; ResetEffect clears the
        // handler, so it is set again after InitialEffect.
        IKAnimation?.Invoke(layerIndex, this);
    }

    /// <summary>
    /// 初始化特效
    /// </summary>
    /// <param name="PrefabPath"> 资源路径 </param>
    /// <param name="effectSaveFileData"> 特效保存文件数据 </param>
    public virtual void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null)
    {
        // The owner is also used as the time scale source, so the owner's objectTimeScale drives
        // this effect's clock and particle speed until SetObjectTimeScaleController replaces it.
        OwnerController = ownerController;
        objectTimeScaleController = ownerController;
        bool isOrigin = false;
        // With no snapshot a default is built with speed 1, zero time, and HurtValue -1 as a
        // marker to take damage from the owner; isOrigin then skips restoring rigidbody and
        // collider state.
        if (effectSaveFileData == null)
        {
            effectSaveFileData = new EffectSaveFileDataClass()
            {
                ResourcePrefabPath = PrefabPath,
                PlaySpeed = 1,
                HitDizzyTime = 0,
                HurtValue = -1,
                IsCrit = false,
                PlayingFrame = 0,
                TotalDeltaTime = 0
            };
            isOrigin = true;
        }
        // Clears every callback and event dictionary before the new settings are applied, so
        // callbacks registered before this call are lost.
        ResetEffect();
        ResourcePrefabPath = effectSaveFileData.ResourcePrefabPath;
        playSpeed = effectSaveFileData.PlaySpeed;
        hitDizzyTime = effectSaveFileData.HitDizzyTime != 0 ? effectSaveFileData.HitDizzyTime : 0;
        isCrit = effectSaveFileData.IsCrit;
        attackBeAddForce = 0;
        isAttackDeathStopTime = false;
        // A non-negative saved value wins; otherwise the owner's AttackPower is used, and with no
        // owner or character data hurtValue keeps whatever it held before, including from an
        // earlier pooled use.
        if (effectSaveFileData.HurtValue >= 0)
        {
            hurtValue = effectSaveFileData.HurtValue;
        }
        else if (ownerController && ownerController.CharacterData != null)
        {
            hurtValue = ownerController.CharacterData.AttackPower;
        }
        hurtToughnessValue = effectSaveFileData.HurtToughnessValue;
        totalDeltaTime = effectSaveFileData.TotalDeltaTime;
        playingFrame = effectSaveFileData.PlayingFrame;
        if (ParticleSystemList != null)
        {
            bool isStartSimulate = false;
            // A null or empty time list restarts every system from zero; otherwise each system is
            // advanced to its saved time, so the list has to hold at least one entry per system.
            if (effectSaveFileData.SimulateTimeList == null || effectSaveFileData.SimulateTimeList.Count <= 0)
            {
                isStartSimulate = true;
            }
            for (int i = 0; i < ParticleSystemList.Count; i++)
            {
                // Simulate with restart true resets the system and advances it to the given time
                // without its children, and Play then continues from that point.
                ParticleSystemList[i].Simulate(isStartSimulate ? 0 : effectSaveFileData.SimulateTimeList[i], false, true);
                ParticleSystemList[i].Play();
            }
        }
        // Only a real snapshot carries rigidbody and collider state; a fresh start keeps the state
        // OnEnable set up.
        if (!isOrigin)
        {
            if (rb)
            {
                rb.constraints = effectSaveFileData.RbConstraints;
                rb.useGravity = effectSaveFileData.RigidbodyUseGravity;
                rb.velocity = effectSaveFileData.RigidbodyVelocity;
            }
            if (effectSaveFileData.CollidersEnabled != null && colliders != null)
            {
                // Stops at the shorter of the two lists, so a prefab with more or fewer colliders
                // than at save time still restores the overlapping part.
                for (int i = 0; i < effectSaveFileData.CollidersEnabled.Length && i < colliders.Count; i++)
                {
                    colliders[i].enabled = effectSaveFileData.CollidersEnabled[i];
                }
            }
        }
    }

    /// <summary>
    /// 设置事件帧委托字典
    /// </summary>
    /// <param name="eventActionDictionary"> 事件帧委托字典 </param>
    public void SetEventActionDictionary(Dictionary<int, UnityAction> eventActionDictionary)
    {
        // Stores the caller's dictionary by reference, so it is the one Update removes fired
        // entries from.
        this.eventActionDictionary = eventActionDictionary;
    }

    /// <summary>
    /// 设置最大存在时间
    /// </summary>
    /// <param name="allowExistTime"> 最大存在时间 </param>
    public void SetAllowExistTime(float allowExistTime)
    {
        // Takes seconds and stores fixed frames by dividing by 0.02: 2 seconds becomes 100 frames.
        // Zero and negative inputs are stored unchanged, so -1 disables the limit and 0 ends the
        // effect on the next Update.
        this.allowExistTime = allowExistTime > 0 ? allowExistTime / 0.02f : allowExistTime;
    }

    /// <summary>
    /// 设置播放停止回调
    /// </summary>
    /// <param name="stopCallBack"> 回调方法 </param>
    public void SetStopCallBack(UnityAction stopCallBack)
    {
        // Replaces any earlier stop callback, whereas AddStopCallBackAction chains onto it;
        // PushPool invokes the result once and then clears it.
        this.stopCallBack = stopCallBack;
    }

    /// <summary>
    /// 添加播放停止回调
    /// </summary>
    /// <param name="stopCallBack"> 回调方法 </param>
    public void AddStopCallBackAction(UnityAction stopCallBack)
    {
        this.stopCallBack += stopCallBack;
    }

    /// <summary>
    /// 设置是否触发销毁
    /// </summary>
    /// <param name="isTriggerDisappear"> 是否触发销毁 </param>
    public void SetIsTriggerDisappear(bool isTriggerDisappear)
    {
        IsTriggerDisappear = isTriggerDisappear;
    }

    /// <summary>
    /// 设置攻击类型为停留伤害
    /// </summary>
    /// <param name="isTriggerStayHurt"> 是否触发停留伤害 </param>
    public void SetIsTriggerStayHurt(bool isTriggerStayHurt)
    {
        this.isTriggerStayHurt = isTriggerStayHurt;
    }

    /// <summary>
    /// 设置攻击力量
    /// </summary>
    /// <param name="attackForce"> 攻击力量 </param>
    public void SetAttackForce(Vector3 attackForce)
    {
        // Stored as given; OpenClosedCollider falls back to this value when it is opened without a
        // usable force.
        AttackForce = attackForce;
    }

    /// <summary>
    /// 设置是否攻击附加力量
    /// </summary>
    /// <param name="isAttackAddForce"> 是否攻击附加力量 </param>
    public void SetIsAttackAddForce(bool isAttackAddForce)
    {
        this.isAttackAddForce = isAttackAddForce;
    }

    /// <summary>
    /// 设置更新方法回调
    /// </summary>
    /// <param name="updateCallBack"> 回调方法 </param>
    public void SetUpdateCallBack(UnityAction updateCallBack)
    {
        this.updateCallBack = updateCallBack;
    }

    /// <summary>
    /// 设置震屏数值
    /// </summary>
    /// <param name="cameraShakeTime"> 震屏时间 </param>
    /// <param name="cameraShakeStrength"> 震屏力度 </param>
    public void SetCameraShakeValue(float cameraShakeTime, Vector3 cameraShakeStrength)
    {
        this.cameraShakeTime = cameraShakeTime;
        this.cameraShakeStrength = cameraShakeStrength;
    }

    /// <summary>
    /// 设置播放速度
    /// </summary>
    /// <param name="playSpeed"> 播放速度 </param>
    public void SetPlaySpeed(float playSpeed)
    {
        // Takes effect on the next Update, which rewrites every particle system's simulation speed
        // from this value.
        this.playSpeed = playSpeed;
    }

    /// <summary>
    /// 设置命中眩晕时间
    /// </summary>
    /// <param name="hitDizzyTime"> 命中眩晕时间 </param>
    public void SetHitDizzyTime(float hitDizzyTime)
    {
        this.hitDizzyTime = hitDizzyTime;
    }

    /// <summary>
    /// 设置是否暴击
    /// </summary>
    /// <param name="isCrit"> 是否暴击 </param>
    public void SetIsCrit(bool isCrit)
    {
        this.isCrit = isCrit;
    }

    /// <summary>
    /// 设置命中伤害数值
    /// </summary>
    /// <param name="hurtValue"> 伤害数值 </param>
    public void SetHurtValue(float hurtValue)
    {
        // Overrides the value InitialEffect took from the snapshot or owner, so it only holds when
        // called after InitialEffect.
        this.hurtValue = hurtValue;
    }

    /// <summary>
    /// 设置命中伤害等级
    /// </summary>
    /// <param name="hurtLevel"> 伤害等级 </param>
    public void SetHurtLevel(float hurtLevel)
    {
        this.hurtLevel = hurtLevel;
    }

    /// <summary>
    /// 设置命中伤害韧性数值
    /// </summary>
    /// <param name="hurtToughnessValue"> 伤害韧性数值 </param>
    public void SetHurtToughnessValue(float hurtToughnessValue)
    {
        this.hurtToughnessValue = hurtToughnessValue;
    }

    /// <summary>
    /// 设置是否需要地面墙壁特效
    /// </summary>
    /// <param name="isNeedHitGoundWallEffect"> 是否需要地面墙壁特效 </param>
    public void SetIsNeedHitGoundWallEffect(bool isNeedHitGoundWallEffect)
    {
        this.isNeedHitGoundWallEffect = isNeedHitGoundWallEffect;
    }

    /// <summary>
    /// 设置命中攻击特效路径
    /// </summary>
    /// <param name="hitEffectPrefabPath"> 命中攻击特效路径 </param>
    public void SetHitEffectPrefabPath(string hitEffectPrefabPath)
    {
        this.hitEffectPrefabPath = hitEffectPrefabPath;
    }

    /// <summary>
    /// 设置命中攻击声效路径
    /// </summary>
    /// <param name="hitSoundPrefabPath"> 命中攻击声效路径 </param>
    public void SetHitSoundPrefabPath(string hitSoundPrefabPath)
    {
        this.hitSoundPrefabPath = hitSoundPrefabPath;
    }

    /// <summary>
    /// 设置是否强制播放被击动画
    /// </summary>
    /// <param name="isMandatoryPlayBeHurtAnimation"> 是否强制播放被击动画 </param>
    public void SetIsMandatoryPlayBeHurtAnimation(bool isMandatoryPlayBeHurtAnimation)
    {
        this.isMandatoryPlayBeHurtAnimation = isMandatoryPlayBeHurtAnimation;
    }

    /// <summary>
    /// 设置攻击物体Transform组件引用
    /// </summary>
    /// <param name="attackTransform"> 攻击物体Transform组件引用 </param>
    public void SetAttackTransform(Transform attackTransform)
    {
        this.attackTransform = attackTransform;
    }

    /// <summary>
    /// 设置是否攻击击杀时候停顿时间
    /// </summary>
    /// <param name="isAttackDeathStopTime"> 是否攻击击杀时候停顿时间 </param>
    public void SetIsAttackDeathStopTime(bool isAttackDeathStopTime)
    {
        this.isAttackDeathStopTime = isAttackDeathStopTime;
    }

    /// <summary>
    /// 设置伤害开始委托方法
    /// </summary>
    /// <param name="hurtStartCallBack"> 伤害开始委托方法 </param>
    public void SetHurtStartCallBack(UnityAction<CharacterController> hurtStartCallBack)
    {
        this.hurtStartCallBack = hurtStartCallBack;
    }

    /// <summary>
    /// 设置伤害结束委托方法
    /// </summary>
    /// <param name="hurtEndCallBack"> 伤害结束委托方法 </param>
    public void SetHurtEndCallBack(UnityAction<CharacterController> hurtEndCallBack)
    {
        this.hurtEndCallBack = hurtEndCallBack;
    }

    /// <summary>
    /// 设置攻击击飞威力
    /// </summary>
    /// <param name="attackBeAddForce"> 攻击击飞威力 </param>
    public void SetAttackBeAddForce(float attackBeAddForce)
    {
        this.attackBeAddForce = attackBeAddForce;
    }

    /// <summary>
    /// 设置IK动画方法
    /// </summary>
    /// <param name="IKAnimation"> IK动画方法 </param>
    public void SetIKAnimation(UnityAction<int, EffectController> IKAnimation)
    {
        this.IKAnimation = IKAnimation;
    }

    /// <summary>
    /// 设置拥有者控制器
    /// </summary>
    /// <param name="ownerController"> 拥有者控制器 </param>
    public void SetOwnerController(CharacterController ownerController)
    {
        OwnerController = ownerController;
    }

    /// <summary>
    /// 修改游戏物体时间缩放控制
    /// </summary>
    /// <param name="objectTimeScaleController"> 游戏物体时间缩放控制 </param>
    public void SetObjectTimeScaleController(IObjectTimeScaleExpand objectTimeScaleController)
    {
        // Replaces the owner that InitialEffect set as the time scale source; with null, Update
        // runs the clock at scale 1.
        this.objectTimeScaleController = objectTimeScaleController;
    }

    /// <summary>
    /// 线性渲染器设置位置
    /// </summary>
    /// <param name="positions"> 位置集合 </param>
    public void LineRenderersSetPositions(Vector3[] positions)
    {
        if (lineRenderers == null)
        {
            return;
        }
        // Every line renderer receives the same point array; before OnEnable has gathered the
        // renderers the call does nothing.
        for (int i = 0; i < lineRenderers.Count; i++)
        {
            lineRenderers[i].positionCount = positions.Length;
            lineRenderers[i].SetPositions(positions);
        }
    }

    /// <summary>
    /// 清空轨迹渲染器
    /// </summary>
    public void TrailRenderersClear()
    {
        if (trailRenderers == null)
        {
            return;
        }
        for (int i = 0; i < trailRenderers.Count; i++)
        {
            // Removes the points drawn so far from each trail.
            trailRenderers[i].Clear();
        }
    }

    /// <summary>
    /// 开关游戏物体碰撞体
    /// </summary>
    /// <param name="isOpen"> 开关 </param>
    /// <param name="isAttackAddForce"> 是否攻击附加力 </param>
    /// <param name="attackForce"> 攻击附加力 </param>
    /// <param name="cameraShakeTime"> 镜头震动时间 </param>
    /// <param name="cameraShakeStrength"> 镜头震动力度 </param>
    /// <param name="isTrigger"> 是否为触发器 </param>
    public virtual void OpenClosedCollider(bool isOpen = true, bool isAttackAddForce = true, Vector3 attackForce = default, float cameraShakeTime = 0, Vector3 cameraShakeStrength = default, bool isTrigger = true)
    {
        // Fills colliders lazily, like the Colliders property, so the method works before
        // OnEnable.
        if (colliders == null)
        {
            colliders = ToolExpand.GetAllComponents<Collider>(transform);
        }
        if (colliders != null)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                colliders[i].enabled = isOpen;
                // isTrigger is written on both open and close, so the default true turns every
                // collider into a trigger unless false is passed.
                colliders[i].isTrigger = isTrigger;
            }
            if (isOpen)
            {
                SetIsAttackAddForce(isAttackAddForce);//设置攻击附加力量
                // If force is enabled and a real non-zero force is passed, that force is used. Otherwise
                // the previously stored AttackForce is used. When neither exists the force is
                // zero. Vector3.negativeInfinity marks an unset force.
                SetAttackForce(isAttackAddForce && !attackForce.Equals(Vector3.negativeInfinity) && attackForce != Vector3.zero ? attackForce : !AttackForce.Equals(Vector3.negativeInfinity) ? AttackForce : Vector3.zero);
                // Shake strength is kept only when a positive shake time is given; otherwise it is
                // stored as negativeInfinity, the unset marker.
                SetCameraShakeValue(cameraShakeTime, cameraShakeTime > 0 ? cameraShakeStrength : Vector3.negativeInfinity);//设置震屏数值
            }
            else
            {
                // Closing clears force and shake; since AttackForce becomes zero rather than
                // negativeInfinity, a later open without a force yields zero, not a force set
                // before the close.
                SetIsAttackAddForce(false);//设置攻击附加力量
                SetAttackForce(Vector3.zero);
                SetCameraShakeValue(0, Vector3.negativeInfinity);//设置震屏数值
            }
        }
    }

    /// <summary>
    /// 添加推力
    /// </summary>
    /// <param name="force"> 力 </param>
    public virtual void AddForce(Vector3 force)
    {
        // Looks up the rigidbody lazily; without one the force is ignored.
        if (!rb)
        {
            rb = GetComponent<Rigidbody>();
        }
        if (rb)
        {
            // Impulse mode changes velocity at once, scaled by the body's mass.
            rb.AddForce(force, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// 添加事件帧委托方法
    /// </summary>
    /// <param name="actionFrame"> 事件帧 </param>
    /// <param name="eventAction"> 事件委托方法 </param>
    public virtual void AddEventAction(int actionFrame, UnityAction eventAction)
    {
        if (eventActionDictionary == null)
        {
            eventActionDictionary = new Dictionary<int, UnityAction>();
        }
        // A second action on the same frame is chained onto the first, so both run when that frame
        // fires.
        if (eventActionDictionary.ContainsKey(actionFrame))
        {
            eventActionDictionary[actionFrame] += eventAction;
        }
        else
        {
            eventActionDictionary.Add(actionFrame, eventAction);
        }
    }

    /// <summary>
    /// 更换事件帧委托方法
    /// </summary>
    /// <param name="actionFrame"> 事件帧 </param>
    /// <param name="eventAction"> 事件委托方法 </param>
    public virtual void ReplaceEventAction(int actionFrame, UnityAction eventAction)
    {
        // With no dictionary the action is simply added; with a dictionary only an existing frame
        // is replaced, and a frame not yet present stays unregistered.
        if (eventActionDictionary == null)
        {
            AddEventAction(actionFrame, eventAction);
        }

        if (eventActionDictionary.ContainsKey(actionFrame))
        {
            eventActionDictionary[actionFrame] = eventAction;
        }
    }
    /// <summary>
    /// 删除事件帧委托方法
    /// </summary>
    /// <param name="actionFrame"> 事件帧 </param>
    public virtual void RemoveEventAction(int actionFrame)
    {
        if (eventActionDictionary == null)
        {
            return;
        }
        // Removing a frame that is not registered does nothing.
        if (eventActionDictionary.ContainsKey(actionFrame))
        {
            eventActionDictionary.Remove(actionFrame);
        }
    }

    /// <summary>
    /// 清除事件帧委托方法集合
    /// </summary>
    public virtual void ClearEventActionDictionary()
    {
        // Empties the dictionary but keeps the object, unlike ResetEffect, which drops it.
        eventActionDictionary?.Clear();
    }

    /// <summary>
    /// 推入对象池
    /// </summary>
    public virtual void PushPool()
    {
        // StopEffect halts visuals and colliders first, the stop callback runs next, and
        // ResetEffect then clears it so a second PushPool does not fire it again.
        StopEffect();
        stopCallBack?.Invoke();
        ResetEffect();
        // Without a pool path the object is only deactivated and nothing is handed to the pool.
        if (string.IsNullOrEmpty(ResourcePrefabPath))
        {
            gameObject.SetActive(false);
            return;
        }
        if (OwnerController)
        {
            // Removes the effect from its owner's list of live effects and drops the entry
            // SaveEffect added, before the object goes back to the pool under its prefab path.
            if (OwnerController.ExistCreateEffectList != null && OwnerController.ExistCreateEffectList.Contains(this))
            {
                OwnerController.ExistCreateEffectList.Remove(this);
            }
        }
        BaseSingleManage<EffectManage>.Instance.RemoveEffectSaveFileDataDictionaryItem(this);
        BaseSingleManage<PoolManage>.Instance.Push(ResourcePrefabPath, gameObject);
    }

    /// <summary>
    /// 碰撞进入
    /// </summary>
    /// <param name="collision"> 碰撞信息 </param>
    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (onCollisionEnterKeyDictionary != null)
        {
            // Every keyed callback receives the same collision. A callback may call PushPool,
            // because ResetEffect only sets the field to null and leaves the dictionary being
            // looped over unchanged; adding or removing keys during the loop makes Dictionary
            // enumeration throw.
            foreach (KeyValuePair<string, UnityAction<Collision>> item in onCollisionEnterKeyDictionary)
            {
                item.Value?.Invoke(collision);
            }
        }
    }

    /// <summary>
    /// 碰撞停留
    /// </summary>
    /// <param name="collision"> 碰撞信息 </param>
    protected virtual void OnCollisionStay(Collision collision)
    {
        if (onCollisionStayKeyDictionary != null)
        {
            foreach (KeyValuePair<string, UnityAction<Collision>> item in onCollisionStayKeyDictionary)
            {
                item.Value?.Invoke(collision);
            }
        }
    }

    /// <summary>
    /// 碰撞离开
    /// </summary>
    /// <param name="collision"> 碰撞信息 </param>
    protected virtual void OnCollisionExit(Collision collision)
    {
        if (onCollisionExitKeyDictionary != null)
        {
            foreach (KeyValuePair<string, UnityAction<Collision>> item in onCollisionExitKeyDictionary)
            {
                item.Value?.Invoke(collision);
            }
        }
    }

    /// <summary>
    /// 触碰进入
    /// </summary>
    /// <param name="other"> 碰撞信息 </param>
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (onTriggerEnterKeyDictionary != null)
        {
            // Trigger events are dispatched the same way as collisions: every keyed callback, in
            // enumeration order, receives the same collider.
            foreach (KeyValuePair<string, UnityAction<Collider>> item in onTriggerEnterKeyDictionary)
            {
                item.Value?.Invoke(other);
            }
        }
    }

    /// <summary>
    /// 触碰停留
    /// </summary>
    /// <param name="other"> 碰撞信息 </param>
    protected virtual void OnTriggerStay(Collider other)
    {
        if (onTriggerStayKeyDictionary != null)
        {
            foreach (KeyValuePair<string, UnityAction<Collider>> item in onTriggerStayKeyDictionary)
            {
                item.Value?.Invoke(other);
            }
        }
    }

    /// <summary>
    /// 触碰离开
    /// </summary>
    /// <param name="other"> 碰撞信息 </param>
    protected virtual void OnTriggerExit(Collider other)
    {
        if (onTriggerExitKeyDictionary != null)
        {
            foreach (KeyValuePair<string, UnityAction<Collider>> item in onTriggerExitKeyDictionary)
            {
                item.Value?.Invoke(other);
            }
        }
    }

    /// <summary>
    /// 特效停止
    /// </summary>
    public virtual void StopEffect()
    {
        // Leaves colliders disabled and set as triggers, the same state OnEnable sets up.
        if (colliders != null)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                colliders[i].isTrigger = true;
                colliders[i].enabled = false;
            }
        }
        if (rb)
        {
            rb.velocity = Vector3.zero;
        }
        if (ParticleSystemList != null)
        {
            for (int i = 0; i < ParticleSystemList.Count; i++)
            {
                // Stop with default arguments halts emission while particles already alive play
                // out.
                ParticleSystemList[i].Stop();
            }
        }
        if (trailRenderers != null)
        {
            for (int i = 0; i < trailRenderers.Count; i++)
            {
                trailRenderers[i].Clear();
            }
        }
        if (lineRenderers != null)
        {
            for (int i = 0; i < lineRenderers.Count; i++)
            {
                lineRenderers[i].positionCount = 0;
            }
        }
        // Resetting the frame keeps the lifetime check later in the same Update from calling
        // PushPool again, unless the limit is above -1 and at most 0; totalDeltaTime is kept, so a
        // further Update recomputes the frame from it.
        playingFrame = 0;
    }

    /// <summary>
    /// 时间暂停物体行为
    /// </summary>
    /// <param name="objectTimeScale"> 物体时间缩放变量 </param>
    protected override void TimeStopStatusInfoBehavior(float objectTimeScale)
    {
        // The stack is inherited; each time stop pushes one snapshot and each restore pops one, so
        // nested stops unwind in reverse order.
        if (statusInfoStack == null)
        {
            statusInfoStack = new Stack<ObjectStatusInfoClass>();
        }
        EffectFlyingPropStatusInfoClass effectFlyingPropStatusInfoClass = new EffectFlyingPropStatusInfoClass();//定义一个新的飞行道具状态类
        effectFlyingPropStatusInfoClass.StartPlay = startPlay;
        effectFlyingPropStatusInfoClass.PlaySpeed = playSpeed;
        // A scale of zero or below halts Update through startPlay; the saved flag lets the restore
        // resume it.
        if (objectTimeScale <= 0)
        {
            startPlay = false;
        }
        if (ParticleSystemList != null)
        {
            float finalPlaySpeed = playSpeed;
            for (int i = 0; i < ParticleSystemList.Count; i++)
            {
                if (ParticleSystemList[i] != null)
                {
                    ParticleSystem.MainModule particleSystemMain = ParticleSystemList[i].main;
                    // With a controller the speed is playSpeed times the controller's scale and
                    // the parameter is ignored; without one the parameter alone becomes the speed.
                    // Example: no controller and scale 0 give speed 0.
                    if (objectTimeScaleController != null)
                    {
                        finalPlaySpeed = playSpeed * objectTimeScaleController.objectTimeScale;
                    }
                    else
                    {
                        finalPlaySpeed = objectTimeScale;
                    }
                    particleSystemMain.simulationSpeed = finalPlaySpeed;
                }
            }
        }
        if (rb)//如果推力组件有效
        {
            effectFlyingPropStatusInfoClass.RbConstraints = rb.constraints;//记录投射体行走的固定状态
            effectFlyingPropStatusInfoClass.RigidbodyVelocity = rb.velocity;//记录投射体行走的速度
            effectFlyingPropStatusInfoClass.RigidbodyUseGravity = rb.useGravity;//记录投射体行走的重力使用状态
            // Velocity is scaled after being saved, so scale 0.5 halves it and the restore puts
            // the full saved velocity back; a scale of zero or below also freezes every axis.
            rb.velocity = rb.velocity * objectTimeScale;//根据时间暂停量修改投射体的速度
            if (objectTimeScale <= 0)//如果时间暂停量小于等于零
            {
                rb.constraints = RigidbodyConstraints.FreezeAll;//修改投射体行走的约束条件
            }
        }
        // PlayerEffectController instances skip collider saving and disabling here and in the
        // restore, so their colliders stay as they were during a stop.
        if (colliders != null && colliders.Count > 0 && !(this is PlayerEffectController))//如果游戏物体有碰撞体集合
        {
            effectFlyingPropStatusInfoClass.CollidersEnabled = new bool[colliders.Count];//初始化游戏物体碰撞体集合长度
            for (int i = 0; i < colliders.Count; i++)//索引游戏物体碰撞体集合
            {
                effectFlyingPropStatusInfoClass.CollidersEnabled[i] = colliders[i].enabled;//记录游戏物体碰撞体状态
                if (objectTimeScale <= 0)//如果时间暂停量小于等于零
                {
                    colliders[i].enabled = false;//将游戏物体碰撞体关闭
                }
            }
        }
        // A snapshot is pushed on every call, keeping pushes and pops paired.
        statusInfoStack.Push(effectFlyingPropStatusInfoClass);//将投射体状态类推入状态类集合
        // Audio sources on this object get the same time scale as the effect.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale, false);
    }

    /// <summary>
    /// 时间恢复物体行为
    /// </summary>
    protected override void TimeRestartStatusInfoBehavior()
    {
        if (statusInfoStack == null || statusInfoStack.Count <= 0)
        {
            return;
        }
        // Pops before checking the type, so an entry of another status type is consumed and
        // discarded without restoring anything.
        ObjectStatusInfoClass objectStatusInfoClass = statusInfoStack.Pop();//将状态类集合弹出堆栈
        if (!(objectStatusInfoClass is EffectFlyingPropStatusInfoClass))
        {
            return;
        }
        EffectFlyingPropStatusInfoClass effectFlyingPropStatusInfoClass = objectStatusInfoClass as EffectFlyingPropStatusInfoClass;
        startPlay = effectFlyingPropStatusInfoClass.StartPlay;
        // Particle speeds are not written here; the next Update reapplies them from the restored
        // playSpeed and the controller's scale.
        playSpeed = effectFlyingPropStatusInfoClass.PlaySpeed;
        if (rb)//如果推力组件有效
        {
            rb.constraints = effectFlyingPropStatusInfoClass.RbConstraints;//恢复投射体行走的固定状态
            rb.velocity = effectFlyingPropStatusInfoClass.RigidbodyVelocity;//恢复投射体行走的速度
            rb.useGravity = effectFlyingPropStatusInfoClass.RigidbodyUseGravity;//恢复投射体行走的重力使用状态
        }
        if (colliders != null && colliders.Count > 0 && effectFlyingPropStatusInfoClass.CollidersEnabled != null && effectFlyingPropStatusInfoClass.CollidersEnabled.Length > 0 && !(this is PlayerEffectController))//如果游戏物体有碰撞体集合且投射体有控制状态集合
        {
            for (int i = 0; i < colliders.Count; i++)//索引游戏物体碰撞体集合
            {
                // Reads the saved flags by the current collider count, so the collider list has to
                // keep its size between the stop and the restore.
                colliders[i].enabled = effectFlyingPropStatusInfoClass.CollidersEnabled[i];//恢复游戏物体碰撞体状态
            }
        }
        // Passes the inherited objectTimeScale value, since this method takes no scale parameter.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale, false);
    }

    /// <summary>
    /// 投射体状态类
    /// </summary>
    protected class EffectFlyingPropStatusInfoClass : ObjectStatusInfoClass
    {
        /// <summary>
        /// Snapshot taken at each time stop; the velocity it carries is read and written by the two
        /// time methods through a property of ObjectStatusInfoClass.
        /// </summary>
        public bool StartPlay { get; set; } = false;
        public float PlaySpeed { get; set; } = 0;
        public RigidbodyConstraints RbConstraints { get; set; } = RigidbodyConstraints.None;
        public bool RigidbodyUseGravity { get; set; } = false;
        public bool[] CollidersEnabled { get; set; } = null;
    }

    /// <summary>
    /// 轨迹渲染器材质数据类
    /// </summary>
    protected class TrailMaterialData
    {
        /// <summary>
        /// Last sampled world position of the trail's transform; Update measures movement from it.
        /// </summary>
        public Vector3 TrailPosition { get; set; }
        public TrailRenderer TrailRendererComponent { get; set; }
        /// <summary>
        /// Tiling copied from the material when the entry is built; only x is used to turn distance
        /// into scroll.
        /// </summary>
        public Vector2 UVTiling { get; set; } = Vector2.one;
        /// <summary>
        /// Accumulated scroll offset, wrapped back once it exceeds 1.
        /// </summary>
        public float MoveValue { get; set; } = 0;
    }
    /// <summary>
    /// 设置碰撞进入方法回调
    /// </summary>
    /// <param name="onCollisionEnterCallBack"> 碰撞回调方法 </param>
    public void SetOnCollisionEnterCallBack(UnityAction<Collision> onCollisionEnterCallBack)
    {
        // Replaces every keyed entry with a single "Base" entry, discarding callbacks added
        // through AddOnCollisionEnterCallBack; Add calls with other keys can follow it.
        if (onCollisionEnterKeyDictionary == null)
        {
            onCollisionEnterKeyDictionary = new Dictionary<string, UnityAction<Collision>>();
        }
        else
        {
            onCollisionEnterKeyDictionary.Clear();
        }
        onCollisionEnterKeyDictionary.Add("Base", onCollisionEnterCallBack);
    }

    /// <summary>
    /// 设置碰撞触发停留方法回调
    /// </summary>
    /// <param name="onCollisionStayCallBack"> 碰撞回调方法 </param>
    public void SetOnCollisionStayCallBack(UnityAction<Collision> onCollisionStayCallBack)
    {
        if (onCollisionStayKeyDictionary == null)
        {
            onCollisionStayKeyDictionary = new Dictionary<string, UnityAction<Collision>>();
        }
        else
        {
            onCollisionStayKeyDictionary.Clear();
        }
        onCollisionStayKeyDictionary.Add("Base", onCollisionStayCallBack);
    }

    /// <summary>
    /// 设置碰撞离开方法回调
    /// </summary>
    /// <param name="onCollisionExitCallBack"> 碰撞回调方法 </param>
    public void SetOnCollisionExitCallBack(UnityAction<Collision> onCollisionExitCallBack)
    {
        if (onCollisionExitKeyDictionary == null)
        {
            onCollisionExitKeyDictionary = new Dictionary<string, UnityAction<Collision>>();
        }
        else
        {
            onCollisionExitKeyDictionary.Clear();
        }
        onCollisionExitKeyDictionary.Add("Base", onCollisionExitCallBack);
    }

    /// <summary>
    /// 添加碰撞进入方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    /// <param name="onCollisionEnterCallBack"> 碰撞回调方法 </param>
    public void AddOnCollisionEnterCallBack(string key, UnityAction<Collision> onCollisionEnterCallBack)
    {
        // The first callback registered under a key wins; a later Add with the same key is ignored
        // rather than replacing it.
        if (onCollisionEnterKeyDictionary == null)
        {
            onCollisionEnterKeyDictionary = new Dictionary<string, UnityAction<Collision>>();
        }
        if (onCollisionEnterKeyDictionary.ContainsKey(key))
        {
            return;
        }
        onCollisionEnterKeyDictionary.Add(key, onCollisionEnterCallBack);
    }

    /// <summary>
    /// 添加碰撞触发停留方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    /// <param name="onCollisionStayCallBack"> 碰撞回调方法 </param>
    public void AddOnCollisionStayCallBack(string key, UnityAction<Collision> onCollisionStayCallBack)
    {
        if (onCollisionStayKeyDictionary == null)
        {
            onCollisionStayKeyDictionary = new Dictionary<string, UnityAction<Collision>>();
        }
        if (onCollisionStayKeyDictionary.ContainsKey(key))
        {
            return;
        }
        onCollisionStayKeyDictionary.Add(key, onCollisionStayCallBack);
    }

    /// <summary>
    /// 添加碰撞离开方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    /// <param name="onCollisionExitCallBack"> 碰撞回调方法 </param>
    public void AddOnCollisionExitCallBack(string key, UnityAction<Collision> onCollisionExitCallBack)
    {
        if (onCollisionExitKeyDictionary == null)
        {
            onCollisionExitKeyDictionary = new Dictionary<string, UnityAction<Collision>>();
        }
        if (onCollisionExitKeyDictionary.ContainsKey(key))
        {
            return;
        }
        onCollisionExitKeyDictionary.Add(key, onCollisionExitCallBack);
    }

    /// <summary>
    /// 移除碰撞进入方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    public void RemoveOnCollisionEnterCallBack(string key)
    {
        // Unknown keys and a null dictionary are ignored.
        if (onCollisionEnterKeyDictionary != null && onCollisionEnterKeyDictionary.ContainsKey(key))
        {
            onCollisionEnterKeyDictionary.Remove(key);
        }
    }

    /// <summary>
    /// 移除碰撞触发停留方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    public void RemoveOnCollisionStayCallBack(string key)
    {
        if (onCollisionStayKeyDictionary != null && onCollisionStayKeyDictionary.ContainsKey(key))
        {
            onCollisionStayKeyDictionary.Remove(key);
        }
    }

    /// <summary>
    /// 移除碰撞离开方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    public void RemoveOnCollisionExitCallBack(string key)
    {
        if (onCollisionExitKeyDictionary != null && onCollisionExitKeyDictionary.ContainsKey(key))
        {
            onCollisionExitKeyDictionary.Remove(key);
        }
    }

    /// <summary>
    /// 设置触发进入方法回调
    /// </summary>
    /// <param name="onTriggerEnterCallBack"> 触发回调方法 </param>
    public void SetOnTriggerEnterCallBack(UnityAction<Collider> onTriggerEnterCallBack)
    {
        // Same replacement as the collision setters: only the "Base" entry remains afterwards.
        if (onTriggerEnterKeyDictionary == null)
        {
            onTriggerEnterKeyDictionary = new Dictionary<string, UnityAction<Collider>>();
        }
        else
        {
            onTriggerEnterKeyDictionary.Clear();
        }
        onTriggerEnterKeyDictionary.Add("Base", onTriggerEnterCallBack);
    }

    /// <summary>
    /// 设置触发停留方法回调
    /// </summary>
    /// <param name="onTriggerStayCallBack"> 触发回调方法 </param>
    public void SetOnTriggerStayCallBack(UnityAction<Collider> onTriggerStayCallBack)
    {
        if (onTriggerStayKeyDictionary == null)
        {
            onTriggerStayKeyDictionary = new Dictionary<string, UnityAction<Collider>>();
        }
        else
        {
            onTriggerStayKeyDictionary.Clear();
        }
        onTriggerStayKeyDictionary.Add("Base", onTriggerStayCallBack);
    }

    /// <summary>
    /// 设置触发离开方法回调
    /// </summary>
    /// <param name="onTriggerExitCallBack"> 触发回调方法 </param>
    public void SetOnTriggerExitCallBack(UnityAction<Collider> onTriggerExitCallBack)
    {
        if (onTriggerExitKeyDictionary == null)
        {
            onTriggerExitKeyDictionary = new Dictionary<string, UnityAction<Collider>>();
        }
        else
        {
            onTriggerExitKeyDictionary.Clear();
        }
        onTriggerExitKeyDictionary.Add("Base", onTriggerExitCallBack);
    }

    /// <summary>
    /// 添加触发进入方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    /// <param name="onTriggerEnterCallBack"> 触发回调方法 </param>
    public void AddOnTriggerEnterCallBack(string key, UnityAction<Collider> onTriggerEnterCallBack)
    {
        // Duplicate keys are ignored, so swapping a key's callback means removing the key first.
        if (onTriggerEnterKeyDictionary == null)
        {
            onTriggerEnterKeyDictionary = new Dictionary<string, UnityAction<Collider>>();
        }
        if (onTriggerEnterKeyDictionary.ContainsKey(key))
        {
            return;
        }
        onTriggerEnterKeyDictionary.Add(key, onTriggerEnterCallBack);
    }

    /// <summary>
    /// 添加触发停留方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    /// <param name="onTriggerStayCallBack"> 触发回调方法 </param>
    public void AddOnTriggerStayCallBack(string key, UnityAction<Collider> onTriggerStayCallBack)
    {
        if (onTriggerStayKeyDictionary == null)
        {
            onTriggerStayKeyDictionary = new Dictionary<string, UnityAction<Collider>>();
        }
        if (onTriggerStayKeyDictionary.ContainsKey(key))
        {
            return;
        }
        onTriggerStayKeyDictionary.Add(key, onTriggerStayCallBack);
    }

    /// <summary>
    /// 添加触发离开方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    /// <param name="onTriggerExitCallBack"> 触发回调方法 </param>
    public void AddOnTriggerExitCallBack(string key, UnityAction<Collider> onTriggerExitCallBack)
    {
        if (onTriggerExitKeyDictionary == null)
        {
            onTriggerExitKeyDictionary = new Dictionary<string, UnityAction<Collider>>();
        }
        if (onTriggerExitKeyDictionary.ContainsKey(key))
        {
            return;
        }
        onTriggerExitKeyDictionary.Add(key, onTriggerExitCallBack);
    }

    /// <summary>
    /// 移除触发进入方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    public void RemoveOnTriggerEnterCallBack(string key)
    {
        if (onTriggerEnterKeyDictionary != null && onTriggerEnterKeyDictionary.ContainsKey(key))
        {
            onTriggerEnterKeyDictionary.Remove(key);
        }
    }

    /// <summary>
    /// 移除触发停留方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    public void RemoveOnTriggerStayCallBack(string key)
    {
        if (onTriggerStayKeyDictionary != null && onTriggerStayKeyDictionary.ContainsKey(key))
        {
            onTriggerStayKeyDictionary.Remove(key);
        }
    }

    /// <summary>
    /// 移除触发离开方法回调
    /// </summary>
    /// <param name="key"> 标识 </param>
    public void RemoveOnTriggerExitCallBack(string key)
    {
        if (onTriggerExitKeyDictionary != null && onTriggerExitKeyDictionary.ContainsKey(key))
        {
            onTriggerExitKeyDictionary.Remove(key);
        }
    }

    /// <summary>
    /// 击中函数
    /// </summary>
    /// <param name="characterController"> 角色控制器 </param>
    public virtual void Hurt(CharacterController characterController)
    {
        // Start and end callbacks run back to back for the same target; ResetEffect does not clear
        // either, so they carry over across pooled uses until replaced.
        hurtStartCallBack?.Invoke(characterController);
        hurtEndCallBack?.Invoke(characterController);
    }

    /// <summary>
    /// 保存当前特效
    /// </summary>
    public void SaveEffect()
    {
        // Registers this effect with EffectManage; PushPool removes the same entry when the effect
        // returns to the pool.
        BaseSingleManage<EffectManage>.Instance.AddEffectSaveFileDataDictionaryItem(this);
    }

    /// <summary>
    /// 重置特效数据
    /// </summary>
    private void ResetEffect()
    {
        // Clears callbacks and event maps only; damage values, owner, force and hurt callbacks
        // stay from the previous use until set again.
        eventActionDictionary = null;
        updateCallBack = null;
        stopCallBack = null;
        onCollisionEnterKeyDictionary = null;
        onCollisionStayKeyDictionary = null;
        onCollisionExitKeyDictionary = null;
        onTriggerEnterKeyDictionary = null;
        onTriggerStayKeyDictionary = null;
        onTriggerExitKeyDictionary = null;
        IKAnimation = null;
    }
}
