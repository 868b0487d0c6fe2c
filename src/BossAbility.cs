using UnityEngine;

/// <summary>
/// Marks a boss: it can't be grabbed and gets a red map mark.
/// </summary>
public class BossAbility : Ability
{
}
