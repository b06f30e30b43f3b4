// Stands in for the Corgi Engine (which is not rebuilt here): the controller's settings that a
// CorgiController and a CorgiControllerPhysicsVolume2D hold.
using System;

[Serializable]
public class CorgiControllerParameters
{
    /// the gravity applied to the controller, negative (downward), in units per second squared
    public float Gravity = -30f;
}
