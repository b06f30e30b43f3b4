using UnityEngine;

/// <summary>
/// Add this class to a trigger and it'll make the player go to the next level
/// </summary>
public class FinishLevel : MonoBehaviour 
{
    /// the name of the level to load when the player reaches this trigger
	public string LevelName;

    /// <summary>
    /// Triggered when something collides with the finish level
    /// </summary>
    /// <param name="collider">the game object that collides with the finish level.</param>
    public void OnTriggerEnter2D(Collider2D collider) 
    {
        CharacterBehavior characterBehavior=collider.GetComponent<CharacterBehavior>();
        
        if (characterBehavior == null)
        {
            return;
        }

        // Any CharacterBehavior triggers the load, with no CorgiController check here. LevelName
        // must name a level that GotoLevel can load.
        LevelManager.Instance.GotoLevel(LevelName);
    }
}
