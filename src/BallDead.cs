/*
 * Holds the dead-effect objects, indexed by DeadEffectType. Ball calls ShowDeadPS on failure,
 * which moves this object to the ball and activates the selected effect. HideDeadPS deactivates it
 * on start or revive.
 */
using UnityEngine;

public class BallDead : MSingleton<BallDead>
{
    public enum DeadEffectType
    {
        Pop,
        Bomb,
        Skull,
        Mud,
    }
    public GameObject[] deadEffects;

    private DeadEffectType currDeadEffectType;
    void Awake()
    {
        base.Awake();
        for (int i = 0; i < deadEffects.Length; i++)
        {
            NGUITools.SetActive(deadEffects[i], false);
        }

        // The Skull and Mud slots are swapped after the deactivation loop has run, so the
        // newEffect objects keep whatever active state they already had.
        if (ABTest.IsNewDeadEffect())
        {
            deadEffects[2] = newEffect[0];
            deadEffects[3] = newEffect[1];
        }
    }

    public GameObject[] newEffect;

    public void ChangeDeadEffectType(DeadEffectType deadEffectType)
    {
        currDeadEffectType = deadEffectType;
    }

    public void ShowDeadPS()
    {
        transform.position = MSingleton<Ball>.Instance.transform.position;
        // The enum value is used directly as the array index, so deadEffects needs at least four
        // entries.
        NGUITools.SetActive(deadEffects[(int)currDeadEffectType], true);
    }

    public void HideDeadPS()
    {
        NGUITools.SetActive(deadEffects[(int)currDeadEffectType], false);
    }
}
