/*
 * Advances the attached particle system each frame by unscaled frame time, so it keeps playing
 * when Time.timeScale is zero.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class UnscaledTimeParticle : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        // Simulate includes child systems and doesn't restart, so each call adds one frame of
        // unscaled time to the current state.
        GetComponent<ParticleSystem>().Simulate(Time.unscaledDeltaTime, true, false);
    }

}
