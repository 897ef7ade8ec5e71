// The game's resource manager (missing from the first commit, written from its callers): loads assets by path through UnityEngine.Resources.
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 资源加载管理器（路径相对于 Resources/）
/// </summary>
public class ResourceManage : BaseSingleManage<ResourceManage>
{
    /// <summary>
    /// 同步加载资源
    /// </summary>
    /// <typeparam name="T">资源类型</typeparam>
    /// <param name="path">资源路径</param>
    /// <returns>加载到的资源，没有时为null</returns>
    public T LoadResource<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
    /// <summary>
    /// 异步加载资源，加载完成后执行回调
    /// </summary>
    /// <typeparam name="T">资源类型</typeparam>
    /// <param name="path">资源路径</param>
    /// <param name="callBack">加载完成的回调（没有资源时参数为null）</param>
    public void LoadResourceAsync<T>(string path, UnityAction<T> callBack) where T : Object
    {
        ResourceRequest resourceRequest = Resources.LoadAsync<T>(path);
        //已经加载完成时直接回调
        if (resourceRequest.isDone)
        {
            callBack?.Invoke(resourceRequest.asset as T);
            return;
        }
        resourceRequest.completed += (asyncOperation) =>
        {
            callBack?.Invoke(resourceRequest.asset as T);
        };
    }
    /// <summary>
    /// 加载文件夹下的所有资源
    /// </summary>
    /// <typeparam name="T">资源类型</typeparam>
    /// <param name="path">文件夹路径</param>
    /// <returns>文件夹下所有该类型的资源</returns>
    public T[] LoadAllResource<T>(string path) where T : Object
    {
        return Resources.LoadAll<T>(path);
    }
}
