/*
 * Spawns a pooled warning marker over an attacking enemy, keeps it inside the camera bounds, fades
 * it out and returns it to the pool. The pool callback parents and resets the marker, places it
 * and makes its images opaque. It then starts a per-frame timer whose tick fades and repositions
 * the marker and whose end delegate pushes it back into the pool.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 敌人攻击警告管理
/// </summary>
public class UI_EnemyAttackWarningManage : BaseSingleManage<UI_EnemyAttackWarningManage> {

    /// <summary>
    /// 显示敌人攻击警告
    /// </summary>
    public void ShowEnemyAttackWarning(EnemyController characterController) {

        // Without an enemy or its top anchor there is nothing to place the marker over.
        if (!characterController || !characterController.TopPosition) {
            return;
        }

        BaseSingleManage<PoolManage>.Instance.Get("Prefabs/UI/UI_EnemyAttackWarning", Vector3.negativeInfinity, delegate (GameObject go) {

            RectTransform rectTransform = go.transform as RectTransform;
            RectTransform canvasRectTransform = BaseSingleManage<UIManage>.Instance.Canvas;
            rectTransform.SetParent(BaseSingleManage<UIManage>.Instance.MiddleUILayer, false);
            // Rotation and scale are reset because a pooled object may come back with values left
            // from earlier use.
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            // The bounds are the camera range inset by the marker's size times the canvas scale,
            // so the whole marker stays visible.
            float minX = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + rectTransform.rect.width * canvasRectTransform.localScale.x;
            float maxX = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - rectTransform.rect.width * canvasRectTransform.localScale.x;
            float minY = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeBottom.y + rectTransform.rect.height * canvasRectTransform.localScale.y;
            float maxY = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y - rectTransform.rect.height * canvasRectTransform.localScale.y;

            // The marker sits one unit above the enemy's top anchor; each axis is then clamped
            // into the bounds.
            Vector3 updateScreenPoint = new Vector3(characterController.TopPosition.position.x, characterController.TopPosition.position.y + 1);
            float updatePositionX = Mathf.Clamp(updateScreenPoint.x, minX, maxX);
            float updatePositionY = Mathf.Clamp(updateScreenPoint.y, minY, maxY);
            rectTransform.position = new Vector3(updatePositionX, updatePositionY);

            List<Image> imageList = rectTransform.GetAllComponents<Image>();

            foreach (Image image in imageList) {
                // Alpha is restored to 1 because a reused marker was faded to zero.
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
            }

            bool isEnd = false;

            ToolExpand.TimeExpand.StartCountdownTiming(go, null, "ShowEnemyAttackWarning", 0, -1, delegate () {

                if (!characterController) {
                    // If the enemy is destroyed, the marker ends at once and is pushed back to
                    // the pool.
                    isEnd = true;
                    return;
                }

                // isEnd starts true, and any image that still has alpha sets it back to false. The
                // marker therefore ends only once every image is transparent, which takes about 20
                // ticks from alpha 1 at 0.05 per tick.
                isEnd = true;

                foreach (Image image in imageList) {

                    image.color -= new Color(0, 0, 0, 0.05f);

                    if (image.color.a > 0) {
                        isEnd = false;
                    }
                }

                // The bounds are recomputed each tick, so the marker follows camera movement as
                // well as the enemy.
                minX = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + rectTransform.rect.width * canvasRectTransform.localScale.x;
                maxX = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - rectTransform.rect.width * canvasRectTransform.localScale.x;
                minY = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeBottom.y + rectTransform.rect.height * canvasRectTransform.localScale.y;
                maxY = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y - rectTransform.rect.height * canvasRectTransform.localScale.y;
                updateScreenPoint = new Vector3(characterController.TopPosition.position.x, characterController.TopPosition.position.y + 1);
                updatePositionX = Mathf.Clamp(updateScreenPoint.x, minX, maxX);
                updatePositionY = Mathf.Clamp(updateScreenPoint.y, minY, maxY);
                rectTransform.position = new Vector3(updatePositionX, updatePositionY);
            }, delegate () {
                BaseSingleManage<PoolManage>.Instance.Push("Prefabs/UI/UI_EnemyAttackWarning", go);
            }, null, delegate () {
                // This predicate reports isEnd to the timer.
                return isEnd;
            }, null, 0, TimeEnum.deltaTime);

            // The marker is activated only after placement and colour setup.
            go.SetActive(true);

        }, true);
    }

}
