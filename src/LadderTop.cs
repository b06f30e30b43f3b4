using UnityEngine;

/// <summary>
/// Put this class on a trigger to make it be the top of a ladder. 
/// </summary>
public class LadderTop : MonoBehaviour 
{

    /// <summary>
    /// While something is colliding with the top of the ladder, if its a character we flag it as touching the ladder top
    /// </summary>
    /// <param name="collider">the game object that is colliding with the ladder top</param>
    public void OnTriggerStay2D(Collider2D collider) 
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
        
        // There is no enter handler, so the flag is raised from the first stay step of an overlap
        // and refreshed every step after it. Objects lacking either component never set it.
        characterBehavior.BehaviorState.LadderTopColliding = true;     
        
    }  

    /// <summary>
    /// Triggered when something stops colliding with the ladder top
    /// </summary>
    /// <param name="collider">Something colliding with the ladder top.</param>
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
        // Objects without both components leave the flag untouched, matching the checks in the
        // stay handler.
        characterBehavior.BehaviorState.LadderTopColliding = false;
     
    }
}
