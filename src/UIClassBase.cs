using UnityEngine;

/// <summary>
/// 画面クラスの基底。ボタンなどが発火したイベントを受け取る
/// </summary>
public class UIClassBase : MonoBehaviour
{
    /// <summary>
    /// イベント名と同じ名前のメソッドを EventInfo を引数にして呼ぶ (受け手がなければ Unity がエラーを出す)
    /// </summary>
    public void FireEvent(EventInfo eventInfo)
    {
        gameObject.SendMessage(eventInfo.EventName, eventInfo);
    }
}
