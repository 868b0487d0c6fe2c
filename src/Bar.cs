/*
 * Shows an integer fill out of total, either by toggling child objects or by scaling a tiled
 * image's width.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bar : MonoBehaviour
{
    public enum Type { LayoutGroup, Tiled }

    public Type type;
    [SerializeField]
    private int fill;
    public GameObject[] childsBgs;
    public GameObject[] childsAvails;
    public Image onTiles;
    private Vector2 originSize;
    private Rect originRect;

    public int total = 10;

    /// <summary>
    /// Tiled width scales the size read in Start, e.g. width 200, fill 3 and total 10 give 60;
    /// LayoutGroup turns on the first fill children of childsBgs.
    /// </summary>
    public int Fill
    {
        get { return fill; }
        set
        {
            fill = value;
            switch (type)
            {
                case Type.LayoutGroup:
                    for (int i = 0; i < (childsBgs.Length); i++)
                    {
                        childsBgs[i].SetActive(i < fill);
                    }
                    break;
                case Type.Tiled:
                    Vector2 size = originSize;
                    size.x = originSize.x * fill / total;
                    onTiles.rectTransform.sizeDelta = size;
                    break;
            }
        }
    }

    void Start()
    {
        if (type == Type.Tiled) originSize = onTiles.rectTransform.sizeDelta;
        Fill = 0;
    }

    void Update()
    {
    }
}
