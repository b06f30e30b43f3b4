/*
 * Fires five flak guns on separate timers, but only while the aircraft is near. Each shot plays a
 * sound, restarts three particle systems, and enables that gun's collider for the first 0.25 s of
 * its reload. The aircraft takes 10 damage when it touches a collider whose parent has this
 * component.
 */
using UnityEngine;

public class Submarine : MonoBehaviour {

    /// <summary>
    /// Seconds until each gun next fires. The starting values come from the inspector and stagger
    /// the first shots, and each is reset to ReloadTime after a shot.
    /// </summary>
    public float[] FlakTimerOffsets = new float[5];
    public GameObject[] Flak= new GameObject[5];
    public float ReloadTime = 5.0f;

    /// <summary>
    /// Filled in Start from the Flak objects; indexes match Flak and the timers.
    /// </summary>
    Collider2D[] FlakBoxes = new Collider2D[5];
    /// <summary>
    /// For each gun: the gun's own system, its first child's system, and that child's first child's
    /// system.
    /// </summary>
    ParticleSystem[,] FlakParticleSystems = new ParticleSystem[5,3];

    /// <summary>
    /// Each of the five Flak objects needs a Collider2D and a ParticleSystem, plus a first child
    /// and a first grandchild that each carry a ParticleSystem.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < 5; i++)
        {
            FlakBoxes[i] = Flak[i].GetComponent<Collider2D>();
            FlakParticleSystems[i, 0] = Flak[i].GetComponent<ParticleSystem>();
            FlakParticleSystems[i, 1] = Flak[i].transform.GetChild(0).GetComponent<ParticleSystem>();
            FlakParticleSystems[i, 2] = Flak[i].transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>();
        }
    }

    void Update()
    {
        // The guns work only while the sub lies between the aircraft's base x and 50 units ahead
        // of it. With a base x of 1000 (forward 1100, rear 900) that means x 1000–1050; outside
        // it, timers pause and the colliders keep their last state.
        if (transform.position.x > FlightAircraft.Instance.ForwardPosition - 50
            || transform.position.x < FlightAircraft.Instance.RearPosition + 100)
        {
            return;
        }
        for (int i = 0; i < 5; i++)
        {
            FlakTimerOffsets[i] -= Time.deltaTime;
            if (FlakTimerOffsets[i] <= 0)
            {
                CentralGameManager.Instance.PlayFlak();
                // The timer resets to the full reload and does not carry over the overshoot.
                FlakTimerOffsets[i] = ReloadTime;

                for (int j = 0; j < 3; j++)
                {
                    // Toggling the object off and on, clearing the particles and then playing
                    // restarts each effect from the beginning, even if it is still running.
                    FlakParticleSystems[i, j].gameObject.SetActive(false);
                    FlakParticleSystems[i, j].Clear();
                    FlakParticleSystems[i, j].gameObject.SetActive(true);
                    FlakParticleSystems[i, j].Play();
                }
            }

            // A collider is enabled only while its timer is within 0.25 s of ReloadTime: with a
            // reload of 5, that is from 5 down to 4.75. A starting offset of 4.75 or more also
            // enables it before the first shot.
            FlakBoxes[i].enabled = FlakTimerOffsets[i] >= ReloadTime - 0.25f;
        }
    }
}
