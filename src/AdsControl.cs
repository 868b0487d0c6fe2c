/*
 * Persistent singleton that shows interstitial ads from several triggers: every third call to
 * CountPauses, every seventh map opening outside mission mode, a delayed coroutine, and a check in
 * Update. Every trigger goes through ShowAds, which stamps lastAds, so any ad restarts the shared
 * 150 second countdown that Update checks. Start caches the player's Health, which Update reads on
 * every frame.
 */
using System.Collections;
using UnityEngine;

public class AdsControl : MonoBehaviour
{
    private int countPauses=0;
    private int countUpgrades=0;
    private int countWinLose;

    private static AdsControl _instance;
    /// <summary>
    /// Lazily resolves the instance by first looking for an existing scene object, then by creating
    /// a new GameObject with the component added.
    /// </summary>
    public static AdsControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AdsControl>();
                if (_instance == null)
                {
                    _instance = new GameObject("AdsControl", typeof(AdsControl))
                                                        .GetComponent<AdsControl>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Any copy that finds the singleton already set is disabled rather than destroyed, so its
    /// Update never runs.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        countWinLose = PlayerPrefs.GetInt("countWinLose", 0);
        playerHealth = Player.Instance.GetAbility<Health>();
    }

    public void CountPauses()
    {
        // The counter starts at 0, so calls one and two raise it to 1 and 2, and the third call
        // shows the ad and resets it.
        if (countPauses == 2)
        {
            ShowAds();
            countPauses = 0;
        }
        else countPauses++;
    }

    public void CountMaps()
    {
        if (!MissionManager.Instance.missionMode)
        {
            // The count lives in PlayerPrefs, so it carries across sessions; it is written back on
            // every call and reset to 0 after the seventh opening shows an ad.
            int mapOpensCount = PlayerPrefs.GetInt("mapOpensCount")+1;
            if (mapOpensCount == 7)
            {
                ShowAds();
                mapOpensCount = 0;
            }
            PlayerPrefs.SetInt("mapOpensCount", mapOpensCount);
        }
    }
    
    private float lastAds;
    private Health playerHealth;

    private void ShowAds()
    {
        GBNHZshow.Instance.Show("interstitial");
        // Recording the time restarts the 150 second interval.
        lastAds = Time.realtimeSinceStartup;
    }

    public void Update()
    {
        // Triggers once at least 150 s of real time have passed since the last ad and 10 s of game
        // time since the player last took damage.
        if (lastAds + 150f < Time.realtimeSinceStartup && playerHealth.lastDamage + 10 < Time.time)
        {
            ShowAds();
        }
    }

    public void ShowDelayedAds(float delay)
    {
        StartCoroutine(ShowDelayedAdsCoroutine(delay));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so a timeScale of 0 holds the ad until time resumes.
    /// </summary>
    IEnumerator ShowDelayedAdsCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowAds();
    }
}
