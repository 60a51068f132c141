/// <summary>
/// Resource paths of the pooled prefabs.
/// </summary>
public class ConstantVar
{
    public const string ResourcePath_Particle_PlatformEffect = "PoolManager/Particle/PlatformEffect";
    public const string ResourcePath_Particle_DropEffect = "PoolManager/Particle/DropEffect";
    public const string ResourcePath_Particle_DropEffectNew = "PoolManager/Particle/DropEffectNew";
}
