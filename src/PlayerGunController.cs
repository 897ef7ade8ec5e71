using UnityEngine;

/// <summary>
/// 玩家枪支控制器
/// </summary>
public class PlayerGunController : MonoBehaviour
{
}
