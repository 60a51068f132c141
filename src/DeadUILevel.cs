using UnityEngine;

/// <summary>
/// The game-over window's level bar: this level, the next, and how far the run got.
/// </summary>
public class DeadUILevel : MonoBehaviour
{
    public UILabel currLevelLabel;
    public UILabel nextLevelLabel;
    public UISlider processSlider;

    private float process;

    public void SetProcess(int level, float process)
    {
        this.process = process;
        currLevelLabel.text = level.ToString();
        nextLevelLabel.text = (level + 1).ToString();
        processSlider.value = process;
    }

    /// <summary>
    /// The process as a whole percent.
    /// </summary>
    public int GetProcessPercent()
    {
        return Mathf.RoundToInt(process * 100f);
    }
}
