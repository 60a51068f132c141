using UnityEngine;

/// <summary>
/// The ball's rigidbody: the bounce and the kinematic switch.
/// </summary>
public class BallPhysics : MonoBehaviour
{
    public Vector3 bounceVelocity = new Vector3(0f, 30f, 0f);

    public Rigidbody Rigid
    {
        get { return rigidbody; }
    }

    public void SetVelocity()
    {
        SetVelocity(bounceVelocity);
    }

    public void SetVelocity(Vector3 velocity)
    {
        Rigid.velocity = velocity;
    }

    public void SetKinematic(bool isKinematic)
    {
        Rigid.isKinematic = isKinematic;
    }
}
