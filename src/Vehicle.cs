/*
 * Assigns itself as the vehicle of a Player-tagged character that enters its 2D trigger, if that
 * character has a CharacterUseVehicle component and no vehicle yet.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour {
    public Transform SittingPosition;
    public float VehicleSpeed = 1.0f;
    
    public void OnTriggerEnter2D(Collider2D collider)
    {
        CharacterBehavior character = collider.GetComponent<CharacterBehavior>();
        if (character == null)
            return;

        if (collider.tag != "Player")
            return;

        CharacterUseVehicle use = collider.GetComponent<CharacterUseVehicle>();
        if (use == null || use.Vehicle != null)
            return;

        use.Vehicle = this;
    }
}
