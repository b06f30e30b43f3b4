using UnityEngine;

/// <summary>
/// Add this class to a a trigger, and when the player touches it, it'll jump vertically
/// </summary>
public class Jumper : MonoBehaviour 
{ 
    /// the boost force this jumper will apply to the player's jump
    public float JumpPlatformBoost=40f;

    /// <summary>
    /// Triggered when a controller enters the jumper
    /// </summary>
    /// <param name="collider">Collider.</param>
    public void OnTriggerEnter2D(Collider2D collider) 
    {
        CorgiController controller=collider.GetComponent<CorgiController>();
        
        if (controller == null)
        {
            return;
        }

        // This is the launch speed to reach height JumpPlatformBoost: v = sqrt(2·h·g). Gravity is
        // negated because it is negative; boost 40 with gravity -20 gives 40.
        controller.SetVerticalForce(Mathf.Sqrt(2f * JumpPlatformBoost * -controller.Parameters.Gravity));
    }
}
