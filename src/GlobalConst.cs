using System;

public class GlobalConst
{
    /// <summary>
    /// The number of level files under Resources/level. Above it, levels wrap as LayerHome.addOne
    /// does, which needs more than 10.
    /// </summary>
    public const int maxLv = 12;
    public const int maxPower = 30;

    /// <summary>
    /// Now, in seconds since 1970.
    /// </summary>
    public static int GetCurTime()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// The start of today (local time), in seconds since 1970.
    /// </summary>
    public static int GetCurDayTime()
    {
        return (int)new DateTimeOffset(DateTime.Today).ToUnixTimeSeconds();
    }
}

public class GlobalString
{
    public static string[] signinCellTitleList = { "第1天", "第2天", "第3天", "第4天", "第5天", "第6天", "第7天" };
}
