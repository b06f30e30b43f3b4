// Stands in for the Corgi Engine (which is not rebuilt here): the character's current state, set by
// the CharacterBehavior and by the game's ladders, dialogue zones and platforms.
public class CharacterBehaviorState
{
    /// the usable that the use key (E) triggers, if any
    public DialogueZoneUsable CurrentDialogueUsable;
    public bool LadderColliding;
    public bool LadderTopColliding;
    public bool LadderClimbing;
    /// false while climbing, so walking input is ignored
    public bool CanMoveFreely = true;
    public float LadderClimbingSpeed;
}
