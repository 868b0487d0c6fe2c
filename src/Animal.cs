/*
 * Base component for creatures that indexes the Ability components in its children by type, so
 * other code can fetch them with GetAbility. OnValidate collects the abilities and points each one
 * back at this object. Awake fills a type-keyed dictionary from that list and keeps only the first
 * ability of each exact type. It also keeps an optional map marker following its position and
 * rotation, and destroys the marker along with itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Animal : MonoBehaviour
{
    public enum Side
    {
        Ally,
        Neutral,
        Enemie
    }

    public Side side;
    [HideInInspector]
    public List<Ability> abilities;
    public AudioSource[] audioSources;
    private Dictionary<Type, Ability> abilitiesDictionary;
    public Animator animator;

    [SerializeField]
    protected GameObject mapMark;

    public MissionManager.UnitType unitType;

    public int id;
    public int money;
    public int experience;

    void OnValidate()
    {
        abilities = new List<Ability>(GetComponentsInChildren<Ability>());
        foreach (Ability ability in abilities)
            ability.animal = this;
    }

    protected void Awake()
    {
        // The list is serialized from the editor and is rebuilt here only when it was never
        // filled.
        if (abilities == null)
            OnValidate();
        abilitiesDictionary = new Dictionary<Type, Ability>();
        foreach (Ability item in abilities)
            if (!abilitiesDictionary.ContainsKey(item.GetType()))
                abilitiesDictionary.Add(item.GetType(), item);
        animator = this.GetComponentInChildren<Animator>();
        audioSources = this.GetComponentsInChildren<AudioSource>(true);
    }

    public Ability GetAbility(Type type)
    {
        Ability ability;
        if (abilitiesDictionary.TryGetValue(type, out ability))
            return ability;
        return null;
    }

    public T GetAbility<T>() where T : Ability
    {
        Ability ability;
        // On a miss for the exact type, the list is scanned for a subclass of T. The first cast
        // that succeeds is cached under typeof(T), and failed casts are ignored.
        if (abilitiesDictionary.TryGetValue(typeof(T), out ability))
            return ability as T;
        foreach (Ability item in abilities)
        {
            try
            {
                T t = (T)item;
                if (t != null)
                {
                    abilitiesDictionary.Add(typeof(T), t);
                    return t;
                }
            }
            catch (Exception)
            {

            }
        }
        return null;
    }

    protected virtual void Update()
    {
        if (mapMark != null)
        {
            mapMark.transform.position = transform.position.XZ(mapMark.transform.position);
            mapMark.transform.rotation = transform.rotation;
        }
    }

    protected virtual void OnDestroy()
    {
        Destroy(mapMark);
    }
}
