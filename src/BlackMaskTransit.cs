using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Covers a window change with a black fade.
/// </summary>
public class BlackMaskTransit : MSingleton<BlackMaskTransit>
{
    public UIWidget blackMask;
    public float fadeTime = 0.3f;

    /// <summary>
    /// Fades the mask in, runs the action, and fades it out.
    /// </summary>
    public void StartCor(Action action)
    {
        StartCoroutine(Transit(action));
    }

    private IEnumerator Transit(Action action)
    {
        NGUITools.SetActive(blackMask.gameObject, true);
        for (float t = 0f; t < 1f; t += Time.deltaTime / fadeTime)
        {
            blackMask.alpha = t;
            yield return null;
        }
        action();
        for (float t = 1f; t > 0f; t -= Time.deltaTime / fadeTime)
        {
            blackMask.alpha = t;
            yield return null;
        }
        NGUITools.SetActive(blackMask.gameObject, false);
    }
}
