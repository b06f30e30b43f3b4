using UnityEngine;

/// <summary>
/// Adding this component to a trigger will add an influence zone with different gravity 
/// than the standard one, allowing to create low gravity zones.
/// </summary>
public class CorgiControllerPhysicsVolume2D : MonoBehaviour 
{
    /// <summary>
    /// These fields only hold settings; this class never applies them itself.
    /// </summary>
    public CorgiControllerParameters ControllerParameters;
    public CharacterBehaviorParameters BehaviorParameters;
}
