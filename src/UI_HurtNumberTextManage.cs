/*
 * Shows a floating damage number for one hurt event. It validates the data, takes a text object
 * from the pool, styles it by target type and crit, and parents it to the top UI layer. It then
 * runs a countdown task on fixed steps that moves, fades and enlarges the text. Once 1.25 seconds
 * of scaled time have passed, it pushes the object back to the pool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 伤害数字显示UI管理器（单例，继承自BaseSingleManage<UI_HurtNumberTextManage>）
/// </summary>
public class UI_HurtNumberTextManage : BaseSingleManage<UI_HurtNumberTextManage>
{
    /// <summary>
    /// 创建/更新伤害数字文本
    /// </summary>
    /// <param name="characterHurtData">角色伤害数据（包含受击者、伤害值、暴击、受击位置/方向）</param>
    public void CreateHurtNumberText(CharacterHurtData characterHurtData)
    {
        // 1. 入参空值/有效性校验（空数据/无受击者/负伤害直接返回）
        if (characterHurtData == null || !characterHurtData.BeHurter || characterHurtData.HurtValue < 0f)
        {
            return;
        }

        // 2. 从对象池获取伤害文本预制体
        BaseSingleManage<PoolManage>.Instance.Get("Prefabs/UI/UI_HurtNumberText", Vector3.negativeInfinity, (go) =>
        {
            // 对象池获取失败检查
            if (!go)
            {
                return;
            }

            // 获取对象控制器（时间缩放依赖）
            ObjectController objectController = go.GetComponent<ObjectController>();
            // The countdown reads objectTimeScale from this controller, so without one nothing is
            // styled or shown.
            if (!objectController)
            {
                return;
            }

            // 3. 初始化伤害文本样式（数值/颜色/字体大小）
            Text hurtNumberText = go.GetComponent<Text>();
            hurtNumberText.text = Mathf.CeilToInt(characterHurtData.HurtValue).ToString(); // 伤害值向上取整
            Color hurtColor = characterHurtData.BeHurter is PlayerController ? Color.red : Color.white; // 玩家红/敌人白
            int fontSize = 20; // 基础字体大小
            if (characterHurtData.IsCrit) // 暴击特效：橙色+字体放大1.5倍
            {
                hurtColor = new Color(1f, 0.6f, 0f); // 橙色
                fontSize = Mathf.RoundToInt(fontSize * 1.5f);
            }
            // Alpha starts at 0 and rises by 0.2 per step, so before the fade-out phase the text
            // is fully opaque after five steps.
            hurtNumberText.color = new Color(hurtColor.r, hurtColor.g, hurtColor.b, 0f); // 初始透明

            // 4. 初始化文本位置（受击坐标→无效则用受击者身体位置）
            Vector3 worldPoint = !characterHurtData.HitPosition.Equals(Vector3.negativeInfinity) ? characterHurtData.HitPosition : characterHurtData.BeHurter.BodyDirection.position;

            // 5. 设置UI层级/旋转/缩放
            go.transform.SetParent(BaseSingleManage<UIManage>.Instance.TopUILayer, false); // 设置到顶层UI节点
            // As the first sibling, the number is drawn beneath the layer's later children.
            go.transform.SetAsFirstSibling(); // 设为第一个子节点
            go.transform.localRotation = Quaternion.identity; // 旋转归零
            go.transform.localScale = Vector3.one; // 缩放归1

            // 6. 初始化飘动动画参数
            float totalTime = 0f; // 累计飘动时间
            float downValue = 1f; // 垂直向下速度系数（默认向上飘，超时后改为向下）
            float alphaValue = 0.2f; // 透明度渐变速度（默认渐显，超时后改为渐隐）

            // 7. 启动飘动倒计时任务（先停旧任务避免重复）
            ToolExpand.TimeExpand.StopCountdownTiming(go, "ShowUI");
            ToolExpand.TimeExpand.StartCountdownTiming(go, objectController, "ShowUI", 0f, -1,
            // 每帧更新：飘动动画（位置移动/透明度渐变/字体放大/动画状态切换）
            new UnityEngine.Events.UnityAction(delegate ()
            {
                // 7.1 更新文本坐标
                Vector3 newPosition = new Vector3(worldPoint.x, worldPoint.y);
                // The text is placed at worldPoint before worldPoint is advanced, so each step
                // shows the movement computed in the previous step.
                go.transform.position = newPosition;

                // 7.2 累计飘动时间
                totalTime += objectController.objectTimeScale * Time.fixedDeltaTime;

                // 7.3 动画阶段切换：飘动0.35秒后→向下飘+渐隐
                if (totalTime >= 0.35f)
                {
                    downValue = -0.25f; // 改为向下飘
                    alphaValue = -0.0275f; // 改为渐隐（负的透明度渐变速度）
                }

                // 7.4 更新字体大小（随飘动时间逐渐放大）
                hurtNumberText.fontSize = fontSize + Mathf.RoundToInt(totalTime / 0.05f);

                // 7.5 更新透明度（0~1钳位）
                float newAlpha = Mathf.Clamp(hurtNumberText.color.a + alphaValue, 0f, 1f);
                hurtNumberText.color = new Color(hurtNumberText.color.r, hurtNumberText.color.g, hurtNumberText.color.b, newAlpha);

                // 7.6 更新文本位置（横向顺受击方向+纵向上下飘，速度随物体时间缩放）
                Vector3 attackDirectionHorizontal = new Vector3(characterHurtData.BeAttackDirection.x != 0 ? characterHurtData.BeAttackDirection.x / Mathf.Abs(characterHurtData.BeAttackDirection.x) : 0, 0); // 横向单位化（仅保留方向）
                // Only the sign of BeAttackDirection.x is used, so the number drifts 0.075 units
                // per step at scale 1 toward that side whatever the magnitude; an x of zero gives
                // no sideways drift.
                Vector3 moveVelocity = (attackDirectionHorizontal * 0.075f + Vector3.up * 0.25f * downValue) * objectController.objectTimeScale;
                worldPoint = worldPoint + moveVelocity;
            }),
            // 飘动结束：回收到对象池+重置字体大小
            new UnityEngine.Events.UnityAction(delegate ()
            {
                BaseSingleManage<PoolManage>.Instance.Push("Prefabs/UI/UI_HurtNumberText", go);
                // Puts the font back to the size this use started with.
                hurtNumberText.fontSize = fontSize;
            }),
            null,
            () => { return totalTime >= 1.25f; }, // 结束条件：飘动时间≥1.25秒
            null, 0f, TimeEnum.fixedDeltaTime);

            // 8. 激活伤害文本UI
            go.SetActive(true);
        }, true);
    }
}
