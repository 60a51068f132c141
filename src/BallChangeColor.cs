/*
 * Recolours this object's renderer and a particle system. A pass carrying a streak above one
 * switches to the red material and colour, and any collider hit restores the originals.
 * AddListener subscribes both handlers and applies the original look at once. RemoveListener
 * unsubscribes the same handlers.
 */
using UnityEngine;

public class BallChangeColor : MonoBehaviour 
{
    public Material mMat;
    public Material redMat;
    public ParticleSystem ps;
    public Color oriColor;
    public Color redColor;
    public void AddListener()
    {
        Messenger.AddListener<int>("Messenger_PassPlatform", PassPlatform);
        Messenger.AddListener("Messenger_BallHitCollider", BallHitCollider);
        BallHitCollider();
    }

    public void RemoveListener()
    {
        Messenger.RemoveListener<int>("Messenger_PassPlatform", PassPlatform);
        Messenger.RemoveListener("Messenger_BallHitCollider", BallHitCollider);
    }

    private void PassPlatform(int continueCount)
    {
        // Ball broadcasts the streak before incrementing it, so the values run 0, 1, 2 and the red
        // look starts on the third consecutive pass.
        if (continueCount > 1)
        {
            // Both material swaps in this class are gated on mMat being set, even the swap that
            // assigns redMat.
            if (mMat != null)
            {
                renderer.material = redMat;
            }
            if (ps != null)
            {
                ps.startColor = redColor;
            }
        }
    }

    private void BallHitCollider()
    {
        if (mMat != null)
        {
            renderer.material = mMat;
        }
        if (ps != null)
        {
            ps.startColor = oriColor;
        }
    }
    public void BeRed()
    {
        if (mMat != null)
        {
            renderer.material = redMat;
        }
        if (ps != null)
        {
            ps.startColor = redColor;
        }
    }
}
