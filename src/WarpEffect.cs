/*
 * Once StartSpeedParticle finds the dashboard values, each frame scales particle emission and wind
 * volume with the car's speed in km/h.
 */
using UnityEngine;

public class WarpEffect : MonoBehaviour
{
    private RCC_DashboardInputs CarValues;
    public ParticleSystem particle;
    public bool Started;
    public AudioSource WindSound;

    public void Start()
    {
        WindSound = GetComponent<AudioSource>();
        particle = GetComponent<ParticleSystem>();
    }

    public void StartSpeedParticle()
    {
        CarValues = FindObjectOfType<RCC_DashboardInputs>();
        Started = true;
    }

    void Update()
    {
        if (!Started)
            return;
        
        // Example: 120 km/h gives 20 particles per second and volume 0.75.
        particle.emissionRate =  Mathf.RoundToInt(CarValues.KMH/6);

        WindSound.volume = CarValues.KMH/160;
    }
}
