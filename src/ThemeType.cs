/// <summary>
/// Visual themes; ThemeManager holds the scene's current one in themeType.
/// </summary>
public enum ThemeType
{
    Default,
    Horse01,
    Glow02,
    BasketBall01,
    BasketBall02,
}
