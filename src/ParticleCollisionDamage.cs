/*
 * Deals damage when this object's particles hit something. For each collision event that passes a
 * random chance, it casts a ray from the hit point into the surface, limited to the Player layer.
 * It then damages any Health found on the object the ray strikes.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleCollisionDamage : MonoBehaviour
{
    [Header("Status Damage")]
    public int damage;

    [Header("Status Particle")]
    public float ratio = 1; // porcentagem de chance


    private ParticleSystem partSystem;
    private float maxparticleCollisionSize;

    private List<ParticleCollisionEvent> collisionEvents;


    void Start()
    {
        partSystem = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)
    {
        // Events are written into the reused list, and only the first numCollisionEvents entries
        // belong to this call.
        int numCollisionEvents = partSystem.GetCollisionEvents(other, collisionEvents);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            // ratio is a chance from 0 to 1. A value of 1 always passes, and 0.25 passes about one
            // event in four.
            if (ratio == 1 || ratio > Random.Range(0, 1f))
            {
                Vector3 intersection = collisionEvents[i].intersection;

                // The normal is reversed below so the ray aims into the surface that was hit, with
                // no length limit.
                Vector3 normal = collisionEvents[i].normal;

                LayerMask layer = (1 << LayerMask.NameToLayer("Player"));

                // if can raycast
                if (Physics.Raycast(intersection, -normal, out RaycastHit hit, Mathf.Infinity, layer))
                {
                    // signal with a component
                    if (hit.transform.GetComponent<Health>() != null)
                        hit.transform.GetComponent<Health>().Damage(damage, false, null);
                }
            }
        }
    }
}
