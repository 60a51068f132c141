using UnityEngine;

/// <summary>
/// The ball's squash on landing.
/// </summary>
public class BallScale : MSingleton<BallScale>
{
    public void PlayScaleAnima()
    {
        GetComponent<Animation>().Play();
    }

    public void StopPlay()
    {
        GetComponent<Animation>().Stop();
        transform.localScale = Vector3.one;
    }
}
