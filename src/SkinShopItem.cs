/*
 * One entry in the skin shop. Start fills its texts and image from the assigned skin and
 * customizable data, and selecting it passes its index to SkinsShop.SelectSkin. The write-only
 * Bought property swaps the price label for the state label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinShopItem : MonoBehaviour {

    public Text priceText;

    public Text stateText;

    public Text skinName;

    public Text descriptionText;

    public Image skinImage;

    public Outline selectedOutline;

    public bool Bought
    {
        set
        {
            priceText.gameObject.SetActive(!value);
            stateText.gameObject.SetActive(value);
        }
    }

    public int price;

    public int index;

    public SkinsShop.Skin skin;

    public Customizable customizable;

    public SkinsShop shop;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        priceText.text = customizable.price.ToString();
        // Index 0 is always shown as owned, whatever its stored flag says.
        Bought = index == 0 ? true : customizable.bought;
        skinImage.sprite = skin.sprite;
        skinName.text = skin.name;
        descriptionText.text = skin.description;
    }

    public void Select()
    {
        shop.SelectSkin(index);
    }
}
