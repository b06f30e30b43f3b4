/*
 * Lets a character steer a vehicle. While Vehicle is set, the character's CorgiController is off
 * and Update moves the vehicle from the character's move input. LateUpdate then turns the vehicle
 * to face the character's direction and snaps the character onto its seat.
 */
using UnityEngine;

public class CharacterUseVehicle : MonoBehaviour
{
	CharacterBehavior CharacterBehavior;
	CorgiController CorgiController;

	Vehicle _vehicle;

	public Vehicle Vehicle {
		get { return this._vehicle; }
		set
		{
			if (value != null)
				CorgiController.enabled = false;
			else
				CorgiController.enabled = true;
			
			this._vehicle = value;
		}
	}

	void Awake ()
	{
		CharacterBehavior = GetComponent<CharacterBehavior> ();
		CorgiController = GetComponent<CorgiController> ();
	}

	void Update ()
	{
		if (Vehicle == null)
			return;

		Vehicle.transform.position += new Vector3 (
			CharacterBehavior._horizontalMove * Vehicle.VehicleSpeed * Time.deltaTime,
			CharacterBehavior._verticalMove * Vehicle.VehicleSpeed * Time.deltaTime,
			0
		);

		// Space releases the vehicle, and the setter turns the controller back on.
		if (Input.GetKeyUp (KeyCode.Space))
			Vehicle = null;
	}

	void LateUpdate ()
	{
		if (Vehicle == null)
			return;

		int targetAngle = 0;
		if (!CharacterBehavior._isFacingRight)
			targetAngle = 180;

		var yrot = Vehicle.transform.eulerAngles.y;
		// The yaw turns at 180 degrees per second, so flipping to face the other way takes one
		// second.
		yrot = Mathf.MoveTowards (yrot, targetAngle, Time.deltaTime * 180);
		yrot = Mathf.Clamp (yrot, 0, 180);

		Vehicle.transform.eulerAngles = new Vector3 (
			0,
			yrot,
			0
		);
		transform.position = Vehicle.SittingPosition.transform.position;

	}
}
