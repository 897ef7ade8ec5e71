/*
 * Keeps a direction indicator on the bound character. Each frame it moves to the screen point of
 * the character's UI_IndicatorPosition child and copies that child's rotation. It then turns
 * toward the mouse by an angle that ToolExpand.ClampAngle limits to between -45 and 60 degrees.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// UI方向指示器面板脚本
/// </summary>
public class UI_IndicatorController : UIController
{
    protected override void Update()
    {
        if (!this.characterController)
        {
            return;
        }

        this.UpadtePositionRotation();
    }

    /// <summary>
    /// 更新位置和旋转角度
    /// </summary>
    private void UpadtePositionRotation()
    {
        Transform activePoint = ToolExpand.FindTransformByName(this.characterController.transform, "UI_IndicatorPosition");
        Vector3 pointScreenPoint = Camera.main.WorldToScreenPoint(activePoint.position);
        this.transform.position = new Vector3(pointScreenPoint.x, pointScreenPoint.y);

        this.transform.rotation = activePoint.rotation;
        // Using minus the camera's z as depth projects both screen points to the same world depth,
        // so their difference is the aim direction.
        Vector3 inputDirection = Camera.main.ScreenToWorldPoint(Input.mousePosition - Vector3.forward * Camera.main.transform.position.z);
        Vector3 offsetDirection = Camera.main.ScreenToWorldPoint(this.transform.position - Vector3.forward * Camera.main.transform.position.z);
        Vector3 direction = inputDirection - offsetDirection;
        Vector3 directionV3 = new Vector3(direction.x, direction.y);
        Vector3 tfRight = this.characterController.BodyDirection.right;
        float angle = ToolExpand.ClampAngle(directionV3, tfRight, this.characterController.BodyDirection.forward, -45f, 60f, true);
        this.transform.rotation *= Quaternion.Euler(0f, 0f, angle);
    }
}
