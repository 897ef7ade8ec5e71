// The game's object pool (missing from the first commit, written from its callers): keeps pushed objects by resource path and hands them out again.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 对象池管理器：以资源路径为键，缓存回收的物体（GameObject）和资源（Sprite、Material、VolumeProfile、AudioClip等）
/// </summary>
public class PoolManage : BaseSingleManage<PoolManage>
{
    /// <summary>
    /// 资源路径与回收物体列表的字典
    /// </summary>
    private Dictionary<string, List<Object>> poolDictionary = new Dictionary<string, List<Object>>();
    /// <summary>
    /// 回收的GameObject挂载的根物体（场景切换时不销毁）
    /// </summary>
    private Transform PoolRoot
    {
        get
        {
            // Unity's object check also treats a destroyed root as missing, so a fresh Pool object
            // is made once the old one is gone.
            if (!poolRoot)
            {
                GameObject poolRootGameObject = new GameObject("Pool");
                Object.DontDestroyOnLoad(poolRootGameObject);
                poolRoot = poolRootGameObject.transform;
            }
            return poolRoot;
        }
    }
    private Transform poolRoot;
    /// <summary>
    /// 对象池中是否已有该资源路径
    /// </summary>
    /// <param name="path">资源路径</param>
    public bool ContainsKey(string path)
    {
        return poolDictionary.ContainsKey(path);
    }
    /// <summary>
    /// 从对象池获取GameObject
    /// </summary>
    public void Get(string path, Vector3 position, UnityAction<GameObject> callBack, bool isAddPoolList = true)
    {
        Get<GameObject>(path, position, callBack, isAddPoolList);
    }
    /// <summary>
    /// 从对象池获取物体：有回收的物体时重新激活后返回，否则通过资源管理器加载（GameObject会实例化）
    /// </summary>
    /// <typeparam name="T">物体类型</typeparam>
    /// <param name="path">资源路径</param>
    /// <param name="position">GameObject的放置位置（Vector3.negativeInfinity 表示不改变位置）</param>
    /// <param name="callBack">获取到物体后的回调（加载失败时参数为null）</param>
    /// <param name="isAddPoolList">是否异步加载</param>
    public void Get<T>(string path, Vector3 position, UnityAction<T> callBack, bool isAddPoolList = true) where T : Object
    {
        // The empty list is created even when nothing is stored, so ContainsKey is true for any
        // path ever requested through Get or Push.
        if (!poolDictionary.ContainsKey(path))
        {
            poolDictionary.Add(path, new List<Object>());
        }
        List<Object> poolList = poolDictionary[path];
        //已被销毁的物体不再使用
        poolList.RemoveAll(item => item == null);
        // Hands out the most recently pushed object first (last in, first out).
        if (poolList.Count > 0)
        {
            // If the stored object is not a T, the cast gives null; the entry is still removed and
            // callBack receives null.
            T obj = poolList[poolList.Count - 1] as T;
            poolList.RemoveAt(poolList.Count - 1);
            if (obj is GameObject pooledGameObject)
            {
                // Undoes the parenting under PoolRoot done by Push and moves the object back to
                // the scene root.
                pooledGameObject.transform.SetParent(null, false);
                // Vector3.negativeInfinity keeps the object where it was when pushed.
                if (!IsNoPosition(position))
                {
                    pooledGameObject.transform.position = position;
                }
                pooledGameObject.SetActive(true);
            }
            callBack?.Invoke(obj);
            return;
        }
        // True takes the asynchronous load, whose callback may run in a later frame; false loads
        // and calls back before Get returns.
        if (isAddPoolList)
        {
            BaseSingleManage<ResourceManage>.Instance.LoadResourceAsync<T>(path, (asset) =>
            {
                // A null asset passes through CreateObject unchanged, so callBack then receives
                // null.
                callBack?.Invoke(CreateObject(asset, position));
            });
        }
        else
        {
            callBack?.Invoke(CreateObject(BaseSingleManage<ResourceManage>.Instance.LoadResource<T>(path), position));
        }
    }
    /// <summary>
    /// 回收物体到对象池（GameObject会被隐藏并挂到对象池根物体下）
    /// </summary>
    /// <typeparam name="T">物体类型</typeparam>
    /// <param name="path">资源路径</param>
    /// <param name="obj">回收的物体</param>
    public void Push<T>(string path, T obj) where T : Object
    {
        // Unity's object check also rejects destroyed objects, which are never stored.
        if (!obj)
        {
            return;
        }
        if (!poolDictionary.ContainsKey(path))
        {
            poolDictionary.Add(path, new List<Object>());
        }
        if (obj is GameObject pushGameObject)
        {
            // Deactivated before reparenting so the stored object stops updating and rendering
            // while pooled.
            pushGameObject.SetActive(false);
            pushGameObject.transform.SetParent(PoolRoot, false);
        }
        //同一物体只回收一次
        if (!poolDictionary[path].Contains(obj))
        {
            // A second push of the same object is ignored, so Get cannot hand one object to two
            // callers.
            poolDictionary[path].Add(obj);
        }
    }
    /// <summary>
    /// 由加载的资源创建物体：GameObject实例化到指定位置，其他资源直接返回
    /// </summary>
    private T CreateObject<T>(T asset, Vector3 position) where T : Object
    {
        if (asset is GameObject prefab)
        {
            // With no position the copy keeps the prefab's own placement; otherwise it goes to the
            // given point with the prefab's rotation.
            GameObject instance = IsNoPosition(position)
                ? Object.Instantiate(prefab)
                : Object.Instantiate(prefab, position, prefab.transform.rotation);
            return instance as T;
        }
        // Assets that are not GameObjects, such as sprites or clips, are returned as loaded.
        return asset;
    }
    /// <summary>
    /// 是否为不指定位置（Vector3.negativeInfinity）
    /// </summary>
    private bool IsNoPosition(Vector3 position)
    {
        // Only x is tested: (-inf, 0, 0) counts as no position, while (0, -inf, 0) would be
        // applied as a real position.
        return float.IsNegativeInfinity(position.x);
    }
}
