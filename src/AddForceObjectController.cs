/*
 * Pushes rigidbodies tagged Player or Enemy that touch or enter this collider, and plays a looping
 * positional sound while the player is nearby. On first contact the body's velocity is replaced by
 * Force. While the contact lasts and IsStayForce is set, Force is also added as an impulse every
 * physics step. A player without a PlayerController, or one that is dodging, is ignored. Update
 * checks distance to the player each frame and starts or silences the sound. The time stop and
 * restart overrides pass this object's time scale to SoundManage so its audio follows it.
 */
using UnityEngine;

/// <summary>
/// 施加力脚本
/// </summary>
[RequireComponent(typeof(Collider))]
public class AddForceObjectController : ObjectController
{
    /// <summary>
    /// 是否持续施加力标志
    /// </summary>
    public bool IsStayForce = true;
    /// <summary>
    /// 施加力
    /// </summary>
    public Vector3 Force = Vector3.zero;
    /// <summary>
    /// Resource path of the sound prefab; an empty value turns off all the distance-based sound
    /// handling in Update.
    /// </summary>
    public string SoundResourcesPrefabPath = string.Empty;
    private void Update()
    {
        if (!string.IsNullOrEmpty(SoundResourcesPrefabPath) && BaseSingleManage<PlayerManage>.IsExistInstance && BaseSingleManage<PlayerManage>.Instance.PlayerTransform)
        {
            // The start and stop thresholds differ, so the sound does not flicker at the edge. At
            // distanceX 77 neither branch runs and the sound keeps its current state; it stops
            // only at 80 or more on X or 35 or more on Y.
            float distanceX = Mathf.Abs(transform.position.x - BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position.x);
            float distanceY = Mathf.Abs(transform.position.y - BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position.y);
            // The AudioSource is looked up on the children every frame, so one created later by
            // SoundManage is picked up on a later frame.
            AudioSource audioSource = transform.GetChildComponent<AudioSource>();
            // 到达特定位置音量显示
            if (distanceX <= 75 && distanceY <= 30)
            {
                if (audioSource)
                {
                    // Mute follows the effect-sound setting on every in-range frame, so a settings
                    // change takes effect without restarting the sound.
                    audioSource.mute = BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsEffectSoundMute;
                    audioSource.loop = true;
                    audioSource.spatialBlend = 1;
                    audioSource.minDistance = 10;
                    audioSource.maxDistance = 15;
                    if (!audioSource.isPlaying)
                    {
                        audioSource.Play();
                    }
                }
                else
                {
                    // When no child AudioSource exists yet, SoundManage is asked to create the
                    // effect sound on this object from SoundResourcesPrefabPath.
                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, SoundResourcesPrefabPath);
                }
            }
            else if (distanceX >= 80 || distanceY >= 35)
            {
                if (audioSource)
                {
                    // Out of range the source is muted and stopped but kept, so coming back in
                    // range replays the same source.
                    audioSource.mute = true;
                    audioSource.loop = true;
                    audioSource.Stop();
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only objects tagged Player or Enemy are pushed; anything else touching the collider is
        // ignored.
        if (collision.transform.tag != "Player" && collision.transform.tag != "Enemy")
        {
            return;
        }

        if (collision.transform.CompareTag("Player"))
        {
            PlayerController pc = collision.transform.GetComponent<PlayerController>();
            // Enemies skip this check; a Player tag alone is not enough without a PlayerController
            // that is not dodging.
            if (!pc || pc.IsDodge)
            {
                return;
            }
        }
        Rigidbody rb = collision.rigidbody;
        // Zeroing first makes the resulting velocity exactly Force: with Force (0, 20, 0) a body
        // falling at (3, -12, 0) leaves at (0, 20, 0).
        rb.velocity = Vector3.zero;
        rb.velocity += Force;
    }

    private void OnCollisionStay(Collision collision)
    {
        if (!IsStayForce)
        {
            return;
        }
        if (collision.transform.tag != "Player" && collision.transform.tag != "Enemy")
        {
            return;
        }
        if (collision.transform.CompareTag("Player"))
        {
            PlayerController pc = collision.transform.GetComponent<PlayerController>();
            if (!pc || pc.IsDodge)
            {
                return;
            }
        }
        Rigidbody rb = collision.rigidbody;
        // An impulse is added on every stay callback, so the push builds up for as long as the
        // contact lasts.
        rb.AddForce(Force, ForceMode.Impulse);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "Player" && other.transform.tag != "Enemy")
        {
            return;
        }

        if (other.transform.CompareTag("Player"))
        {
            PlayerController pc = other.transform.GetComponent<PlayerController>();
            if (!pc || pc.IsDodge)
            {
                return;
            }
        }
        // A trigger gives no Collision, so the Rigidbody is read from the entering collider's own
        // GameObject.
        Rigidbody rb = other.GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.velocity += Force;
    }

    private void OnTriggerStay(Collider other)
    {
        if (!IsStayForce)
        {
            return;
        }
        if (other.transform.tag != "Player" && other.transform.tag != "Enemy")
        {
            return;
        }
        if (other.transform.CompareTag("Player"))
        {
            PlayerController pc = other.transform.GetComponent<PlayerController>();
            if (!pc || pc.IsDodge)
            {
                return;
            }
        }
        Rigidbody rb = other.GetComponent<Rigidbody>();
        rb.AddForce(Force, ForceMode.Impulse);
    }

    /// <summary>
    /// 物体时间运行状态信息控制时为状态逻辑
    /// </summary>
    /// <param name="objectTimeScale">物体时间游戏速度比例</param>
    protected override void TimeStopStatusInfoBehavior(float objectTimeScale)
    {
        base.TimeStopStatusInfoBehavior(objectTimeScale);
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale);
    }

    /// <summary>
    /// 物体时间运行状态信息控制时恢复状态逻辑
    /// </summary>
    protected override void TimeRestartStatusInfoBehavior()
    {
        base.TimeRestartStatusInfoBehavior();
        // The current objectTimeScale is handed back to SoundManage so the object's audio resumes
        // in step with the object.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale);
    }
}
