// The game's scene loader (missing from the first commit, written from its callers): loads a scene asynchronously and raises the scene-load events.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
/// <summary>
/// 场景加载管理器
/// </summary>
public class LoadSceneManage : BaseSingleManage<LoadSceneManage>
{
    /// <summary>
    /// 异步加载场景：依次触发 场景加载开始、场景加载（进度）、场景加载完成 事件，最后执行回调
    /// </summary>
    /// <param name="sceneName">场景名称</param>
    /// <param name="callBack">加载完成后的回调</param>
    /// <param name="prefixViewPath">加载过程中显示的UI面板路径（为空时不显示，加载完成后隐藏）</param>
    /// <param name="suffixViewPath">加载完成后显示的UI面板路径（为空时不显示）</param>
    public void LoadScene(string sceneName, UnityAction callBack = null, string prefixViewPath = "", string suffixViewPath = "")
    {
        BaseSingleManage<MonoManage>.Instance.StartCoroutine(LoadSceneIEnumerator(sceneName, callBack, prefixViewPath, suffixViewPath));
    }
    /// <summary>
    /// 异步加载场景的协程
    /// </summary>
    private IEnumerator LoadSceneIEnumerator(string sceneName, UnityAction callBack, string prefixViewPath, string suffixViewPath)
    {
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.场景加载开始);
        //显示加载过程中的面板
        if (!string.IsNullOrEmpty(prefixViewPath))
        {
            BaseSingleManage<UIManage>.Instance.ShowHidePanel<UIController>(this, prefixViewPath, true, CanvasUILayerEnum.顶层);
        }
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName);
        //加载中每帧更新进度
        while (!asyncOperation.isDone)
        {
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.场景加载, asyncOperation.progress);
            yield return null;
        }
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.场景加载, 1f);
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.场景加载完成);
        if (!string.IsNullOrEmpty(prefixViewPath))
        {
            BaseSingleManage<UIManage>.Instance.ShowHidePanel<UIController>(this, prefixViewPath, false, CanvasUILayerEnum.顶层);
        }
        //显示加载完成后的面板
        if (!string.IsNullOrEmpty(suffixViewPath))
        {
            BaseSingleManage<UIManage>.Instance.ShowHidePanel<UIController>(this, suffixViewPath, true, CanvasUILayerEnum.顶层);
        }
        callBack?.Invoke();
    }
}
