/// <summary>
/// UIClassBase に送られるイベント
/// </summary>
public class EventInfo
{
    /// <summary>
    /// イベント名 (受け取るメソッド名)
    /// </summary>
    public readonly string EventName;

    /// <summary>
    /// 引数 (ボタンは string[]、トグルは bool、ドラッグは XIUIDragScrollViewParamater)
    /// </summary>
    public readonly object Paramater;

    public EventInfo(string eventName, object paramater)
    {
        EventName = eventName;
        Paramater = paramater;
    }
}
