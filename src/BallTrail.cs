/*
 * Swaps the trail's material for the shared red one.
 */
using UnityEngine;

public class BallTrail : MSingleton<BallTrail>
{
    public Material redMat;

    public void BeRed()
    {
        renderer.material = redMat;
    }
}
