/*
 * Marks a home spot, holding whether it is female and an ally ability.
 */
using UnityEngine;

public class home : MonoBehaviour
{
    public bool isFemale;

    public AllyAbility female;
}
