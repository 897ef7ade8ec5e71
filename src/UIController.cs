/*
 * Base behaviour for Canvas-based UI objects. It caches child components looked up by name, shows
 * or hides its own GameObject, and plays UI sounds through SoundManage. Every Text below it is
 * translated through LanguageManage when the object is enabled and whenever the language-change
 * event fires. Awake subscribes to that event and OnDestroy unsubscribes, so subclasses that
 * override either method need to call the base version.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// UI物体管理基类
/// 所有使用了Canvas的物体都应继承自该类
/// </summary>
public class UIController : MonoBehaviour
{
    protected CharacterController characterController { get;  set; }
    /// <summary>
    /// Maps a child name to the components found under that name. One name can hold several
    /// component types, each added the first time it is requested.
    /// </summary>
    private Dictionary<string, List<Component>> childDictionary = new Dictionary<string, List<Component>>();

    /// <summary>
    /// Returns the first cached component of type T for the name, otherwise falls back to a
    /// hierarchy search that also fills the cache. For example,
    /// GetChildControl&lt;Text&gt;("Title") followed by GetChildControl&lt;Button&gt;("Title")
    /// searches twice and leaves both components in the list for "Title".
    /// </summary>
    public T GetChildControl<T>(string childName) where T : Component
    {
        if (childDictionary.ContainsKey(childName))
        {
            for (int i = 0; i < childDictionary[childName].Count; i++)
            {
                if (childDictionary[childName][i] is T)
                {
                    return (T)childDictionary[childName][i];
                }
            }
        }
        return FindChildControl<T>(childName);
    }
    private T FindChildControl<T>(string childName) where T : Component
    {
        //找到子物体
        Transform childTransform = ToolExpand.FindTransformByName(transform, childName);
        // A name not found in the hierarchy returns null and caches nothing. A name that is found
        // but lacks T gets a list with no T in it, so later calls for T search again.
        if (childTransform != null)
        {
            //获取子物体的自定义组件
            T t = null;
            t = childTransform.GetComponent<T>();
            //儿子的儿子可能是同名的物体
            //所以对于同名儿子相互的引用应该由他们的父亲来管理
            //父亲需要管理所有的儿子（包括儿子）
            if (childDictionary.ContainsKey(childName))
            {
                if (t != null)
                {
                    childDictionary[childName].Add(t);
                }
            }
            else
            {
                List<Component> childList = new List<Component>();
                if (t != null)
                {
                    childList.Add(t);
                }
                childDictionary.Add(childName, childList);
            }
            return t;
        }
        return null;
    }
    /// <summary>
    /// 显示面板
    /// </summary>
    public virtual void ShowHidePanel(bool isShow)
    {
        gameObject.SetActive(isShow);
        // Scale is reset to one on both show and hide.
        transform.localScale = Vector3.one;
    }
    /// <summary>
    /// 所服务的角色控制器
    /// </summary>
    /// <param name="cc"></param>
    public void SetCharacterController(CharacterController cc)
    {
        this.characterController = cc;
    }
    /// <summary>
    /// 计算屏幕坐标
    /// </summary>
    /// <returns></returns>
    public virtual Vector3 CalculateScreenPosition()
    {
        // The base class has no position to report and returns Vector3.negativeInfinity.
        return Vector3.negativeInfinity;
    }
    /// <summary>
    /// 播放设置激活的音效
    /// </summary>
    public void PlaySetActiveItemSound()
    {
        // Spawned at the camera's position with no owner; the UI sound type selects the UI mute
        // and volume settings.
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.UI音效,
                                                                      BaseSingleManage<CameraManage>.Instance.CameraTransform.position,
                                                                      "UI/SetActive", null,
                                                                      (AudioSource audioSource) =>
                                                                      {
                                                                          if (!audioSource)
                                                                          {
                                                                              return;
                                                                          }
                                                                          audioSource.Play();
                                                                      });
    }
    /// <summary>
    /// 播放按钮点击的音效
    /// </summary>
    public void PlayButtonClickSound()
    {
        // Same flow as PlaySetActiveItemSound, with the confirm clip.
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
    /// <summary>
    /// 转换掉预制体Text组件的字符串语言
    /// </summary>
    protected virtual void TranslateAllText()
    {
        if (transform)
        {
            //转换所有Text的字符为本地语言
            List<Text> textList = ToolExpand.GetAllComponents<Text>(transform);
            if (textList != null && textList.Count > 0)
            {
                foreach (var item in textList)
                {
                    if (!item)
                    {
                        continue;
                    }
                    // Each Text's current string is the input to Translate and is replaced by the
                    // result.
                    item.text = BaseSingleManage<LanguageManage>.Instance.Translate(item.text);
                }
            }
        }
    }
    protected virtual void Awake()
    {
        //添加切换语言监听事件
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.更改语言种类, TranslateAllText);
    }
    protected virtual void OnEnable()
    {
        //转换语言
        TranslateAllText();
    }
    /// <summary>
    /// Empty hooks that subclasses override; calling the base version does nothing.
    /// </summary>
    protected virtual void Start() { }
    protected virtual void Update() { }
    protected virtual void FixedUpdate() { }
    protected virtual void OnDisable() { }

    public bool ShowStatus { get;  set; } = true;
    /// <summary>
    /// Removes the listener added in Awake so language events no longer reach a destroyed object,
    /// and passes itself to ToolExpand.TimeExpand.RemoveDictionaryKey.
    /// </summary>
    protected virtual void OnDestroy()
    {
        //移除所有引用该Transform的字典键值对
        ToolExpand.TimeExpand.RemoveDictionaryKey(this);
        //移除监听
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener(EventEnum.更改语言种类, TranslateAllText);
    }
}
