/*
 * Builds the skin shop list and handles selecting or buying skins. Awake uses the scene's template
 * item as entry 0 and clones it under the same parent for each further customizable, pairing entry
 * i with skins[i]. The skins array therefore needs at least as many elements as customizable.
 * SelectSkin applies a skin that is already owned or attempts to buy one that is not, then
 * refreshes every entry's label and saves the choice to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinsShop : MonoBehaviour {

    [System.Serializable]
    public class Skin
    {
        public Sprite sprite;

        public string name;

        public string description;
    }

    public Skin[] skins;

    public CustomizeAbillity customize;

    public SkinShopItem templateSkin;

    public SkinShopItem[] skinsItems;

    public int selectedSkin;

    public Image[] pushSelectedSkinImages;

    private void Awake()
    {
        var parent = templateSkin.transform.parent;
        templateSkin.skin = skins[0];
        templateSkin.price = customize.customizable[0].price;
        templateSkin.customizable = customize.customizable[0];
        skinsItems = new SkinShopItem[customize.customizable.Length];
        skinsItems[0] = templateSkin;
        for (int i = 1; i < customize.customizable.Length; i++)
        {
            var customizable = customize.customizable[i];
            skinsItems[i] = Instantiate(templateSkin);
            // Setting the parent after Instantiate can change the clone's local scale, so the
            // template's local scale is copied back.
            skinsItems[i].transform.parent = parent;
            skinsItems[i].transform.localScale = templateSkin.transform.localScale;
            skinsItems[i].skin = skins[i];
            skinsItems[i].customizable = customizable;
            skinsItems[i].index = i;
        }
    }

	// Use this for initialization
	void Start () {
        // Start runs after every Awake, so all entries exist before the saved selection is
        // applied.
        SelectSkin(customize.selected);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SelectSkin(int index)
    {
        if (customize.customizable[index].bought)
        {
            selectedSkin = index;
            customize.SetCustom(selectedSkin);
            foreach (Image image in pushSelectedSkinImages)
            {
                image.sprite = skins[selectedSkin].sprite;
            }
        }
        else
        {
            // On a successful purchase, the bought skin becomes the selection, the pushed images
            // update, and the analytics event and ad call follow.
            var bought = customize.BuyCustom(index);
            skinsItems[index].Bought = bought;
            if (bought)
            {
                skinsItems[index].priceText.gameObject.SetActive(false);
                selectedSkin = index;
                foreach (Image image in pushSelectedSkinImages)
                {
                    image.sprite = skins[selectedSkin].sprite;
                }
                LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", skins[selectedSkin].name);
                GBNHZshow.Instance.Show("buyitem");
            }
        }

        // Every label is reset to Select before the current one is marked, so only one entry reads
        // Selected.
        foreach (SkinShopItem i in skinsItems)
        {
            i.stateText.text = "Select";
        }

        skinsItems[selectedSkin].stateText.text = "Selected";

        // selectedSkin remains the previous one if the purchase failed.
        PlayerPrefs.SetInt("activeskin", selectedSkin);
    }
}
