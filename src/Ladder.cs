using UnityEngine;

/// <summary>
/// Put this class on a trigger to make it be a ladder. 
/// </summary>
public class Ladder : MonoBehaviour 
{
    /// the platform to be used as a ladder
    public GameObject ladderPlatform;

    /// <summary>
    /// Triggered when something collides with the ladder
    /// </summary>
    /// <param name="collider">Something colliding with the ladder.</param>
    public void OnTriggerEnter2D(Collider2D collider) 
    {
        CharacterBehavior characterBehavior=collider.GetComponent<CharacterBehavior>();
        
        if (characterBehavior == null)
        {
            return;
        }
        CorgiController controller=collider.GetComponent<CorgiController>();
        if (controller == null)
        {
            return;
        }

        // Only objects that have both a CharacterBehavior and a CorgiController are flagged.
        characterBehavior.BehaviorState.LadderColliding = true;
       
        
    }

    /// <summary>
    /// While something is colliding with the ladder, if its a character try to climb it, we handle character state and snap the character to the center of the ladder
    /// </summary>
    /// <param name="collider">the game object that is colliding with the ladder</param>
    public void OnTriggerStay2D(Collider2D collider)
    {
        CharacterBehavior characterBehavior = collider.GetComponent<CharacterBehavior>();

        if (characterBehavior == null)
        {
            return;
        }

        CorgiController controller = collider.GetComponent<CorgiController>();
        if (controller == null)
        {
            return;
        }
        
        // The flag is set again on every stay step, not only on entry.
        characterBehavior.BehaviorState.LadderColliding = true;

        if (characterBehavior.BehaviorState.LadderClimbing)
        {
            // Climbing characters are snapped to the ladder's x each step, and their y is kept.
            collider.transform.position = new Vector2(transform.position.x, collider.transform.position.y);
        }

        // ladderPlatform must be assigned, or this throws for any character on the ladder. Once
        // the character's bottom rises above the platform, climbing ends and free movement, zero
        // climb speed and collisions are restored.
        if (ladderPlatform.transform.position.y < controller.BottomPosition.y)
        {
            characterBehavior.BehaviorState.LadderClimbing = false;

            characterBehavior.BehaviorState.CanMoveFreely = true;
            characterBehavior.BehaviorState.LadderClimbingSpeed = 0f;

            controller.CollisionsOn();
        }
    }    

    /// <summary>
    /// Triggered when something stops colliding with the ladder
    /// </summary>
    /// <param name="collider">Something colliding with the ladder.</param>
    public void OnTriggerExit2D(Collider2D collider) 
    {
        CharacterBehavior characterBehavior=collider.GetComponent<CharacterBehavior>();
        
        if (characterBehavior == null)
        {
            return;
        }

        CorgiController controller=collider.GetComponent<CorgiController>();
        if (controller == null)
        {
            return;
        }
        // Only the colliding flag is cleared here; climbing state is left as it was.
        characterBehavior.BehaviorState.LadderColliding = false;
     
    }
}
