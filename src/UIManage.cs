/*
 * Owns the UI canvas and the panels shown on it. The Canvas property instantiates the canvas
 * prefab on first use, keeps it across scene loads and sets it to render through the UI effect
 * camera, repeated after every scene load. Three layer properties find the bottom, middle and top
 * layer transforms under the canvas. ShowHidePanel and ShowHidePanelAsync look up a panel by owner
 * object and prefab path. When the panel is missing or destroyed they create it from resources or
 * the pool, parent it to the chosen layer and cache it, then show or hide it. RemoveDictionaryKey
 * releases one owner's panels, returning pooled ones to the pool and destroying the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// UI面板管理器
/// </summary>
public class UIManage : BaseSingleManage<UIManage>
{
    private RectTransform canvasTransform;
    /// <summary>
    /// 底层UI层级
    /// </summary>
    public Transform BottomUILayer
    {
        get
        {
            // Found by name under Canvas on first access and cached. A destroyed reference tests
            // false, so it is searched for again, and reading this property also creates the
            // canvas if it does not exist yet.
            if (!bottomUILayer)
            {
                bottomUILayer = ToolExpand.FindTransformByName(Canvas, "BottomUILayer");
            }
            return bottomUILayer;
        }
    }
    private Transform bottomUILayer;
    /// <summary>
    /// 中间UI层级
    /// </summary>
    public Transform MiddleUILayer
    {
        get
        {
            // Same lazy lookup as BottomUILayer, for the middle layer.
            if (!middleUILayer)
            {
                middleUILayer = ToolExpand.FindTransformByName(Canvas, "MiddleUILayer");
            }
            return middleUILayer;
        }
    }
    private Transform middleUILayer;
    /// <summary>
    /// 顶层UI层级
    /// </summary>
    public Transform TopUILayer
    {
        get
        {
            // Same lazy lookup as BottomUILayer, for the top layer.
            if (!topUILayer)
            {
                topUILayer = ToolExpand.FindTransformByName(Canvas, "TopUILayer");
            }
            return topUILayer;
        }
    }
    private Transform topUILayer;
    /// <summary>
    /// 画布
    /// </summary>
    public RectTransform Canvas
    {
        get
        {
            if (!canvasTransform)
            {
                //实例化画布
                GameObject canvasObj = BaseSingleManage<ResourceManage>.Instance.LoadResource<GameObject>("Base/UI/Canvas");
                // canvasTransform must be assigned before ResetCanvas runs. ResetCanvas reads
                // CanvasComponent, which reads this property again, and an unassigned field at
                // that point would start another instantiation.
                canvasTransform = UnityEngine.Object.Instantiate(canvasObj).transform.GetComponent<RectTransform>();
                ResetCanvas();
                //场景转换时不销毁
                Object.DontDestroyOnLoad(canvasTransform);
            }
            return canvasTransform;
        }
    }
    public Canvas CanvasComponent
    {
        get
        {
            // Calls GetComponent on every access; nothing is cached.
            return Canvas.GetComponent<Canvas>();
        }
    }
    public Camera CanvasWorldCamera
    {
        get
        {
            // Falls back to Camera.main when the canvas has no camera assigned.
            if (CanvasComponent.worldCamera != null)
            {
                return CanvasComponent.worldCamera;
            }
            return Camera.main;
        }
    }
    /// <summary>
    /// 存储不同GameObject和UIController的关联字典
    /// </summary>
    private Dictionary<object, Dictionary<string, UIController>> panelControllerDictionary = new Dictionary<object, Dictionary<string, UIController>>();
    public UIManage()
    {
        //场景切换时，重置画布的参数
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.场景加载完成, ResetCanvas);
    }
    /// <summary>
    /// 显示/隐藏面板
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="t">存储自定义UI组件的脚本挂载的物体，一般为gameobject</param>
    /// <param name="panelPath">目标UI的Prefabs路径（相对于Prefabs/，以/分割）</param>
    /// <param name="isShow">显示/隐藏</param>
    /// <param name="canvasUILayerEnum">UI所在的层级</param>
    /// <returns></returns>
    public T ShowHidePanel<T>(object t, string panelPath, bool isShow, CanvasUILayerEnum canvasUILayerEnum = CanvasUILayerEnum.中间层,CharacterController characterController = null, bool needPool = false) where T : UIController
    {
        // Returns null when no canvas could be obtained.
        if (!Canvas)
        {
            return null;
        }
        //需要挂载的父物体
        Transform parentTransform = null;
        // An unlisted layer leaves the parent null, which puts a new panel at the scene root.
        switch (canvasUILayerEnum)
        {
            case CanvasUILayerEnum.底层:
                parentTransform = BottomUILayer;
                break;
            case CanvasUILayerEnum.中间层:
                parentTransform = MiddleUILayer;
                break;
            case CanvasUILayerEnum.顶层:
                parentTransform = TopUILayer;
                break;
            default:
                break;
        }
        T panelController = null;
        // A cached entry that has since been destroyed is removed here and the call is retried,
        // as the async version does.
        if (panelControllerDictionary.ContainsKey(t) && panelControllerDictionary[t].ContainsKey(panelPath))
        {
            if (!panelControllerDictionary[t][panelPath])
            {
                //缓存中的面板丢失了，移除掉后再进行一次显示隐藏操作
                panelControllerDictionary[t].Remove(panelPath);
                return ShowHidePanel<T>(t, panelPath, isShow, canvasUILayerEnum, characterController, needPool);
            }
            // as T yields null when the cached controller is of another type, and then nothing is
            // shown.
            panelController = panelControllerDictionary[t][panelPath] as T;
        }
        else
        {
            if (!panelControllerDictionary.ContainsKey(t))
            {
                panelControllerDictionary.Add(t, new Dictionary<string, UIController>());
            }
            if (needPool)
            {
                // panelController is set only inside this callback and is read right after the
                // call, made with the synchronous flag. It stays null unless the callback has
                // already run by then.
                BaseSingleManage<PoolManage>.Instance.Get<GameObject>(panelPath, Vector3.negativeInfinity, (GameObject go_UIPanel) =>
                {
                    go_UIPanel.transform.SetParent(parentTransform, false);
                    panelController = go_UIPanel.GetComponent<T>();
                },false);
            }
            else
            {
                // A prefab without T leaves an instantiated GameObject with no cached controller,
                // and null is returned.
                GameObject go_UIPanel = UnityEngine.Object.Instantiate(BaseSingleManage<ResourceManage>.Instance.LoadResource<GameObject>(panelPath));
                go_UIPanel.transform.SetParent(parentTransform, false);
                panelController = go_UIPanel.GetComponent<T>();
            }
            // Only a non-null controller is cached, so a later call for this path tries creation
            // again.
            if (panelController != null && !panelControllerDictionary[t].ContainsKey(panelPath))
            {
                //添加UI物体和脚本的字典键值对
                panelControllerDictionary[t].Add(panelPath, panelController);
            }
        }
        if (panelController != null)
        {
            //设置UI所服务的角色控制器
            if (characterController)
            {
                panelController.SetCharacterController(characterController);
            }
            panelController.ShowHidePanel(isShow);
        }
        return panelController;
    }
    /// <summary>
    /// 显示/隐藏面板（异步）
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="obj">存储自定义UI组件的脚本挂载的物体，一般为gameobject</param>
    /// <param name="panelPath">目标UI的Prefabs路径（相对于Prefabs/，以/分割）</param>
    /// <param name="isShow">显示/隐藏</param>
    /// <param name="canvasUILayerEnum">UI所在的层级</param>
    /// <param name="characterController">UI的所有者角色（可为Null）</param>
    /// <param name="callBack">回调</param>
    public void ShowHidePanelAsync<T>(object obj, string panelPath, bool isShow = true, CanvasUILayerEnum canvasUILayerEnum = CanvasUILayerEnum.中间层, CharacterController characterController = null, UnityAction<T> callBack = null, bool needPool = false) where T : UIController
    {
        //需要挂载的父物体
        Transform parentTransform = null;
        switch (canvasUILayerEnum)
        {
            case CanvasUILayerEnum.底层:
                parentTransform = BottomUILayer;
                break;
            case CanvasUILayerEnum.中间层:
                parentTransform = MiddleUILayer;
                break;
            case CanvasUILayerEnum.顶层:
                parentTransform = TopUILayer;
                break;
            default:
                break;
        }
        // On a cache hit, unlike the synchronous method, the panel is reparented to the requested
        // layer on every call, so the layer argument can move an existing panel.
        if (panelControllerDictionary.ContainsKey(obj) && panelControllerDictionary[obj].ContainsKey(panelPath))
        {
            T panelController = panelControllerDictionary[obj][panelPath] as T;
            // A destroyed controller tests false. The entry is dropped and the call recurses, and
            // the recursive call takes the creation branch.
            if (!panelController)
            {
                //缓存中的面板丢失了，移除掉后再进行一次显示隐藏操作
                panelControllerDictionary[obj].Remove(panelPath);
                ShowHidePanelAsync<T>(obj, panelPath, isShow, canvasUILayerEnum, characterController, callBack, needPool);
                return;
            }
            //已经存在所需要的UI面板，直接显示隐藏
            if (characterController)
            {
                panelController.SetCharacterController(characterController);
            }
            panelController.transform.SetParent(parentTransform, false);
            panelController.ShowHidePanel(isShow);
            //返回回调，供回调函数进行后续操作
            callBack?.Invoke(panelController);
        }
        else
        {
            if (!panelControllerDictionary.ContainsKey(obj))
            {
                panelControllerDictionary.Add(obj, new Dictionary<string, UIController>());
            }
            if (needPool)
            {
                // Pool path with the asynchronous flag. An object without T stays where it was
                // parented and the callback never fires. If another request cached this path
                // first, this object is still shown and passed to the callback but is not cached.
                BaseSingleManage<PoolManage>.Instance.Get<GameObject>(panelPath,Vector3.negativeInfinity, (GameObject go_panel) =>
                {
                    go_panel.transform.SetParent(parentTransform, false);
                    T panelController = go_panel.GetComponent<T>();
                    if (!panelController)
                    {
                        return;
                    }
                    if (!panelControllerDictionary[obj].ContainsKey(panelPath))
                    {
                        //添加目标UI物体组件和UI物体的关联
                        panelControllerDictionary[obj].Add(panelPath, panelController);
                    }
                    //设置UI所服务的角色控制器
                    if (characterController)
                    {
                        panelController.SetCharacterController(characterController);
                    }
                    panelController.ShowHidePanel(isShow);
                    //返回回调，供回调函数进行后续操作
                    callBack?.Invoke(panelController);
                },true);
            }
            else
            {
                BaseSingleManage<ResourceManage>.Instance.LoadResourceAsync<GameObject>(panelPath, (goPrefabr) =>
                {
                    // Two requests started before either finishes both reach this branch.
                    // Whichever completes second returns here without instantiating and without
                    // calling its callback.
                    if (panelControllerDictionary[obj].ContainsKey(panelPath))
                    {
                        return;
                    }
                    //实例化物体到场景
                    GameObject go_UIPanel = UnityEngine.Object.Instantiate(goPrefabr);
                    go_UIPanel.transform.SetParent(parentTransform, false);
                    //可能在回调中需要获取面板上的自定义控制脚本，方便后续的UI控制
                    T panelController = go_UIPanel.GetComponent<T>();
                    if (panelController != null)
                    {
                        //添加目标UI物体组件和UI物体的关联
                        panelControllerDictionary[obj].Add(panelPath, panelController);
                        //设置UI所服务的角色控制器
                        if (characterController)
                        {
                            panelController.SetCharacterController(characterController);
                        }
                        panelController.ShowHidePanel(isShow);
                        //返回回调，供回调函数进行后续操作
                        callBack?.Invoke(panelController);
                    }
                    else
                    {
                        // A prefab without T is destroyed at once and the callback is not invoked.
                        UnityEngine.Object.Destroy(go_UIPanel);
                    }
                });
            }
        }
    }
    /// <summary>
    /// 移除某个物体在UI管理器中的引用
    /// </summary>
    /// <param name="t">存储自定义UI组件的脚本挂载的物体，一般为gameobject</param>
    public void RemoveDictionaryKey(Transform t)
    {
        //清理引用
        if (panelControllerDictionary.ContainsKey(t))
        {
            foreach (var item in panelControllerDictionary[t])
            {
                if (item.Value == null)
                {
                    continue;
                }
                // A panel goes back to the pool only when a pool manager instance exists and has
                // the panel path as a key; otherwise the panel object is destroyed.
                if (BaseSingleManage<PoolManage>.IsExistInstance && BaseSingleManage<PoolManage>.Instance.ContainsKey(item.Key))
                {
                    BaseSingleManage<PoolManage>.Instance.Push<GameObject>(item.Key, item.Value.gameObject);
                }
                else
                {
                    UnityEngine.Object.Destroy(item.Value.gameObject);
                }
            }
            panelControllerDictionary[t].Clear();
            // Only entries whose owner key is this Transform are released. Once the owner entry is
            // removed, later requests from this owner create fresh panels.
            panelControllerDictionary.Remove(t);
        }
    }
    /// <summary>
    /// 清理UI字典存储
    /// </summary>
    private void ClearUI()
    {
        // Iterates a copy so that removing owners from panelControllerDictionary inside the loop
        // does not break the enumeration.
        foreach (var item in new Dictionary<object, Dictionary<string, UIController>>(panelControllerDictionary))
        {
            if (item.Key == null)
            {
                continue;
            }
            foreach (var subItem in item.Value)
            {
                if (subItem.Value != null)
                {
                    UnityEngine.Object.Destroy(subItem.Value.gameObject);
                }
            }
            panelControllerDictionary.Remove(item.Key);
        }
    }
    /// <summary>
    /// 重置画布
    /// </summary>
    private void ResetCanvas()
    {
        // Runs when the canvas is created and after each scene load, each time taking whatever
        // camera CameraManage reports as UIEffectCamera.
        CanvasComponent.renderMode = RenderMode.ScreenSpaceCamera;
        CanvasComponent.worldCamera = BaseSingleManage<CameraManage>.Instance.UIEffectCamera;
    }
    /// <summary>
    /// 播放按钮点击的音效
    /// </summary>
    public void PlayButtonClickSound()
    {
        // Same confirm sound as UIController.PlayButtonClickSound, for callers that have no panel
        // instance.
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.UI音效,
                                                                      BaseSingleManage<CameraManage>.Instance.CameraTransform.position,
                                                                      "UI/Confirm", null,
                                                                      (AudioSource audioSource) =>
                                                                      {
                                                                          if (!audioSource)
                                                                          {
                                                                              return;
                                                                          }
                                                                          audioSource.Play();
                                                                      });
    }
}
