/// <summary>
/// 事件信息接口（EventInfo 与 EventInfo&lt;T&gt; 的共同标记，事件中心字典以此保存）
/// </summary>
public interface IEventInfo
{
}
