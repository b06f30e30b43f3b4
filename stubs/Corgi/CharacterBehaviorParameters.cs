// Stands in for the Corgi Engine (which is not rebuilt here): the character's settings that a
// CharacterBehavior and a CorgiControllerPhysicsVolume2D hold.
using System;

[Serializable]
public class CharacterBehaviorParameters
{
    /// the height of a jump, in units
    public float JumpHeight = 3f;
    /// the walking speed, in units per second
    public float WalkSpeed = 6f;
    /// the climbing speed on ladders, in units per second
    public float LadderSpeed = 2f;
}
