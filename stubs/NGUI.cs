// Stand-in for the UI toolkit (NGUI): widgets keep their values and tweens run on the frame loop;
// nothing is drawn. A click is the host sending OnClick to a GameObject, as the toolkit's camera does.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }
}

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public Color color = new Color(1f, 1f, 1f);
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
}

public class UISlider : MonoBehaviour
{
    public float value;
}

/// <summary>
/// Lays its active children out in rows of cells.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public int maxPerLine = 3;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public void Reposition()
    {
        int i = 0;
        for (int c = 0; c < transform.childCount; c++)
        {
            Transform child = transform.GetChild(c);
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3(i % maxPerLine * cellWidth, -(i / maxPerLine) * cellHeight, 0f);
                i++;
            }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
    }
}

/// <summary>
/// Eases from its start to its end over duration while enabled.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 0.3f;
    private float factor = 1f;

    public void ResetToBeginning()
    {
        factor = 0f;
        Apply(0f);
    }

    public void Play()
    {
        enabled = true;
    }

    private void Update()
    {
        if (factor < 1f)
        {
            factor = Mathf.Min(1f, factor + Time.deltaTime / duration);
            Apply(factor);
        }
    }

    protected abstract void Apply(float f);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float f)
    {
        transform.localPosition = Vector3.Lerp(from, to, f);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.one;

    protected override void Apply(float f)
    {
        transform.localScale = Vector3.Lerp(from, to, f);
    }
}

public class TweenAlpha : UITweener
{
    public float from;
    public float to = 1f;

    protected override void Apply(float f)
    {
        GetComponent<UIWidget>().alpha = Mathf.Lerp(from, to, f);
    }
}
