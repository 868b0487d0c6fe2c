/*
 * Serializable data that pairs an ability with its price, purchase flag and UI.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BuyableAbility
{
    public Ability ability;

    public GameObject container;

    public int price;

    public bool bought;

    public Text priceText;
}
