using UnityEngine;

/// <summary>
/// Flies to its target and hurts the target's Health on arrival, then goes.
/// </summary>
public class Fireball : MonoBehaviour
{
    public float damage;
    public Transform target;
    public float speed = 30f;

    void Update()
    {
        // The target may have gone while the fireball was on its way.
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);

        if (transform.position == target.position)
        {
            target.GetComponent<Animal>().GetAbility<Health>().ApplyDamage(damage, true);
            Destroy(gameObject);
        }
    }
}
