/*
 * Shows or hides a yellow light and remembers the choice in isShow. A rotation therefore only
 * hides the light for its duration, and StopRotate brings it back only if it was shown before.
 */
using UnityEngine;

public class BallLightPoint : MSingleton<BallLightPoint>
{
    public GameObject yellowLightPoint;

    private bool isShow;

    void Awake()
    {
        base.Awake();
    }

    public void Show()
    {
        isShow = true;
        NGUITools.SetActive(yellowLightPoint, true);
    }

    public void Hide()
    {
        isShow = false;
        NGUITools.SetActive(yellowLightPoint, false);
    }

    public void StartRotate()
    {
        if (isShow)
        {
            NGUITools.SetActive(yellowLightPoint, false);
        }
    }

    public void StopRotate()
    {
        if (isShow)
        {
            NGUITools.SetActive(yellowLightPoint, true);
        }
    }
}
