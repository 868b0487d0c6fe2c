using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar drawn by an Image's fill. FillAmount is a value out of maxValue; FillRaw sets the fill as
/// it is.
/// </summary>
public class StatBar : MonoBehaviour
{
    public Image image;
    public float maxValue = 1f;

    public float FillAmount
    {
        get { return image.fillAmount * maxValue; }
        set { image.fillAmount = value / maxValue; }
    }

    public void FillRaw(float fill)
    {
        image.fillAmount = fill;
    }
}
