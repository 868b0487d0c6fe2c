// Stand-in for the Unity engine (not Unity's code): the UI components the game sets (Graphic, Text, Image, Button, Outline).
namespace UnityEngine.UI;

// Adding a Graphic gives its object a RectTransform, as in Unity.
public class Graphic : Behaviour
{
    [field: SerializeField] public Color color { get; set; } = Color.white;

    public RectTransform rectTransform => transform as RectTransform;
}

public class Text : Graphic
{
    [field: SerializeField] public string text { get; set; } = "";
}

public class Image : Graphic
{
    [SerializeField] float m_FillAmount = 1f;
    public Sprite sprite;

    public float fillAmount
    {
        get { return m_FillAmount; }
        set { m_FillAmount = Mathf.Clamp01(value); }
    }
}

public class Button : Behaviour
{
    public bool interactable = true;
}

public class Outline : Behaviour
{
}
