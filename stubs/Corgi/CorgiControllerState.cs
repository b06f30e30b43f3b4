// Stands in for the Corgi Engine (which is not rebuilt here): what the controller found in its
// last move.
public class CorgiControllerState
{
    /// true while the controller rests on ground
    public bool IsCollidingBelow;
    /// kept for the scripts that reset it (Slide); this stand-in has no fall grace
    public float RemainingGraceFallDistance;
}
