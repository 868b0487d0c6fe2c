using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button's cooldown overlay: the button stays not interactable while the image counts down.
/// </summary>
public class btnCd : MonoBehaviour
{
    public Button button;
    public Image image;

    float time;
    float timer;

    public void SetTimer(float seconds)
    {
        time = seconds;
        timer = seconds;
        button.interactable = false;
        image.fillAmount = 1f;
    }

    void Update()
    {
        if (timer > 0f)
        {
            timer -= Time.deltaTime;
            image.fillAmount = timer / time;
            button.interactable = timer <= 0f;
        }
    }
}
