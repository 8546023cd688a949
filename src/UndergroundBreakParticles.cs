/*
 * On the first particle collision after each enable, plays a one-shot sound and shows a splash
 * effect where that collision happened.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class UndergroundBreakParticles : MonoBehaviour
{
    public ParticleSystem part;
    public List<ParticleCollisionEvent> collisionEvents;
    [SerializeField] private GameObject splashEffect;
    public EventReference eventReference;
    private bool alreadySplashed = false;

    private void Awake()
    {
        part = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnEnable()
    {
        // Reset on enable so a re-enabled object can splash again.
        alreadySplashed = false;
        collisionEvents.Clear();
    }

    private void OnParticleCollision(GameObject other)
    {
        if (!alreadySplashed)
        {
            AudioSingletonScript.Instance.PlayOneShot(eventReference, transform.position);
            alreadySplashed = true;
            part.GetCollisionEvents(other, collisionEvents);
            // Takes the first collision event with that object and flattens z to 0 so the splash
            // sits on the gameplay plane.
            Vector3 newPos = collisionEvents[0].intersection;
            newPos.Set(newPos.x, newPos.y, 0);
            splashEffect.transform.position = newPos;
            splashEffect.SetActive(true);
        }
    }
}
