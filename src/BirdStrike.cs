/*
 * Drives a hazard in the flight level. It waits at its start point until its x drops below
 * FlightAircraft.Instance.ForwardPosition, then flies left at 5 units per second. When IsZero is
 * set it bobs on a sine wave around its start height. After CollideWithBird it falls with growing
 * gravity. Once it is behind RearPosition, its collider is off and it stops moving. Restart puts
 * back the start position and the healthy state, so Awake must record x and y before calling it.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(Collider2D))]
public class BirdStrike : MonoBehaviour
{
	SpriteRenderer SpriteRenderer;
	ParticleSystem ParticleSystem;
	Collider2D Collider;

	bool IsHit;

	[Header ("A6M Zero properties")]
	public bool IsZero;
	public float ZeroTimerOffset;
	public float ZeroAmplitude = 6f;
	public float ZeroWaveLength = 2;

	[Header ("Note, these states apply to Zero fighter too")]
	public Sprite HealthyBird;
	public Sprite HitBird;

	bool activated;

	float x;
	float y;
	float Gravity = 0;

	float timer;

	void Awake ()
	{
		SpriteRenderer = GetComponent<SpriteRenderer> ();
		ParticleSystem = GetComponent<ParticleSystem> ();
		Collider = GetComponent<Collider2D> ();

		// The start point is kept so that Restart can return here and the Zero's wave can centre
		// on this height.
		x = transform.position.x;
		y = transform.position.y;

		Restart ();
	}

	public void Restart ()
	{
		activated = false;
		IsHit = false;
		transform.position = new Vector3 (x, y, 0);
		SpriteRenderer.sprite = HealthyBird;
		Gravity = 0;
		if (ParticleSystem)
			ParticleSystem.enableEmission = false;
		transform.eulerAngles = Vector3.zero;
		timer = ZeroTimerOffset;

		// Children stay hidden until a hit, when CollideWithBird turns them on.
		foreach (Transform c in transform) {
			c.gameObject.SetActive (false);
		}
	}

	void Update ()
	{
		if (transform.position.x < FlightAircraft.Instance.RearPosition) {
			Collider.enabled = false;
			return;
		}
		
		if (!this.activated) {
			if (transform.position.x < FlightAircraft.Instance.ForwardPosition) {
				activated = true;
				if (IsZero) {
					// A Zero wakes every BirdStrike under the same parent, so a whole formation
					// starts moving together.
					foreach (var b in transform.parent.GetComponentsInChildren<BirdStrike> ()) {
						b.activated = true;
					}
					CentralGameManager.Instance.PlayFlyBy ();
				} else
					CentralGameManager.Instance.PlaySeagull ();
			}
		}

		if (!this.activated) {
			Collider.enabled = false;
			return;
		} else
			Collider.enabled = true;
		
		timer += Time.deltaTime;
		transform.position -= new Vector3 (5, 0, 0) * Time.deltaTime;
		if (IsHit) {
			// Fall speed grows by 20 units per second every second, which gives an accelerating
			// drop.
			Gravity += 20 * Time.deltaTime;
			transform.position -= new Vector3 (0, Gravity, 0) * Time.deltaTime;
		} else if (IsZero) {
			var pos = transform.position;
			// With ZeroWaveLength 2, the phase advances 22.5 degrees per second, so one full wave
			// takes 16 seconds, and ZeroAmplitude 6 swings the height between y-6 and y+6.
			pos.y = y + Mathf.Sin (timer * 45 * Mathf.Deg2Rad / this.ZeroWaveLength) * ZeroAmplitude;
			transform.position = pos;
		}
					
	}

	public void CollideWithBird ()
	{
		SpriteRenderer.sprite = HitBird;
		IsHit = true;
		if (ParticleSystem) {
			ParticleSystem.enableEmission = true;
			ParticleSystem.Clear ();
			ParticleSystem.Play ();
		}

		if (!IsZero)
			transform.eulerAngles = new Vector3 (0, 0, Random.Range (0, 360));

		foreach (Transform c in transform) {
			c.gameObject.SetActive (true);
		}
	}
}
