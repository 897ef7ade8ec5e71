/*
 * Provides shared Unity helpers: depth-first searches over Transform hierarchies, collider-based
 * snapping of an object against ground, wall and ceiling surfaces, signed angle clamping, percent
 * rolls, EventTrigger wiring, string parsing and formatting, and interfaces for interactive and
 * wearable items. The effect, tip text and icon helpers ask the PoolManage singleton for objects
 * through callbacks. Their setup therefore runs whenever the pool delivers the object, possibly on
 * a later frame, and objects go back with Push. Countdown timers are coroutines hosted on the
 * MonoManage singleton and tracked in a static two-level dictionary keyed by owner object and
 * timer name. A null slot in that dictionary means no timer of that name is running, and the
 * extension methods above TimeExpand forward straight into it.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 拓展工具类
/// </summary>
public static class ToolExpand
{
    #region GameSceneEnum相关
    /// <summary>
    /// 转换枚举名称
    /// </summary>
    public static string ConversionGameSceneEnumName(GameSceneEnum gameSceneEnum)
    {
        // Enum values without a case below keep this initial value, so callers get string.Empty
        // back rather than an exception.
        string name = string.Empty;

        switch(gameSceneEnum)
        {
            case GameSceneEnum.森林:
                name = "Forest";
                break;
            case GameSceneEnum.城堡:
                name = "Castle";
                break;
            case GameSceneEnum.峭壁:
                name = "Cliff";
                break;
            case GameSceneEnum.火山:
                name = "Volcanic";
                break;
            case GameSceneEnum.冰原:
                name = "IceField";
                break;
            case GameSceneEnum.赛博:
                name = "Cyber";
                break;

            case GameSceneEnum.Boss场景_森林_朽木巨人:
                name = "BossScene_Forest_TreeGiant";
                break;
            case GameSceneEnum.Boss场景_峭壁_女剑士:
                name = "BossScene_Cliff_FamaleSwordsman";
                break;
            case GameSceneEnum.Boss场景_峭壁_和尚:
                name = "BossScene_Cliff_Monk";
                break;
            case GameSceneEnum.Boss场景_城堡_女战士:
                name = "BossScene_Castle_FemaleWarrior";
                break;
            case GameSceneEnum.Boss场景_城堡_教皇:
                name = "BossScene_Castle_Pope";
                break;
            case GameSceneEnum.Boss场景_火山_恶魔:
                name = "BossScene_Volcanic_Devil";
                break;
            case GameSceneEnum.Boss场景_火山_野兽:
                name = "BossScene_Volcanic_Orangutan";
                break;
            case GameSceneEnum.Boss场景_冰原_铁铳骑士:
                name = "BossScene_IceField_GunShieldKnight";
                break;
            case GameSceneEnum.Boss场景_冰原_冰龙骑士:
                name = "BossScene_IceField_IceDragonRider";
                break;
            case GameSceneEnum.Boss场景_赛博_泰坦:
                name = "BossScene_Cyber_Titan";
                break;
            case GameSceneEnum.Boss场景_赛博_赛博枪手:
                name = "BossScene_Cyber_Gunman";
                break;

            case GameSceneEnum.最终:
                name = "BossScene_AFinalBoss";
                break;
        }

        return name;
    }
    #endregion

    #region Transform相关
    /// <summary>
    /// Transform通过Name查找
    /// </summary>
    public static Transform FindTransformByName(this Transform transform, string name)
    {
        // Checks this node's own name first, then Transform.Find, which matches a direct child by
        // name or a slash-separated path, before falling back to a full depth-first walk of the
        // children.
        Transform findTransform = (transform.name == name) ? transform : transform.Find(name);

        // The walk visits children in index order and stops at the first subtree that yields a
        // match, so with duplicate names the earliest match in depth-first order is returned; a
        // direct child found by Find above takes precedence over deeper matches.
        if (findTransform == null && transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                findTransform = FindTransformByName(transform.GetChild(i), name);
                if (findTransform != null)
                {
                    break;
                }
            }
        }

        return findTransform;
    }
    /// <summary>
    /// Transform通过Name查找所有
    /// </summary>
    public static List<Transform> FindAllTransformByName(this Transform transform, string name)
    {
        // Created only when something matches, so a hierarchy with no matches returns null, not an
        // empty list, and callers must check for null.
        List<Transform> computedFindTransformList = null;
        // Unlike FindTransformByName there is no Transform.Find shortcut; each node compares its
        // own name, so the list comes out in pre-order: this node first, then each child subtree
        // in index order.
        Transform computedFindTransform = (transform.name == name) ? transform : null;

        if (computedFindTransform != null)
        {
            computedFindTransformList = new List<Transform>();
            computedFindTransformList.Add(computedFindTransform);
        }

        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                List<Transform> findTransformList = FindAllTransformByName(transform.GetChild(i), name);
                if (findTransformList != null)
                {
                    if (computedFindTransformList == null)
                    {
                        computedFindTransformList = new List<Transform>();
                    }
                    computedFindTransformList.AddRange(findTransformList);
                }
            }
        }

        return computedFindTransformList;
    }
    /// <summary>
    /// Transform通过tag获取
    /// </summary>
    public static Transform FindTransformByTag(this Transform transform, string tag)
    {
        // Compares each node's tag in pre-order and returns the first match, or null when nothing
        // in the subtree carries the tag.
        Transform findTransform = (transform.tag == tag) ? transform : null;

        if (findTransform == null && transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                findTransform = FindTransformByTag(transform.GetChild(i), tag);
                if (findTransform != null)
                {
                    break;
                }
            }
        }

        return findTransform;
    }
    /// <summary>
    /// Transform通过tag获取所有
    /// </summary>
    public static List<Transform> FindAllTransformByTag(this Transform transform, string tag)
    {
        // Same null-when-empty contract and pre-order result as FindAllTransformByName, matching
        // on tag instead of name.
        List<Transform> computedFindTransformList = null;
        Transform computedFindTransform = (transform.tag == tag) ? transform : null;

        if (computedFindTransform != null)
        {
            computedFindTransformList = new List<Transform>();
            computedFindTransformList.Add(computedFindTransform);
        }

        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                List<Transform> findTransformList = FindAllTransformByTag(transform.GetChild(i), tag);
                if (findTransformList != null)
                {
                    if (computedFindTransformList == null)
                    {
                        computedFindTransformList = new List<Transform>();
                    }
                    computedFindTransformList.AddRange(findTransformList);
                }
            }
        }

        return computedFindTransformList;
    }
    /// <summary>
    /// Transform获得所有组件
    /// </summary>
    public static List<T> GetAllComponents<T>(this Transform transform)
    {
        // GetComponents includes this object's own components, so the list holds the root's
        // matches first and then each child subtree's in index order; it stays null when the whole
        // hierarchy has none, and inactive children are visited as well because the walk uses
        // GetChild.
        List<T> getAllComponentList = null;
        T[] computedComponentList = transform.GetComponents<T>();

        if (computedComponentList.Length > 0)
        {
            getAllComponentList = new List<T>();
            getAllComponentList.AddRange(computedComponentList);
        }

        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                List<T> childComponentList = GetAllComponents<T>(transform.GetChild(i));
                if (childComponentList != null)
                {
                    if (getAllComponentList == null)
                    {
                        getAllComponentList = new List<T>();
                    }
                    getAllComponentList.AddRange(childComponentList);
                }
            }
        }

        return getAllComponentList;
    }
    /// <summary>
    /// Transform获得子物体第一个组件
    /// </summary>
    public static T GetChildComponent<T>(this Transform transform)
    {
        // TryGetComponent leaves the out value at its default when nothing is found, which is what
        // the null check below relies on.
        transform.TryGetComponent(out T getComponent);

        // Searches this object, then each child subtree depth-first, and returns the first
        // component of type T; the icon helper below uses this, so an Image on the icon root
        // itself is chosen before one on a child.
        if (getComponent == null && transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                getComponent = GetChildComponent<T>(transform.GetChild(i));
                if (getComponent != null)
                {
                    break;
                }
            }
        }

        return getComponent;
    }
    /// <summary>
    /// 清除所有子物体
    /// </summary>
    public static void ClearAllChild(this Transform transform)
    {
        // Object.Destroy defers removal to the end of the frame, so childCount stays constant
        // during the loop and index i keeps pointing at the intended child; the children are still
        // present until the frame ends.
        for (int i = 0; i < transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 设置物体在地面、墙壁、天花板上
    /// </summary>
    public static void SetTransformOnGroundWallCeiling(this Transform transform, Collider other, Collider transformCollider = null)
    {
        // Unity's overloaded bool check also treats destroyed objects as missing, so a destroyed
        // transform or collider ends the call quietly.
        if (!transform || !other)
        {
            return;
        }

        // With no collider passed, the first Collider on this object is used; without any collider
        // nothing can be measured, so the method returns below.
        if (!transformCollider)
        {
            transformCollider = transform.GetComponent<Collider>();
        }

        if (!transformCollider)
        {
            return;
        }

        #region 设置转换物体在地面上
        // Ground, ThroughGround and GroundSlope share the lift logic, and the object moves only
        // when its collider's bottom sinks below the surface's top.
        if (other.CompareTag("Ground") || other.CompareTag("ThroughGround") || other.CompareTag("GroundSlope"))
        {
            float groundMaxY = other.bounds.max.y;

            if (transformCollider.bounds.min.y < groundMaxY)
            {
                // Offset from the pivot down to the collider's bottom, kept so the object is
                // placed by its collider rather than its pivot. Example: position.y 1.5 and
                // bounds.min.y 1.0 give 0.5.
                float transformColliderDistance = transform.position.y - transformCollider.bounds.min.y;
                if (other.CompareTag("GroundSlope"))
                {
                    // For a slope, the surface height at this x is estimated from the bounds top.
                    // It drops by the horizontal distance from one bounds edge times the tangent
                    // of the slope's tilt, and a small fixed margin is added back; the edge is
                    // chosen by which way the slope's right axis points.
                    float x = other.transform.right.x > 0 ? other.bounds.min.x : other.bounds.max.x;
                    // The tilt is the angle between the slope's right axis and that axis flattened
                    // onto world x, so a level surface gives 0 and no drop.
                    groundMaxY -= Mathf.Abs(transform.position.x - x) * Mathf.Tan(Vector3.Angle(other.transform.right, other.transform.right.x * Vector3.right) * Mathf.Deg2Rad);
                    groundMaxY += 0.100000001490116f;
                }

                // Moves the object up so its collider bottom sits just under the surface top.
                // Example: surface top 2, position.y 1.5 and offset 0.5 give 2 + 0.5 - 1.5 minus
                // the small gap, a rise of just under 1.
                float computedHeight = groundMaxY + transformColliderDistance - transform.position.y - 0.00999999977648258f;
                transform.position += new Vector3(0, computedHeight, 0);
            }
        }
        #endregion

        #region 设置转换物体在墙壁上
        // The wall's facing comes from its right axis. Facing +x puts the object's left collider
        // edge on the wall's max x; otherwise its right collider edge goes on the wall's min x.
        if (other.CompareTag("Wall"))
        {
            float computedTransformColliderDistance = 0;
            float computedWallX = 0;
            float computedWidth = 0;

            if (other.transform.right.x > 0)
            {
                // Positive distance from the object's left collider edge to its pivot; adding it
                // to the wall edge gives the pivot position that puts that collider edge on the
                // wall.
                computedTransformColliderDistance = transform.position.x - transformCollider.bounds.min.x;
                computedWallX = other.bounds.max.x;

                if (transformCollider.bounds.min.x < computedWallX)
                {
                    computedWidth = computedWallX + computedTransformColliderDistance - transform.position.x;
                }
            }
            else
            {
                // Here the distance is pivot minus right edge, which is negative, so the pivot
                // lands left of the wall's min x by the pivot-to-right-edge distance.
                computedTransformColliderDistance = transform.position.x - transformCollider.bounds.max.x;
                computedWallX = other.bounds.min.x;

                if (transformCollider.bounds.max.x > computedWallX)
                {
                    computedWidth = computedWallX + computedTransformColliderDistance - transform.position.x;
                }
            }

            // A small fixed gap is added in +x in both branches, after any overlap correction has
            // been computed.
            computedWidth += 0.00999999977648258f;
            transform.position += new Vector3(computedWidth, 0, 0);
        }
        #endregion

        #region 设置转换物体在天花板上
        if (other.CompareTag("Ceiling"))
        {
            // Mirror of the ground case: if the collider's top rises above the ceiling's bottom,
            // the object is moved down so its top sits just below that bottom.
            float otherCeilingMinY = other.bounds.min.y;

            if (transformCollider.bounds.max.y > otherCeilingMinY)
            {
                // Negative offset from the pivot up to the collider's top, so the target pivot
                // lies below the ceiling by that amount plus the gap.
                float transformColliderDistance = transform.position.y - transformCollider.bounds.max.y;
                float computedHeight = otherCeilingMinY + transformColliderDistance - transform.position.y - 0.00999999977648258f;
                transform.position += new Vector3(0, computedHeight, 0);
            }
        }
        #endregion
    }
    #endregion

    #region 获得夹角相关
    /// <summary>
    /// 获得夹角
    /// <para>fromVector 发出角度向量。</para>
    /// <para>minAngle 最小夹角(-1代表无最小值)</para>
    /// <para>maxAngle 最大夹角(-1代表无最大值)</para>
    /// <para>isOnlyFaceSide 是否只能是面朝方向，设置为True后，向后方向的Vector3将不能用来获取夹角</para> 
    /// </summary>
    public static float ClampAngle(Vector3 toVector, Vector3 fromVector, Vector3 forwardVector, float minAngle = -180f, float maxAngle = 180f, bool isOnlyFaceSide = false)
    {
        // Vector3.Angle is unsigned, 0 to 180. Its sign comes from whether the cross product of
        // from and to points along forwardVector, which acts as the rotation axis. Example: from
        // +x and to +y give a cross of +z, so forward +z yields +90 and forward -z yields -90;
        // Mathf.Sign returns 1 for 0, so a zero dot keeps the positive sign.
        float computedAngle = Vector3.Angle(fromVector, toVector);
        Vector3 crossVector3 = Vector3.Cross(fromVector, toVector);
        computedAngle *= Mathf.Sign(Vector3.Dot(crossVector3, forwardVector));

        if (isOnlyFaceSide)
        {
            // Folds angles past 90 degrees back toward the front: 120 becomes 60 and -150 becomes
            // -30, so a vector pointing backward reads like its mirror in front.
            computedAngle = (computedAngle > 90) ? 180 - computedAngle : computedAngle < -90 ? -180 - computedAngle : computedAngle;
        }

        // -1 for either limit leaves that side open.
        computedAngle = Mathf.Clamp(computedAngle, minAngle == -1 ? float.NegativeInfinity : minAngle, maxAngle == -1 ? float.PositiveInfinity : maxAngle);

        return computedAngle;
    }
    #endregion

    #region 枚举参数对比
    /// <summary>
    /// 是否为可选枚举参数
    /// <para>itemEnum 基础枚举对象</para>
    /// <para>EnumParams 可选枚举参数数组</para>
    /// </summary>
    public static bool IsInEnumParams<T>(this T itemEnum, params T[] EnumParams) where T : Enum
    {
        // Compares the boxed enums with Equals, so values of the same enum type match by value,
        // and an empty params array returns false. Example:
        // GameSceneEnum.森林.IsInEnumParams(GameSceneEnum.城堡, GameSceneEnum.森林) is true.
        foreach (T enumItem in EnumParams)
        {
            if (itemEnum.Equals(enumItem))
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region 生成概率结果
    /// <summary>
    /// 0～100概率判定输出是或否
    /// </summary>
    public static bool RandomProbability(float probability)
    {
        // Probability is in percent; values at or beyond the ends return without touching the
        // random generator, so 0 never succeeds and 100 always does.
        if (probability <= 0) { return false; }
        if (probability >= 100) { return true; }

        // The float Range can return either end value; a roll below the probability passes, so 30
        // succeeds for rolls in [0, 30), roughly 30 percent of calls.
        if (UnityEngine.Random.Range(0f, 100f) < probability)
        {
            return true;
        }

        return false;
    }
    #endregion

    #region 生成特效GameObject相关
    /// <summary>
    /// 创建EffectObject
    /// <para>PrefabPath 特效预制件路径</para>
    /// <para>ownerController 创建特效的物体控制器</para>
    /// <para>createPosition 创建位置</para>
    /// <para>quaternion 创建的效果预设的四元数姿态</para>
    /// <para>callBack 特效预设创建成功后返回的函数</para>
    /// <para>needSaveFileData 是否需要保存进BattleSaveFile</para>
    /// <para>followOwnerDisappear 特效是否跟随父对象一起消失</para>
    /// <para>effectSaveFileData 存档需要的相关物体特效存档面板的数据</para>
    /// <para>isAsync 是否异步加载</para>
    /// </summary>
    public static void CreateEffect(string PrefabPath, CharacterController ownerController,
        Vector3 createPosition, Quaternion quaternion = new Quaternion(),
        UnityAction<EffectController> callBack = null, bool needSaveFileData = false, bool followOwnerDisappear = true,
        EffectSaveFileDataClass effectSaveFileData = null, bool isShow = true, bool isAsync = true)
    {
        // A null or empty path creates nothing and never calls callBack.
        if (string.IsNullOrEmpty(PrefabPath))
        {
            return;
        }

        // The setup below runs inside the pool callback, which may fire on a later frame when
        // isAsync is true, so this method returns before the effect exists and the captured
        // arguments are only used then.
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>(PrefabPath, createPosition, (effectGo) =>
        {
            if (!effectGo)
            {
                return;
            }

            // The default parameter new Quaternion() is all zeros, not a valid rotation, so it is
            // replaced with identity before being applied.
            if (quaternion.Equals(default(Quaternion)) || quaternion.Equals(null))
            {
                quaternion = Quaternion.identity;
            }
            effectGo.transform.rotation = quaternion;
            effectGo.SetActive(isShow);

            EffectController effectController = effectGo.GetComponent<EffectController>();

            // A pooled object without an EffectController goes back to the pool under the same
            // path, and callBack is not invoked.
            if (!effectController)
            {
                BaseSingleManage<PoolManage>.Instance.Push(PrefabPath, effectGo);
                return;
            }

            // Initialised before callBack, so the callback receives an effect that already holds
            // its path, owner and save data.
            effectController.InitialEffect(PrefabPath, ownerController, effectSaveFileData);

            if (callBack != null)
            {
                callBack(effectController);
            }

            // With followOwnerDisappear and a live owner, the effect joins the owner's list, which
            // is created on first use, and SaveEffect is skipped; only effects not tied to an
            // owner are saved when needSaveFileData is set.
            if (followOwnerDisappear && ownerController)
            {
                ownerController.ExistCreateEffectList ??= new List<EffectController>();
                ownerController.ExistCreateEffectList.Add(effectController);
            }
            else if (needSaveFileData)
            {
                effectController.SaveEffect();
            }
        }, isAsync);
    }
    #endregion

    #region EventTrigger相关
    /// <summary>
    /// 添加EventTrigger
    /// </summary>
    public static void AddEventTrigger(this GameObject gameObject, EventTriggerType eventTriggerType, UnityAction<BaseEventData> eventTriggerCallBack)
    {
        // Reuses an existing EventTrigger on the object and adds one only when none is present.
        EventTrigger eventTrigger = gameObject.GetComponent<EventTrigger>();

        if (!eventTrigger)
        {
            eventTrigger = gameObject.AddComponent<EventTrigger>();
        }

        // One Entry per event type is shared, so repeated calls for the same type add listeners to
        // that entry instead of creating duplicate entries.
        EventTrigger.Entry entry = eventTrigger.triggers.Find(e => e.eventID == eventTriggerType);

        if (entry == null)
        {
            entry = new EventTrigger.Entry();
            entry.eventID = eventTriggerType;
            entry.callback = new EventTrigger.TriggerEvent();
            eventTrigger.triggers.Add(entry);
        }

        // Delegate combination builds a new multicast delegate holding the caller's action
        // followed by the extra action; that combined delegate is added as a single listener.
        if (eventTriggerType == EventTriggerType.PointerClick && eventTriggerCallBack != null)
        {
            eventTriggerCallBack += new UnityAction<BaseEventData>((e) =>
            {
                BaseSingleManage<UIManage>.Instance.PlayButtonClickSound();
            });
        }
        if (eventTriggerType == EventTriggerType.PointerEnter)
        {
            // Hovering switches the game's input type to keyboard and mouse, and this is appended
            // even when no callback was passed.
            eventTriggerCallBack += new UnityAction<BaseEventData>((e) =>
            {
                BaseSingleManage<SettingManage>.Instance.ChangeGameControlInputType(GameControlInputTypeEnum.键盘鼠标);
            });
        }

        entry.callback.AddListener(eventTriggerCallBack);
    }
    /// <summary>
    /// 移除所有的EventTrigger
    /// </summary>
    public static void RemoveAllEventTrigger(this GameObject gameObject)
    {
        // Collects EventTriggers on this object and all its descendants; the null check covers a
        // hierarchy with none.
        List<EventTrigger> eventTriggerList = GetAllComponents<EventTrigger>(gameObject.transform);

        if (eventTriggerList != null && eventTriggerList.Count > 0)
        {
            for (int i = eventTriggerList.Count - 1; i >= 0; i--)
            {
                // Disabled before DestroyImmediate so the trigger is off before it is removed in
                // the same call rather than at frame end.
                eventTriggerList[i].enabled = false;

                UnityEngine.Object.DestroyImmediate(eventTriggerList[i]);
            }
        }
    }
    #endregion

    #region GameObject获得EventTriggerEvent
    /// <summary>
    /// GameObject获得EventTriggerEvent
    /// </summary>
    public static EventTrigger.TriggerEvent GetEventTriggerEvent(this GameObject gameObject, EventTriggerType eventTriggerType)
    {
        if (gameObject)
        {
            // Searches the object and its descendants in pre-order and returns the callback of the
            // first active, enabled trigger that has an entry for this event type; the result is
            // null when none does, and also for a missing gameObject.
            List<EventTrigger> eventTriggerList = GetAllComponents<EventTrigger>(gameObject.transform);

            if (eventTriggerList != null && eventTriggerList.Count > 0)
            {
                foreach (EventTrigger eventTrigger in eventTriggerList)
                {
                    if (eventTrigger && eventTrigger.isActiveAndEnabled)
                    {
                        EventTrigger.Entry eventTriggerEntry = eventTrigger.triggers.Find(e => e.eventID == eventTriggerType);

                        if (eventTriggerEntry != null)
                        {
                            return eventTriggerEntry.callback;
                        }
                    }
                }
            }
        }

        return null;
    }
    #endregion

    #region 提示字符相关
    /// <summary>
    /// 提示字符UI生成
    /// </summary>
    public static void ShowTipsTextUI(Vector3 worldPosition, string tipsText, Color textColor, bool isFixedPosition = true)
    {
        // Both values are captured by the tween's update callback below, which overwrites them
        // each update when the text follows its world point.
        Vector3 FullScreenUIPoint = Vector3.zero;
        Vector3 screenPoint = Vector3.zero;

        BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/UI/UI_TipsText", Vector3.negativeInfinity, (go) =>
        {
            if (!go)
            {
                return;
            }

            UIController uic = go.GetComponent<UIController>();
            if (!uic)
            {
                return;
            }

            Text text = uic.GetComponent<Text>();
            if (!text)
            {
                return;
            }

            text.text = tipsText;
            // Alpha is forced to 1 so a pooled text left faded by an earlier fade starts fully
            // visible.
            text.color = new Color(textColor.r, textColor.g, textColor.b, 1);

            // worldPositionStays is false, so the object keeps its local values under the new
            // layer; position, rotation and scale are then set explicitly below.
            uic.transform.SetParent(UIManage.Instance.MiddleUILayer, false);

            RectTransform rectTransform = uic.transform as RectTransform;
            Rect rect = UIManage.Instance.Canvas.rect;
            screenPoint = UIManage.Instance.CanvasWorldCamera.WorldToScreenPoint(worldPosition);
            // anchoredPosition is measured from the anchor, so the canvas size scaled by anchorMax
            // is subtracted from the screen point, treating screen pixels and canvas units as
            // equal. Example: a 1920x1080 canvas, anchors at 0.5 and screen point (960, 540) give
            // (0, 0), the centre.
            FullScreenUIPoint = screenPoint - new Vector3(rect.width * rectTransform.anchorMax.x, rect.height * rectTransform.anchorMax.y);
            rectTransform.anchoredPosition = FullScreenUIPoint;

            uic.transform.localRotation = Quaternion.identity;
            uic.transform.localScale = Vector3.one;

            // Fades alpha from 1 to 0 over one second with InQuint easing, so the text stays
            // mostly visible and drops off near the end.
            text.DOFade(0, 1).SetEase(Ease.InQuint).OnUpdate(() =>
            {
                // With isFixedPosition the world point is re-projected on every tween update, so
                // the text stays over its world position while the camera moves; the canvas rect
                // used is the one read at spawn.
                if (isFixedPosition)
                {
                    screenPoint = UIManage.Instance.CanvasWorldCamera.WorldToScreenPoint(worldPosition);
                    FullScreenUIPoint = screenPoint - new Vector3(rect.width * rectTransform.anchorMax.x, rect.height * rectTransform.anchorMax.y);
                    rectTransform.anchoredPosition = FullScreenUIPoint;
                }
            }).OnComplete(() =>
            {
                // On completion the text is handed back to the pool and hidden.
                BaseSingleManage<PoolManage>.Instance.Push("Prefabs/UI/UI_TipsText", uic.gameObject);
                uic.gameObject.SetActive(false);
            });

            // Activated last, after text, colour, position and tween are all set.
            uic.gameObject.SetActive(true);
        }, true);
    }
    #endregion

    #region 可交互提示字符相关
    /// <summary>
    /// 可交互UI生成
    /// </summary>
    public static void ShowInteractiveUI(bool isShow, Vector3 worldPosition, string interactiveText = "", UnityAction<UI_InteractiveTextController> callBack = null)
    {
        // Shows or hides the interactive prompt through UIManage; the lambda runs once the panel
        // controller is available.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_InteractiveTextController>(
    PlayerManage.Instance.PlayerTransform, "Prefabs/UI/UI_InteractiveText", isShow, CanvasUILayerEnum.中间层, null, (uic) =>
    {
        if (uic)
        {
            // Vector3.negativeInfinity makes this skip repositioning, and an empty text keeps the
            // current label; both adjustments apply only when showing.
            if (isShow && !worldPosition.Equals(Vector3.negativeInfinity))
            {
                uic.transform.position = worldPosition;
                if (!string.IsNullOrEmpty(interactiveText))
                {
                    uic.SetInteractiveText(interactiveText);
                }
            }
            
            // callBack runs whenever the controller exists, for both showing and hiding.
            callBack?.Invoke(uic);
        }
    }, false);
    }
    #endregion

    #region 尝试转换分辨率
    public static Resolution TryParseResolution(this string resolutionText)
    {
        // Starts from the current screen resolution, so fields not parsed here and input that
        // cannot be split into two parts keep their current values.
        Resolution resolution = Screen.currentResolution;

        if (!string.IsNullOrEmpty(resolutionText))
        {
            if (resolutionText.Contains("@"))
            {
                // Drops everything from the first @ on. Example: "1920 x 1080 @ 60Hz" becomes
                // "1920 x 1080 ", splits on x into "1920 " and " 1080 ", and trims to width 1920
                // and height 1080.
                resolutionText = resolutionText.Remove(resolutionText.IndexOf("@"));
            }

            string[] resolutionArray = resolutionText.Split('x');

            if (resolutionArray.Length >= 2)
            {
                // int.Parse throws a FormatException when a part is not a plain whole number, such
                // as a part that still carries a unit.
                resolution.width = int.Parse(resolutionArray[0].Trim());
                resolution.height = int.Parse(resolutionArray[1].Trim());
            }
        }

        return resolution;
    }
    #endregion

    #region GetAdditionalAttributeItemIconUI
    /// <summary>
    /// 获得狩猎玩家附加属性图标UI
    /// </summary>
    public static void GetPlayerAdditionalAttributeItemIconUI(string iconResourcePath, Transform parent, bool isAdaptParent = false,
        UnityAction<GameObject> callBack = null)
    {
        // Everything below runs when the pool delivers the icon object, possibly on a later frame.
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/UI/UI_PlayerDataItemIcon", Vector3.negativeInfinity, (go) =>
        {
            if (!go)
            {
                return;
            }

            // Reparented without keeping world position, then placed at the parent's origin at
            // unit scale.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            Image goImage = go.transform.GetChildComponent<Image>();
            if (goImage)
            {
                // Cleared before the sprite load so a reused pooled icon does not keep showing its
                // previous sprite while the new one loads.
                goImage.sprite = null;

                if (!string.IsNullOrEmpty(iconResourcePath))
                {
                    BaseSingleManage<PoolManage>.Instance.Get<Sprite>(iconResourcePath, Vector3.negativeInfinity, (sprite) =>
                    {
                        if (isAdaptParent)
                        {
                            // Fit-to-parent: the sprite's longer side fills the parent's matching
                            // side, and the other side is scaled by the aspect ratio. Example:
                            // parent 100x100 and a 200x100 sprite give 100x50; a 100x200 sprite
                            // gives 50x100.
                            float width = (parent as RectTransform).rect.width;
                            float height = (parent as RectTransform).rect.height;

                            if (sprite.rect.width > sprite.rect.height)
                            {
                                height = width / (sprite.rect.width / sprite.rect.height);
                            }
                            else
                            {
                                width = height * (sprite.rect.width / sprite.rect.height);
                            }

                            goImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                            goImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                        }

                        goImage.sprite = sprite;
                    }, true);
                }
            }

            // Activation and callBack happen as soon as the icon is set up, which can be before
            // the sprite load completes.
            go.SetActive(true);

            callBack?.Invoke(go);
        }, true);
    }
    #endregion

    #region PushAllPlayerAdditionalAttributeItemIconUI
    /// <summary>
    /// 压入所有狩猎玩家附加属性图标UI
    /// </summary>
    public static void PushAllPlayerAdditionalAttributeItemIconUI(Transform parent)
    {
        if (!parent)
        {
            return;
        }

        // The loop ends only when childCount drops, so it depends on Push moving child 0 out of
        // parent on each pass; index 0 is used because the remaining children shift down.
        while (parent.childCount > 0)
        {
            BaseSingleManage<PoolManage>.Instance.Push("Prefabs/UI/UI_PlayerDataItemIcon", parent.GetChild(0).gameObject);
        }
    }
    #endregion

    #region ConversionTimeString
    /// <summary>
    /// 转换时间字符
    /// </summary>
    public static string ConversionTimeString(this float time)
    {
        // Splits whole seconds into hours, minutes and seconds. Example: 3725 gives 1 hour, 2
        // minutes and 5 seconds.
        int fixedHours = Mathf.FloorToInt(time / 3600f);
        int fixedMinutes = Mathf.FloorToInt((time - fixedHours * 3600) / 60f);
        int fixedSeconds = Mathf.FloorToInt(time - fixedHours * 3600 - fixedMinutes * 60);

        // Units are prepended from seconds upward, each translated through LanguageManage, so the
        // text reads hours, minutes, seconds from left to right; zero hour and minute parts are
        // left out, and a time under one second yields 0.
        String timeString = "0";

        if (fixedSeconds > 0) { timeString = fixedSeconds + BaseSingleManage<LanguageManage>.Instance.Translate("秒"); }
        if (fixedMinutes > 0) { timeString = fixedMinutes + BaseSingleManage<LanguageManage>.Instance.Translate("分钟") + timeString; }
        if (fixedHours > 0) { timeString = fixedHours + BaseSingleManage<LanguageManage>.Instance.Translate("小时") + timeString; }

        return timeString;
    }
    #endregion
    #region 计时扩展调用
    /// <summary>
    /// 以扩展方法的形式开始循环计时（见 TimeExpand.StartCountdownTiming）
    /// </summary>
    public static void StartCountdownTiming(this object obj, TimeExpand.IObjectTimeScaleExpand objectTimeScaleController, string countdownTimingName, float countdownTime, int cycle, UnityAction executionFunction,
        UnityAction callBack = null, System.Func<bool> addStopTimeConditions = null, System.Func<bool> addEndExecutionConditions = null, UnityAction<float, int> outTimeCycleFunction = null,
        float defaultTime = 0, TimeEnum timeEnum = TimeEnum.deltaTime)
        => TimeExpand.StartCountdownTiming(obj, objectTimeScaleController, countdownTimingName, countdownTime, cycle, executionFunction, callBack, addStopTimeConditions, addEndExecutionConditions, outTimeCycleFunction, defaultTime, timeEnum);

    /// <summary>
    /// 以扩展方法的形式开始循环计时，计时绑定物体自身作为时间缩放控制器
    /// </summary>
    public static void StartCountdownTiming(this object obj, string countdownTimingName, float countdownTime, int cycle, UnityAction executionFunction, UnityAction callBack = null)
        => TimeExpand.StartCountdownTiming(obj, obj as TimeExpand.IObjectTimeScaleExpand, countdownTimingName, countdownTime, cycle, executionFunction, callBack);

    /// <summary>
    /// 以扩展方法的形式关闭指定循环计时
    /// </summary>
    public static void StopCountdownTiming(this object obj, string countdownTimingName) => TimeExpand.StopCountdownTiming(obj, countdownTimingName);
    #endregion


    #region TimeExpand
    /// <summary>
    /// 时间扩展
    /// </summary>
    public static class TimeExpand
    {
        /// <summary>
        /// 缓存计时器字典
        /// </summary>
        private static Dictionary<object, Dictionary<String, Coroutine>> timingDictionary = new Dictionary<object, Dictionary<string, Coroutine>>();

        /// <summary>
        /// Object时间缩放扩展接口
        /// </summary>
        public interface IObjectTimeScaleExpand
        {
            /// <summary>
            /// 物体时间缩放
            /// </summary>
            float objectTimeScale { get; set; }
            /// <summary>
            /// 是否排除时间
            /// </summary>
            bool isExcludeTime { get; set; }

            /// <summary>
            /// 全局时间停止
            /// </summary>
            void GlobalTimeStop(float objectTimeScale);
            /// <summary>
            /// 全局时间重启
            /// </summary>
            void GlobalTimeRestart();
        }

        /// <summary>
        /// 时间运行速度控制
        /// </summary>
        public static float TimeScaleControl
        {
            get
            {
                return Time.timeScale;
            }
            set
            {
                // Negative values are clamped to 0, which pauses scaled time instead of handing a
                // negative scale to Unity.
                Time.timeScale = Mathf.Max(0, value);
            }
        }

        /// <summary>
        /// 计时IEnumerator
        /// </summary>
        /// <param name="obj">计时绑定物体</param>
        /// <param name="countdownTimingName">计时器名称</param>
        /// <param name="countdownTime">触发计时函数所需计时</param>
        /// <param name="cycle">循环次数，-1为无限循环，0时会立即执行一次，而后停止</param>
        /// <param name="executionFunction">触发函数</param>
        /// <param name="callBack">全部结束后回调的函数</param>
        /// <param name="addStopTimeConditions">额外需要满足的关闭所有计时条件</param>
        /// <param name="addEndExecutionConditions">额外需要满足的结束循环计时条件， 代表此循环必须满足条件结束，才可以结束计时，优先级大于关闭所有计时器</param>
        /// <param name="outTimeCycleFunction">距离下次执行触发函数所要求的计数结果，剩余循环次数</param> 
        /// <param name="defaultTime">默认开始计时，第一次触发函数所需计时</param>
        /// <param name="timeEnum">计算类型枚举</param>
        /// <param name="objectTimeScaleExpand">物体时间缩放控制</param>
        private static System.Collections.IEnumerator CountdownTimingIEnumerator(object obj, string countdownTimingName, float countdownTime, int cycle, ToolExpand.TimeExpand.IObjectTimeScaleExpand objectTimeScaleExpand = null,
            TimeEnum timeEnum = TimeEnum.deltaTime, float defaultTime = 0, UnityAction executionFunction = null, UnityAction callBack = null,
            System.Func<bool> addStopTimeConditions = null, System.Func<bool> addEndExecutionConditions = null, UnityAction<float, int> outTimeCycleFunction = null)
        {
            // Stays 1 when no scale controller is given; with one, it is re-read every frame, so
            // scale changes take effect mid-countdown.
            float objectTimeScale = 1;

            bool continueExecution = true;
            // defaultTime only seeds the first wait; after each firing the counter restarts from
            // 0. Example: countdownTime 2 and defaultTime 1.5 fire after 0.5 seconds, then every 2
            // seconds.
            float time = defaultTime;
            // The starting count is kept so the gate below can still tell infinite, counted and
            // run-once timers apart after cycle has been decremented.
            float initialCycle = cycle;

            while (continueExecution)
            {
                bool determine = true;
                // WaitUntil evaluates this predicate once per frame. It adds the elapsed time,
                // reports progress and returns true only when the countdown is reached and the
                // extra condition allows it.
                yield return new WaitUntil(() =>
                {
                    if (objectTimeScaleExpand != null)
                    {
                        objectTimeScale = objectTimeScaleExpand.objectTimeScale;
                    }

                    switch (timeEnum)
                    {
                        case TimeEnum.fixedDeltaTime:
                            // Scaled modes follow Time.timeScale once: the fixed step is multiplied
                            // by it, and deltaTime already carries it. Unscaled modes ignore both
                            // scales.
                            time += Time.fixedDeltaTime * Time.timeScale * objectTimeScale;
                            break;
                        case TimeEnum.fixedUnscaledDeltaTime:
                            time += Time.fixedUnscaledDeltaTime;
                            break;
                        case TimeEnum.deltaTime:
                            time += Time.deltaTime * objectTimeScale;
                            break;
                        case TimeEnum.unscaledDeltaTime:
                            time += Time.unscaledDeltaTime;
                            break;
                        default:
                            // An unrecognised time mode ends the wait at once without adding time.
                            return true;
                    }

                    if (addStopTimeConditions != null)
                    {
                        // Re-evaluated every frame; while it returns false, time keeps
                        // accumulating and firing waits, then happens on the first frame it
                        // returns true.
                        determine = addStopTimeConditions();
                    }

                    if (outTimeCycleFunction != null)
                    {
                        // Receives the time left until the next firing, which goes negative while
                        // the condition above holds firing back, and the remaining cycle count.
                        outTimeCycleFunction(countdownTime - time, cycle);
                    }

                    return time >= countdownTime && determine;
                });

                // Fires for an infinite timer, for a counted timer with cycles left, or once for a
                // timer started with cycle 0.
                if (initialCycle == -1 || (initialCycle > 0 && cycle > 0) || (initialCycle == 0f && cycle == 0))
                {
                    if (executionFunction != null)
                    {
                        executionFunction();
                    }

                    // Resets to 0, so time past countdownTime in the firing frame is not carried
                    // into the next interval.
                    time = 0;
                }

                if (cycle != -1)
                {
                    // Counted timers stop when the decrement reaches 0 or below. Example: cycle 3
                    // fires three times (3 to 2, 2 to 1, 1 to 0), and cycle 0 fires once because
                    // the decrement gives -1.
                    continueExecution = --cycle > 0;
                }
                if (addEndExecutionConditions != null)
                {
                    if (cycle == -1)
                    {
                        // For an infinite timer the end condition is checked right after each
                        // firing, and a true result ends the loop.
                        continueExecution = !addEndExecutionConditions();
                    }
                    else
                    {
                        continueExecution = true;
                    }
                }
            }

            // Runs only when the loop finishes; stopping the coroutine from outside skips it.
            if (callBack != null)
            {
                callBack();
            }
        }

        /// <summary>
        /// 开始循环计时函数，决断方式为：Time.deltaTime
        /// <para>obj 计时绑定物体</para>
        /// <para>objectTimeScaleController 物体时间缩放控制器</para>
        /// <para>countdownTimingName 计时器名称</para>
        /// <para>countdownTime 触发计时函数所需计时</para>
        /// <para>cycle 循环次数，-1为无限循环，0时会立即执行一次，而后停止</para>
        /// <para>executionFunction 触发函数</para>
        /// <para>callBack 全部结束后回调的函数</para>
        /// <para>addStopTimeConditions 额外需要满足的关闭所有计时条件</para>  
        /// <para>addEndExecutionConditions 额外需要满足的结束循环计时条件， 代表此循环必须满足条件结束，才可以结束计时，优先级大于关闭所有计时器</para>
        /// <para>outTimeCycleFunction 距离下次执行触发函数所要求的计数结果，剩余循环次数</para>
        /// <para>defaultTime 默认开始计时，第一次触发函数所需计时</para>
        /// <para>timeEnum 计算类型枚举</para>
        /// </summary>
        public static void StartCountdownTiming(object obj, ToolExpand.TimeExpand.IObjectTimeScaleExpand objectTimeScaleController, string countdownTimingName, float countdownTime, int cycle, UnityAction executionFunction,
            UnityAction callBack = null, System.Func<bool> addStopTimeConditions = null, System.Func<bool> addEndExecutionConditions = null, UnityAction<float, int> outTimeCycleFunction = null,
            float defaultTime = 0, TimeEnum timeEnum = TimeEnum.deltaTime)
        {
            // Each owner object gets its own name table, created on first use; a null obj cannot
            // be a Dictionary key and throws here.
            if (!ToolExpand.TimeExpand.timingDictionary.ContainsKey(obj))
            {
                ToolExpand.TimeExpand.timingDictionary.Add(obj, new Dictionary<string, Coroutine>());
            }

            // A name already holding a running coroutine makes this call do nothing, so the first
            // timer's parameters stay in effect; the slot is free when it is absent or null.
            if (!ToolExpand.TimeExpand.timingDictionary[obj].ContainsKey(countdownTimingName) || ToolExpand.TimeExpand.timingDictionary[obj][countdownTimingName] == null)
            {
                // The coroutine is hosted on the MonoManage singleton, so obj need not be a
                // MonoBehaviour and does not own the coroutine; StopCountdownTiming or
                // RemoveDictionaryKey end it.
                ToolExpand.TimeExpand.timingDictionary[obj][countdownTimingName]
                    = BaseSingleManage<MonoManage>.Instance.StartCoroutine(
                        ToolExpand.TimeExpand.CountdownTimingIEnumerator(obj, countdownTimingName, countdownTime, cycle, objectTimeScaleController, timeEnum, defaultTime, executionFunction,
                        callBack = callBack + new UnityAction(() =>
                        {
                            // Appended to the caller's callBack, so natural completion clears the
                            // slot and the same name can be started again; it runs after the
                            // caller's action.
                            if (ToolExpand.TimeExpand.timingDictionary.ContainsKey(obj)
                            && ToolExpand.TimeExpand.timingDictionary[obj].ContainsKey(countdownTimingName)
                            && ToolExpand.TimeExpand.timingDictionary[obj][countdownTimingName] != null)
                            {
                                ToolExpand.TimeExpand.timingDictionary[obj][countdownTimingName] = null;
                            }
                        }), addStopTimeConditions, addEndExecutionConditions, outTimeCycleFunction)
                        );
            }
        }

        /// <summary>
        /// 关闭指定循环计时函数
        /// </summary>
        public static void StopCountdownTiming(object obj, string countdownTimingName)
        {
            if (ToolExpand.TimeExpand.timingDictionary.ContainsKey(obj)
                && ToolExpand.TimeExpand.timingDictionary[obj].ContainsKey(countdownTimingName)
                && ToolExpand.TimeExpand.timingDictionary[obj][countdownTimingName] != null)
            {
                // StopCoroutine skips the callBack chain, including its slot clearing, so the slot
                // is freed here instead.
                BaseSingleManage<MonoManage>.Instance.StopCoroutine(ToolExpand.TimeExpand.timingDictionary[obj][countdownTimingName]);
                ToolExpand.TimeExpand.timingDictionary[obj][countdownTimingName] = null;
            }
        }

        /// <summary>
        /// 移除计时函数字典键值对
        /// </summary>
        public static void RemoveDictionaryKey(object obj)
        {
            // Stops every running timer of obj and drops its table; otherwise the static
            // dictionary keeps obj as a key for the rest of the program.
            if (ToolExpand.TimeExpand.timingDictionary.ContainsKey(obj))
            {
                foreach (Coroutine coroutine in ToolExpand.TimeExpand.timingDictionary[obj].Values)
                {
                    if (coroutine != null)
                    {
                        BaseSingleManage<MonoManage>.Instance.StopCoroutine(coroutine);
                    }
                }
                ToolExpand.TimeExpand.timingDictionary[obj].Clear();
                ToolExpand.TimeExpand.timingDictionary.Remove(obj);
            }
        }

        /// <summary>
        /// 停止时间，后重启恢复时间
        /// <para>timeScale 游戏中时间缩放的比例</para>
        /// <para>restartTime 重启的时间</para>
        /// <para>callBack 重启后所需执行的函数</para>
        /// </summary>
        public static void StopRestartWorldTime(float timeScale, float restartTime = 0.25f, UnityAction callBack = null)
        {
            // Applies the new scale at once, then counts restartTime in unscaled time so the
            // countdown advances even at scale 0. Example: timeScale 0 with the default 0.25
            // freezes scaled time for a quarter second of real time, then resets it to 1 and calls
            // callBack.
            Time.timeScale = timeScale;

            // Started directly, not through StartCountdownTiming, so it has no dictionary slot and
            // cannot be stopped by name; cycle 0 makes it fire exactly once.
            BaseSingleManage<MonoManage>.Instance.StartCoroutine(ToolExpand.TimeExpand.CountdownTimingIEnumerator(null, string.Empty, restartTime, 0, null, TimeEnum.unscaledDeltaTime, 0, () =>
            {
                Time.timeScale = 1;

                if (callBack != null)
                {
                    callBack();
                }
            }));
        }
    }
    #endregion

    #region TransformRangePosition
    /// <summary>
    /// Transform物体范围位置组件
    /// </summary>
    public class TransformRangePosition
    {
        /// <summary>
        /// 左边范围位置
        /// </summary>
        public Vector3 RangeLeft { get; set; } = Vector3.negativeInfinity;
        /// <summary>
        /// 右边范围位置
        /// </summary>
        public Vector3 RangeRight { get; set; } = Vector3.negativeInfinity;
        /// <summary>
        /// 上边范围位置
        /// </summary>
        public Vector3 RangeTop { get; set; } = Vector3.negativeInfinity;
        /// <summary>
        /// 下边范围位置
        /// </summary>
        public Vector3 RangeBottom { get; set; } = Vector3.negativeInfinity;
    }
    #endregion

    #region IInteractiveItemController
    /// <summary>
    /// 可交互物控制器接口
    /// </summary>
    public interface IInteractiveItemController
    {
        /// <summary>
        /// 附加物体变换组件
        /// </summary>
        Transform AttachedTransform { get; }
        /// <summary>
        /// 是否需要长按获得按键输入
        /// </summary>
        bool NeedGetKey { get; }
        /// <summary>
        /// 是否允许进行交互
        /// </summary>
        bool AllowInteractive { get; }
        /// <summary>
        /// 是否交互中
        /// </summary>
        bool IsInteractiveing { get; set; }

        /// <summary>
        /// 通过按下键与可交互物进行交互
        /// </summary>
        void InteractiveGetKeyDown(PlayerController playerController = null);
        /// <summary>
        /// 通过获得键与可交互物进行交互
        /// </summary>
        void InteractiveGetKey(PlayerController playerController = null);
        /// <summary>
        /// 通过松开键与可交互物进行交互
        /// </summary>
        void InteractiveGetKeyUp(PlayerController playerController = null);
        /// <summary>
        /// 显示隐藏可交互物提示UI
        /// </summary>
        void ShowInteractiveUI(bool isShow);
    }
    #endregion

    #region IPlayerWearItemController
    /// <summary>
    /// 玩家携带道具接口
    /// </summary>
    public interface IPlayerWearItemController
    {
        //继承该类的脚本都应该有MonoBehaviour组件
        GameObject gameObject { get; }
        Transform transform { get; }
        string LoadResourcesPrefabsPath { get; }
        bool IsStopUse { get; }
        PlayerController ownerPlayerController { get; }
        /// <summary>
        /// 玩家穿戴道具存档数据
        /// </summary>
        PlayerWearItemDataClass PlayerWearItemData { get; }
        /// <summary>
        /// 玩家携带道具类型
        /// </summary>
        ItemTypeEnum PlayerWearItemType { get; }
        /// <summary>
        /// 道具使用一次后CD时间
        /// </summary>
        float UseWearItemCDTime { get; }
        float UseWearItemGetKeyTime { get; }
        /// <summary>
        /// 道具使用最大次数
        /// </summary>
        int UseWearItemMaxCount { get; }
        /// <summary>
        /// 道具使用次数
        /// </summary>
        float UseWearItemCount { get; }
        /// <summary>
        /// 道具使用有效时间
        /// </summary>
        float EffectiveUsingTime { get; }
        Transform IconPanel { get; }
        ItemController AttachedItemController { get; set; }
        string AttachedItemPrefabsPath { get; set; }
        int OriginalIndexOfAttachedItem { get; set; }
        bool AllowUse { get; }
        float RemainingStayTime { get; }
        float RemainingCDTime { get; }
        float RemainingEffectiveUsingTime { get; set; }
        /// <summary>
        /// 激活后的持续道具功能是否可用
        /// </summary>
        bool IsActivatingUsing { get; set; }

        /// <summary>
        /// Returns the interface type, so a call can be followed by further member access on the
        /// same item.
        /// </summary>
        ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null);

        /// <summary>
        /// 携带道具使用按键按下时回调的函数
        /// </summary> 
        UnityAction<IPlayerWearItemController> UseWearItemGetKeyDown { get; }
        /// <summary>
        /// 携带道具使用按键持续时回调的函数
        /// </summary> 
        UnityAction<IPlayerWearItemController> UseWearItemGetKey { get; }
        /// <summary>
        /// 携带道具使用按键抬起时回调的函数
        /// </summary> 
        UnityAction<IPlayerWearItemController> UseWearItemGetKeyUp { get; }
        UnityAction<int, IPlayerWearItemController> IKAnimation { get; }
        void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null);
        void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null);
        void ShowHideWearItem(bool isShow);
        void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null);
        void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null);
        void StopUsing();
        void DisengageEffect();
    }
    #endregion
}
