/*
 * Selects one of several cosmetic variants for an animal. It does this by toggling prebuilt
 * models, by replacing the current model with an instantiated copy, and/or by swapping materials
 * on every renderer under the current model. For the player, the selection and which variants are
 * bought are loaded from PlayerPrefs and written back, under keys built from the runtime type
 * name. Other animals get a random variant. BuyCustom charges through the game manager before
 * applying a variant.
 */
using UnityEngine;

public class CustomizeAbillity : Ability
{
    public GameObject startModel;
    public int selected = 0;
    public Customizable[] customizable;


    protected override void Start()
    {
        base.Start();

        if (animal == Player.Instance)
        {
            //load customizable options
            selected = PlayerPrefs.GetInt("Customizable_" + GetType() + "_selected");

            // Variant 0 is always owned and never stored. Missing keys read as 0, so a fresh
            // install has variant 0 selected and nothing else bought.
            customizable[0].bought = true;
            for (int i = 1; i < customizable.Length; i++)
            {
                customizable[i].bought = !(PlayerPrefs.GetInt("Customizable_" + this.GetType() + "_" + i + "_bought") == 0);
            }
        }
        else
            selected = Random.Range(0, customizable.Length);

        SetCustom(selected);
    }

    public virtual void SetCustom(int _set)
    {
        // An out-of-range index changes nothing visible but still falls through to the save below.
        if (_set < customizable.Length)
        {
            selected = _set;

            if (customizable[selected].changeModel)
            {
                if (!customizable[selected].changeByInstantiating)
                {
                    foreach (Customizable cust in customizable)
                    {
                        cust.model.SetActive(false);
                    }

                    customizable[selected].model.SetActive(true);
                }
                else
                {
                    if (customizable[selected].model == null)
                    {
                        Debug.Log("There is no model!");
                    }
                    else
                    {
                        // The new model takes the old one's pose, parent and local scale, then
                        // replaces it as startModel, so a later material change or swap acts on
                        // the new copy.
                        GameObject obj = Instantiate(customizable[selected].model, startModel.transform.position, startModel.transform.rotation);
                        obj.transform.parent = startModel.transform.parent;
                        obj.transform.localScale = startModel.transform.localScale;

                        Destroy(startModel);
                        startModel = obj;
                    }
                }
            }

            if (customizable[selected].changeMaterial)
            {
                if (customizable[selected].materials == null)
                {
                    Debug.Log("There is no material!");
                }
                else
                {
                    Renderer[] renderers = startModel.GetComponentsInChildren<Renderer>();
                    foreach (Renderer r in renderers)
                    {
                        r.materials = customizable[selected].materials;
                    }
                }
            }
        }

        SavePlayerPrefs();
    }

    public virtual bool BuyCustom(int index)
    {
        Customizable c = customizable[index];
        // Returns true only for a new purchase that the game manager accepts. An already bought or
        // unaffordable variant just reapplies the current selection and returns false.
        if (!c.bought)
        {
            if (LANRIDOR.GameManager.Instance.Buy(c.price))
            {
                c.bought = true;
                selected = index;
                SetCustom(selected);
                return true;
            }
        }
        SetCustom(selected);
        return false;
    }

    void SavePlayerPrefs()
    {
        if (playerAbility)
        {
            PlayerPrefs.SetInt("Customizable_" + this.GetType() + "_selected", selected);
            for (int i = 1; i < customizable.Length; i++)
            {
                PlayerPrefs.SetInt("Customizable_" + this.GetType() + "_" + i + "_bought", customizable[i].bought ? 1 : 0);
            }
        }
    }
}
