/// <summary>
/// 3D 模型完成后点 Yes 显示的分享界面；LoadingPanel 初始化后隐藏它。
/// </summary>
public class SharePanel : UIBase
{
}
