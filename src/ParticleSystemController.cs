using UnityEngine;

public class ParticleSystemController : MSingleton<ParticleSystemController>
{
    public ParticleSystem shockEffect;

    /// <summary>
    /// Plays the super-break shock at the ball.
    /// </summary>
    public void ShowShockEffect(int continuousCount)
    {
        shockEffect.transform.position = MSingleton<Ball>.Instance.transform.position;
        shockEffect.Play();
    }
}
