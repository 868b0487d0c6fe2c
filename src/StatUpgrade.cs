using UnityEngine;

/// <summary>
/// A stat's upgrade entry on the UI.
/// </summary>
public class StatUpgrade : MonoBehaviour
{
}
