/*
 * Restarts this object's particle system each time the object is enabled, if it has one.
 */
using UnityEngine;

public class PlayOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        ParticleSystem particle = GetComponent<ParticleSystem>();
        if (particle != null)
            particle.Play();
    }
}
