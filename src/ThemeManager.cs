using UnityEngine;

/// <summary>
/// The scene's theme settings.
/// </summary>
public class ThemeManager : MSingleton<ThemeManager>
{
    public ThemeType themeType;
    public bool IsShowPlatformEffect;
}
