/// <summary>
/// Sound effects; each name is also the clip's file name under Sounds/.
/// </summary>
public enum SoundsType
{
    Button,
    Break_Break,
    Break_Crush,
    Drop_Leaf,
    Dead,
    Win,
}
