// The game's Mono manager (missing from the first commit, written from its callers): coroutines and per-frame listeners for classes that are not MonoBehaviours.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 公共Mono管理器：让非MonoBehaviour的类也能开启协程和添加帧更新事件
/// </summary>
public class MonoManage : BaseSingleManage<MonoManage>
{
    private MonoController monoController;
    /// <summary>
    /// 所有帧更新事件（控制器被销毁重建后依然保留）
    /// </summary>
    private UnityAction updateEvent;
    /// <summary>
    /// 公共Mono控制器（不存在或已被销毁时重新创建，场景切换时不销毁）
    /// </summary>
    private MonoController Controller
    {
        get
        {
            if (!monoController)
            {
                GameObject monoGameObject = new GameObject("MonoController");
                Object.DontDestroyOnLoad(monoGameObject);
                monoController = monoGameObject.AddComponent<MonoController>();
                monoController.updateEvent = updateEvent;
            }
            return monoController;
        }
    }
    /// <summary>
    /// 添加帧更新事件
    /// </summary>
    /// <param name="action">每帧执行的函数</param>
    public void AddUpdateEventListener(UnityAction action)
    {
        updateEvent += action;
        Controller.updateEvent = updateEvent;
    }
    /// <summary>
    /// 开启协程
    /// </summary>
    /// <param name="routine">协程函数</param>
    /// <returns>开启的协程</returns>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        return Controller.StartCoroutine(routine);
    }
    /// <summary>
    /// 停止协程
    /// </summary>
    /// <param name="coroutine">需要停止的协程</param>
    public void StopCoroutine(Coroutine coroutine)
    {
        //控制器已被销毁时，其上的协程也已停止
        if (monoController && coroutine != null)
        {
            monoController.StopCoroutine(coroutine);
        }
    }
}
