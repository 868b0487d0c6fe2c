/*
 * Runs an ability shop that keeps upgrade levels and purchases per active skin in PlayerPrefs.
 * LoadPlayerPrefs reads the skin id and applies stored levels and bought flags to the abilities.
 * UpdateScreen mirrors levels into bars, buttons and price texts every frame. Upgrade and Buy
 * charge through the game manager's Buy, change the ability, then save every entry for the current
 * skin, so id must be loaded before they are called.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilitiesShop : MonoBehaviour {

    public bool isStat;

    public BuyableAbility[] buyableAbilities;
    public UpgradableAbility[] upgradableAbilities;

    /// <summary>
    /// Active skin index, read on each load; it suffixes every prefs key and indexes levelsStart
    /// and levelsMax.
    /// </summary>
    public int id;
    public StatAbility[] stats;

    // Use this for initialization
    void Awake () {
        LoadPlayerPrefs();
        UpdateScreen();
	}
    void OnEnable()
    {
        LoadPlayerPrefs();
        UpdateScreen();
    }

    void Start()
    {
        LoadPlayerPrefs();
        UpdateScreen();
    }

    void LoadPlayerPrefs()
    {
        id = PlayerPrefs.GetInt("activeskin", 0);
        foreach (UpgradableAbility ua in upgradableAbilities)
        {
            // The key is built from the ability type's full name and the skin, e.g. type Health on
            // skin 2 gives Ability_Health_level2; a missing key reads as level 0.
            ua.ability.level = PlayerPrefs.GetInt("Ability_" + ua.ability.GetType().FullName + "_level" + id);
            ua.ability.UpdateLevel();
        }
        foreach (BuyableAbility ba in buyableAbilities)
        {
            ba.bought = (PlayerPrefs.GetInt("Ability_" + ba.ability.GetType().FullName + "_bought" + id) == 0) ? false : true;
            if (!ba.bought)
            {
                // Abilities not yet bought stay off through the shop's deactivator; bought ones
                // lose it, as the active skin may have changed since the last load.
                ba.ability.AddDeactivator(this);
            }
            else
            {
                ba.ability.RemoveDeactivator(this);
            }
        }
        foreach (UpgradableAbility ua in upgradableAbilities)
        {
            // Stored levels below the skin's starting level are raised to it, e.g. saved 1 with
            // start 3 gives 3; the raised value reaches PlayerPrefs only on the next save.
            if(ua.ability.level < ua.levelsStart[id])
             ua.ability.level = ua.levelsStart[id];

        }

    }

    void SavePlayerPrefs()
    {
        foreach (UpgradableAbility ua in upgradableAbilities)
        {
            PlayerPrefs.SetInt("Ability_" + ua.ability.GetType().FullName + "_level" + id, ua.ability.level);
        }
        foreach (BuyableAbility ba in buyableAbilities)
        {
            PlayerPrefs.SetInt("Ability_" + ba.ability.GetType().FullName + "_bought" + id, ba.bought ? 1 : 0);
        }
    }

    public void Upgrade(int index)
    {
        UpgradableAbility ua = upgradableAbilities[index];
        Ability ability = ua.ability;

        // Upgrading stops at the lower of the skin's max level and the number of prices. The price
        // paid is the entry at the current level, so level 0 costs levelsPrices[0].
        if (ability.level < ua.levelsMax[id])
        {



            if (ability.level < ua.levelsPrices.Length)
            {

                if (LANRIDOR.GameManager.Instance.Buy(ua.levelsPrices[ability.level]))
                {
                    ability.level++;
                    ability.UpdateLevel();
                    // Stat abilities are refilled to their new maximum after the level rises.
                    StatAbility stat = ability as StatAbility;
                    if (stat != null)
                    {
                        stat.UpdateToMaxValue();
                    }
                    SavePlayerPrefs();
                    LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade", ability.name);
                    GBNHZshow.Instance.Show("upgrade");

                }
                
            }

            
            UpdateScreen();
            
        }
    }
	
    public void Buy(int index)
    {
        BuyableAbility ba = buyableAbilities[index];

        // Bought once, only when Buy succeeds; the shop's deactivator comes off and the purchase
        // is saved.
        if (!ba.bought && LANRIDOR.GameManager.Instance.Buy(ba.price))
        {
            ba.bought = true;
            ba.ability.RemoveDeactivator(this);
            SavePlayerPrefs();
        }

        UpdateScreen();
    }

	// Update is called once per frame
	void Update () {
        UpdateScreen();
	}

    void UpdateScreen()
    {
        foreach (UpgradableAbility ua in upgradableAbilities)
        {
            Ability ability = ua.ability;
            ua.bar.Fill = ability.level;
            
            // With no price left for the current level, e.g. level 5 of five prices, the buy
            // button and its price are hidden.
            if (ability.level >= ua.levelsPrices.Length)
            {
                ua.buyButton.SetActive(false);
                ua.priceText.gameObject.SetActive(false);
            }
            else
            {
                ua.buyButton.SetActive(true);
                ua.priceText.gameObject.SetActive(true);
                ua.priceText.text = ua.levelsPrices[ability.level].ToString();
                
            }
        }
        foreach (BuyableAbility ba in buyableAbilities)
        {
            ba.priceText.text = ba.price.ToString();
        }
    }
}
