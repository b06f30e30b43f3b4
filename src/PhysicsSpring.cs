/*
 * Pushes all child rigidbodies upward each physics step, unless a player contact was reported
 * within the last 0.1 s; in that case it pushes the last contacted body down instead. Other code
 * sets playerIsOn, and FixedUpdate consumes it each step.
 */
using UnityEngine;

public class PhysicsSpring : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody2D[] RigidBodies;
    [HideInInspector]
    public Rigidbody2D playerIsOn;
    public Rigidbody2D lastPlayerIsOn;
    [HideInInspector]
    private float playerOnDelay = 0f;

    void Start()
    {
        RigidBodies = gameObject.GetComponentsInChildren<Rigidbody2D>();
    }

    public void FixedUpdate()
    {
        // Consuming the flag means contact must be reported every step to keep the downward push
        // going.
        if (playerIsOn)
        {
            lastPlayerIsOn = playerIsOn;
            playerIsOn = null;
            playerOnDelay = 0.1f;
        }

        // lastPlayerIsOn is always set whenever the delay is positive, because the delay only
        // becomes positive in the branch above.
        if (playerOnDelay > 0)
        {
            lastPlayerIsOn.AddForce(Vector2.down * 250f);
        }
        else
        {
            foreach (var b in RigidBodies)
                b.AddForce(Vector2.up * 100f);
        }

        // The delay keeps counting below zero; the next contact report resets it to 0.1.
        playerOnDelay -= Time.fixedDeltaTime;
    }
}
