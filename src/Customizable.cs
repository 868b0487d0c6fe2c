/*
 * Serializable record of one purchasable customization, swapping a model, materials or both.
 */
using UnityEngine;

[System.Serializable]
public class Customizable {
    public int price;
    public bool bought;

    public bool changeModel;
    public GameObject model;

    public bool changeMaterial;
    public Material[] materials;

    public bool changeByInstantiating = true;
}
