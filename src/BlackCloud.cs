/*
 * Moves a storm cloud between heights 5 and 21 and flashes a lightning child on a 3-second cycle.
 * It does this only while the cloud is between the aircraft's rear and forward marks. Lightning
 * shows and collides only when MovingDir is 0.
 */
using UnityEngine;

public class BlackCloud : MonoBehaviour
{
	public float TimerOffset;
	public int MovingDir;

	SpriteRenderer LightningSprite;
	BoxCollider2D LightningCollider;
	Collider2D ThisCollider;

	void Awake ()
	{
		// Child 0 must hold both the lightning sprite and its box collider.
		LightningSprite = transform.GetChild (0).GetComponent<SpriteRenderer> ();
		LightningCollider = transform.GetChild (0).GetComponent<BoxCollider2D> ();
		ThisCollider = GetComponent<Collider2D> ();
	}

	void Update ()
	{
		
		if (transform.position.x > FlightAircraft.Instance.ForwardPosition
		    || transform.position.x < FlightAircraft.Instance.RearPosition) {
			this.LightningCollider.enabled = false;
			this.ThisCollider.enabled = false;
			return;
		} else {
			LightningCollider.enabled = true;
			ThisCollider.enabled = true;
		}

		if (transform.position.y < 5f)
			MovingDir = 1;
		if (transform.position.y > 21f)
			MovingDir = -1;

		transform.position += new Vector3 (0, MovingDir, 0) * Time.deltaTime * 4;

		TimerOffset -= Time.deltaTime;
		// The timer counts down and wraps, so it stays between 0 and 3 and gives each cloud its
		// own phase.
		if (TimerOffset < 0)
			TimerOffset += 3;

		var alpha = 0f;
		// Lit below 1, fading in between 1.5 and 1, dark from 2.5 down to 1.5, fading out from 3
		// to 2.5, so at 1.25 alpha is 0.5.
		if (TimerOffset < 1f)
			alpha = 1;
		else if (TimerOffset >= 1f && TimerOffset < 1.5f)
			alpha = 1 - (TimerOffset - 1) * 2;
		else if (TimerOffset >= 2.5f)
			alpha = (TimerOffset - 2.5f) * 2;

		LightningCollider.enabled = MovingDir == 0 && TimerOffset < 1;

		// Thunder plays only on the frame when the timer first drops below 1, the moment the
		// lightning becomes lit and harmful.
		if (MovingDir == 0 && this.TimerOffset < 1f && (this.TimerOffset + Time.deltaTime >= 1)) {
			CentralGameManager.Instance.PlayThunder ();
		}

		LightningSprite.color = new Color (1, 1, 1, MovingDir == 0 ? alpha : 0);
	}
}
