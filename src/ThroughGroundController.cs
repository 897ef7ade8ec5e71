/*
 * Makes a one-way platform by switching the first BoxCollider on this object between solid and
 * trigger. Player contacts and overlaps pick the mode. The collider is solid when the player
 * enters at or above the platform's origin or rises out of the trigger, and passable otherwise.
 * Through forces it passable until the player leaves the trigger.
 */
using UnityEngine;

/// <summary>
/// 陷阱触发物体之可穿透地面
/// </summary>
public class ThroughGroundController : MonoBehaviour
{
    bool mandatoryThrough;//玩家是否强制穿过，玩家按下穿透键后为true（当玩家在平台下方时不用改）

    BoxCollider[] throughGroundColliders;//地面碰撞体数组（0：在平台上方也不能穿的碰撞体       1：在平台上下方都b能穿的碰撞体       可自行添加其他碰撞体）

    private void Start()
    {
        // The order follows GetComponents, and only element 0 is ever toggled or measured.
        throughGroundColliders = GetComponents<BoxCollider>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Player")
        {
            // The collider stays solid while the player stands on it or bumps it.
            AllowThrough(false);

            Rigidbody _rb = collision.transform.GetComponent<Rigidbody>();
            //只有当玩家向上跳时，可以修改玩家向上速度，限制其穿过（玩家穿越是为了更好的玩家操作体验）
            if (_rb.velocity.y > 0f)
            {
                _rb.velocity = new Vector3(_rb.velocity.x, 0);
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.transform.tag == "Player")
        {
            // Once contact ends, the collider becomes passable again, so the trigger checks decide
            // the next state.
            AllowThrough(true);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            //mandatoryThrough为false且玩家位置比地方的y高时不允许触发
            if (!mandatoryThrough && other.transform.position.y >= transform.position.y)
            {
                AllowThrough(false);
            }
            else
            {
                AllowThrough(true);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            //强制穿过修改为false
            mandatoryThrough = false;

            var _collider = other.transform.GetComponent<Rigidbody>();
            if (_collider.velocity.y > 0)
            {
                // When the player rises out of the trigger, the collider turns solid, the rise
                // stops and the player is lifted to 0.01 below the collider's top. With the top at
                // 5 and the player at 4.3, the player moves up 0.69 to 4.99.
                AllowThrough(false);

                //修改玩家Y方向的速度
                _collider.velocity = new Vector3(_collider.velocity.x, 0);
                //修改玩家位置
                float _positionY = throughGroundColliders[0].bounds.max.y - other.transform.position.y - 0.01f;
                other.transform.position += new Vector3(0, _positionY, 0);
            }
        }
    }

    /// <summary>
    /// 强制穿过
    /// </summary>
    public void Through()
    {
        // This flag makes OnTriggerEnter leave the collider passable even for a player above it,
        // until OnTriggerExit clears the flag.
        mandatoryThrough = true;

        AllowThrough(true);
    }

    /// <summary>
    /// 是否允许穿透
    /// </summary>
    public void AllowThrough(bool isThrough)
    {
        throughGroundColliders[0].isTrigger = isThrough;
    }
}
