/// <summary>
/// A ball skin: the level that unlocks it and whether it is owned.
/// </summary>
public class BallData
{
    public int id;
    public int unlockLevel;
    public bool isGet;
}
