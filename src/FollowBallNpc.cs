/*
 * Remembers its local position at Awake, and MoveToOriginal puts it back there.
 */
using UnityEngine;

public class FollowBallNpc : MSingleton<FollowBallNpc>
{
    private Vector3 originalPos;

    void Awake()
    {
        base.Awake();
        originalPos = transform.localPosition;
    }

    public void MoveToOriginal()
    {
        transform.localPosition = originalPos;
    }
}
