/*
 * Shows the amount just earned in a text found through a lazily cached scene instance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the amount just earned.
/// </summary>
public class MoneyInfo : MonoBehaviour
{
    private static MoneyInfo instance;

    public static MoneyInfo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MoneyInfo>();
            }
            return instance;
        }
    }

    public Text infoText;

    public void PostInfo(string info)
    {
        // The given text is shown with a plus sign in front.
        infoText.text = "+" + info;
    }
}
