/// <summary>
/// Story or endless play; GameController picks Endless when the A/B test enables it.
/// </summary>
public enum GameType
{
    Story,
    Endless,
}
