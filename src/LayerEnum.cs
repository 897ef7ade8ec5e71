/// <summary>
/// 动画机层（数值为 Animator 的层序号，Base Layer 为 0）
/// </summary>
public enum LayerEnum
{
    Base_Layer = 0,
}
