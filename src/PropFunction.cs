/// <summary>
/// 道具开关：道具按钮置为 true，下一次点击格子时使用并清除。
/// </summary>
public class PropFunction
{
    //范围涂色道具
    public static bool pIsUseRangeChange { get; set; }
    //炸弹道具
    public static bool pIsUseRangeBomb { get; set; }
}
