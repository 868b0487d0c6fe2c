/*
 * Drives shared HUD elements: money counters, a timed progress bar with an icon, and a full-screen
 * fade overlay. Other code reaches it through the static Instance property, which finds the
 * scene's UIController on first use and caches it. The progress bar and the fade each run as a
 * coroutine whose handle is kept in a field. A new request stops the running one first, so two
 * animations never drive the same image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    private static UIController instance;
    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    public Text[] moneyCounters;
    public StatUpgrade[] statsUpgrades;
    public Image fadeScreen;
    public Image damageFader;
    public StatBar progressBar;
    public Image progressBarIcon;

    /// <summary>
    /// Writes one formatted string to every counter, so all counters always show the same amount.
    /// </summary>
    public void SetMoney(int money)
    {
        string str = money.ToString ();
        foreach (Text text in moneyCounters) {
            text.text = str;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private Coroutine progressBarCoroutine;
    public void ShowProgressBar(Sprite sprite, float startValue, float targetValue, float duration, bool ignoreTimeScale)
    {
        if (progressBarCoroutine != null)
        {
            StopCoroutine(progressBarCoroutine);
        }

        progressBar.FillRaw(startValue);
        progressBarIcon.sprite = sprite;
        progressBarCoroutine = StartCoroutine(ProgressBarCoroutine(startValue, targetValue, duration, ignoreTimeScale));
    }

    private IEnumerator ProgressBarCoroutine(float startValue, float targetValue, float duration, bool ignoreTimeScale)
    {
        // Reads the unscaled clock when ignoreTimeScale is set, so the bar keeps advancing while
        // Time.timeScale is 0.
        var t = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        progressBar.gameObject.SetActive(true);

        while (t + duration > (ignoreTimeScale ? Time.realtimeSinceStartup : Time.time))
        {
            var currentTime = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
            // This is the linear fraction of duration elapsed. For example, with start 0, target 1
            // and duration 2, after 0.5 s it gives 0.25 and the fill becomes 0.25. With a duration
            // of 0 the loop never runs, so no division by zero happens.
            var timeProgress = (currentTime - t) / duration;
            var progress = startValue + (targetValue - startValue) * timeProgress;
            progressBar.FillAmount = progress;
            yield return 0;
        }

        // Keeps the bar visible for an extra half second after filling ends, then hides it.
        while (t + duration + 0.5f > (ignoreTimeScale ? Time.realtimeSinceStartup : Time.time))
        {
            yield return 0;
        }

        progressBar.gameObject.SetActive(false);
    }

    Coroutine fadeCoroutine;
    public void FadeTo(Color color, float duration)
    {
        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }
        fadeCoroutine = StartCoroutine(FadeCoroutine(color, duration));
    }

    IEnumerator FadeCoroutine(Color color, float duration)
    {
        var originColor = fadeScreen.color;
        // Always uses the unscaled clock, so fades still play when time scale is 0.
        var t = Time.realtimeSinceStartup;
        while (t + duration > Time.realtimeSinceStartup)
        {
            var progress = (Time.realtimeSinceStartup - t) / duration;
            fadeScreen.color = Color.Lerp(originColor, color, progress);
            yield return 0;
        }
        // Snaps to the exact target, since the last loop frame stops short of progress 1. A zero
        // duration skips the loop and sets the color at once.
        fadeScreen.color = color;
    }
}
