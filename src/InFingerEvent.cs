/// <summary>
/// 手指事件接口：InputFingerEvent 的检测器把按下、抬起、拖拽消息发给实现它的对象。
/// </summary>
public interface InFingerEvent
{
    void OnFingerDown();
    void OnFingerUp();
    void OnDrag(DragGesture gesture);
}
