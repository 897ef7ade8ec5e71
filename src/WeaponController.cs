using UnityEngine;

/// <summary>
/// 武器控制器
/// </summary>
public class WeaponController : MonoBehaviour { }
