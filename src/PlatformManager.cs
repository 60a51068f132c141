using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's stack of platforms, top to bottom; the last is the success platform.
/// </summary>
public class PlatformManager : MSingleton<PlatformManager>
{
    public GameObject[] platforms;
    public Color normalColor;
    public Color hitColor;

    private int currIndex;
    private List<Transform> dropEffects = new List<Transform>();

    void Awake()
    {
        base.Awake();
        Messenger.AddListener("Messenger_StartGame", StartGame);
    }

    private void StartGame()
    {
        foreach (GameObject platform in platforms)
        {
            NGUITools.SetActive(platform, true);
            platform.GetComponent<Renderer>().material.color = normalColor;
        }
        currIndex = 0;
        foreach (Transform effect in dropEffects)
        {
            PoolManager.Pools["Pool_Particle"].Despawn(effect);
        }
        dropEffects.Clear();
    }

    public static Vector3 GetCurrPlatformPos()
    {
        return Instance.platforms[Instance.currIndex].transform.position;
    }

    /// <summary>
    /// Platforms passed, as a share of those before the success platform.
    /// </summary>
    public float GetProcess
    {
        get { return (float)currIndex / (platforms.Length - 1); }
    }

    /// <summary>
    /// A pass breaks the current platform away and the next becomes current; a hit marks it.
    /// </summary>
    public void HitPlatform(bool isHit = true)
    {
        if (!isHit)
        {
            NGUITools.SetActive(platforms[currIndex], false);
            currIndex++;
        }
        else if (ABTest.IsPlatformChangeColor())
        {
            platforms[currIndex].GetComponent<Renderer>().material.color = hitColor;
        }
    }

    public void PlatformPlayAnimation()
    {
        platforms[currIndex].GetComponent<Animation>().Play();
    }

    public void DestroySuccessPlatform()
    {
        NGUITools.SetActive(platforms[platforms.Length - 1], false);
    }

    /// <summary>
    /// Keeps a drop effect until the next game despawns it.
    /// </summary>
    public void SpawnDropEffect(Transform effect)
    {
        dropEffects.Add(effect);
    }
}
