// The game's per-frame helper behaviour (missing from the first commit): the MonoBehaviour that MonoManage runs its coroutines and update listeners on.
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 公共Mono控制器，供MonoManage开启协程和执行帧更新事件
/// </summary>
public class MonoController : MonoBehaviour
{
    /// <summary>
    /// 每帧执行的事件
    /// </summary>
    public UnityAction updateEvent;

    private void Update()
    {
        updateEvent?.Invoke();
    }
}
