/*
 * Turns on every object in its particle array through NGUITools.
 */
using UnityEngine;

public class BallParticle : MSingleton<BallParticle>
{
    public GameObject[] particles;

    public void ShowAllParticle()
    {
        foreach (GameObject particle in particles)
        {
            NGUITools.SetActive(particle, true);
        }
    }
}
