/*
 * Spins the object about its Z axis each frame, and the spin speed rises by the acceleration every
 * second.
 */
using UnityEngine;

public class AutoRotateAccelerate : MonoBehaviour {

    public float rotationSpeed = 100f;
    public float acceleration = 1.0f;

    void Update () {
        transform.Rotate (rotationSpeed * Vector3.forward * Time.deltaTime);
        rotationSpeed += acceleration * Time.deltaTime;
    }
}
