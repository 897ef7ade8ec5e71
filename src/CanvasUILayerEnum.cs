/// <summary>
/// 画布UI层级（UIManage 按此放到 BottomUILayer / MiddleUILayer / TopUILayer 之下）
/// </summary>
public enum CanvasUILayerEnum
{
    底层,
    中间层,
    顶层,
}
