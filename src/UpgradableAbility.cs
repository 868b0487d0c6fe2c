/*
 * Holds shop data for one ability: prices by current level, and per-skin max and start levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradableAbility : MonoBehaviour {
    public Ability ability;
    public GameObject buyButton;
    public int[] levelsPrices;
    public Bar bar;
    public int[] levelsMax;
    public int[] levelsStart;
    public Text priceText;

}
