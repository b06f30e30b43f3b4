/*
 * Drives the player's aircraft in a side-scrolling flight game through a static Instance that
 * FlightGameManager and Submarine read, taking all tuning from FlightGameManager.Instance. Each
 * frame Update drains fuel, reads the cross-platform "Horizontal" and "Vertical" axes, eases the
 * engine pitch and calls AircraftUpdate, which moves the transform directly and calls WinGame or
 * LoseGame. The Health setter filters rapid damage, plays crash and parachute effects and sets the
 * smoke rate. Trigger contacts collect pickups or deal damage. LateUpdate places the mirror object
 * and then asks the manager to update the camera and HUD.
 */
using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;


public class FlightAircraft : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened aircraft is the one every other script
	/// talks to.
	/// </summary>
	public static FlightAircraft Instance;

    [Header("Effects")]
    public ParticleSystem Smoke;
    public ParticleSystem Wake;
    public ParticleSystem Chute;
    public GameObject Fire;

    public GameObject Mirror;

	
    [Header("In game variables")]
    public Vector2 Joystick;
	/// <summary>
	/// Captured from the Smoke system in Awake; it is the smoke rate at zero health and the base
	/// for the reduced rate shown while burning.
	/// </summary>
	public float MaxEmissionRate;
    public float Fuel;
    public float TurnDir = 1.0f;
    /// <summary>
    /// Smoothed copy of the vertical input; it follows Joystick.y at 5 units per second and drives
    /// the aircraft's roll.
    /// </summary>
    float tilt = 0f;
    public float CurrentTurnDir = 1.0f;
    public float _cameraPan;
    public int Guys;

    Vector2 _relativePosition;

    float _maxEmissionRate;

    /// <summary>
    /// Both positions are measured from the aircraft's base x, without the XOffset lead. For
    /// example, at x 1005 with XOffset 5 they are 1100 and 900, and Submarine fires only inside
    /// that window.
    /// </summary>
    [HideInInspector]
    public float ForwardPosition;

    [HideInInspector]
    public float RearPosition;

    /// <summary>
    /// Only x is used: a throttle factor in 0..1 that scales forward speed, rising by 1 per second
    /// while alive and falling by 1 per second after death.
    /// </summary>
    public Vector2 Acceleration;
    public Vector2 MaxSpeed;

    AudioSource audioSource;

    /// <summary>
    /// Time of the last accepted health change; 4 s after it, Update lowers the smoke to its idle
    /// level.
    /// </summary>
    float smokeTime;

    void Awake()
    {
        Instance = this;
		MaxEmissionRate = Smoke.emissionRate;
		audioSource = GetComponent<AudioSource> ();
    }

    /// <summary>
    /// Public so that FlightGameManager.StartGame can reset the aircraft on a restart; it needs
    /// FlightGameManager.Instance to be set already.
    /// </summary>
    public void Start() 
	{

        Health = FlightGameManager.Instance.MaxHealth;
        Fuel = FlightGameManager.Instance.MaxFuel;
        // Cleared so that a restart after a crash does not carry over the death countdown and lose
        // again at once.
        GameOverTimer = 0;

        if (Smoke) 
		{
            Smoke.Clear();
        }
        if (Wake) 
		{
            Wake.Clear();
        }
        if (Chute)
        {
            Chute.Clear();
            Chute.gameObject.SetActive(false);
        }
	}

    float _health;
    float _healthDamageDelay;

    /// <summary>
    /// The setter is the only place where damage takes effect, so every hit goes through the
    /// debounce, the clamps and the smoke update.
    /// </summary>
    public float Health
    {
        get
        {
            return _health;
        }
        set
        {
            // A decrease within 0.5 s of the last accepted change is dropped: a 20-point hit at
            // t=10.0 lands, a second one at 10.3 is ignored, and one at 10.6 lands. Increases
            // always pass, and every accepted change, heals included, restarts the 0.5 s window.
            if (value < _health
                && Time.time < _healthDamageDelay + 0.5f)
            {
                return;
            }
            else if (value < _health)
            {
                CentralGameManager.Instance.PlayCrash();
            }

            _healthDamageDelay = Time.time;

            if (value <= 0)
            {
                value = 0;
                // The parachute starts only on the change from alive to dead, so later sets to
                // zero do not restart it.
                if (_health > 0 && Chute)
                {
                    Chute.Clear();
                    Chute.gameObject.SetActive(true);
                    Chute.Play();
                }
            }

            if (value > FlightGameManager.Instance.MaxHealth)
            {
                value = FlightGameManager.Instance.MaxHealth;
            }

            _health = value;

            
			// Smoke grows with damage: with MaxHealth 100 and health 60 the rate is 0.4 ×
			// MaxEmissionRate.
			Smoke.emissionRate = MaxEmissionRate * ((FlightGameManager.Instance.MaxHealth - _health) / FlightGameManager.Instance.MaxHealth);

            smokeTime = Time.time;

        }

    }

    /// <summary>
    /// A MaxFuel of 0 turns fuel off as a failure condition, so only health decides.
    /// </summary>
    bool IsAlive
    {
        get
        {
            if (FlightGameManager.Instance.MaxFuel == 0)
            {
                return _health > 0;

            }
            else
            {
                return _health > 0 && Fuel > 0;
            }
        }
    }


	// Aircraft Update stuff
    float VelocityX
    {
        get
        {
            // Forward distance for this frame, scaled between MinVelocityX and MaxVelocityX by how
            // far the lead is pushed. With the default values and XOffset 10 of 20, the speed is
            // 5.5 × deltaTime × throttle.
            float delta = Mathf.InverseLerp(0, FlightGameManager.Instance.XOffsetMax, XOffset);

            return Mathf.Lerp(FlightGameManager.Instance.MinVelocityX, FlightGameManager.Instance.MaxVelocityX, delta) * Time.deltaTime * Acceleration.x;
        }
    }

    /// <summary>
    /// Seconds spent dead while playing; past 3 s AircraftUpdate ends the game.
    /// </summary>
    public float GameOverTimer;
    public float XOffset = 0;
    float VelocityY 
	{
        get
        {

            // Vertical distance for this frame; the result is clamped to the altitude range in
            // AircraftUpdate.
            return Joystick.y * Time.deltaTime * FlightGameManager.Instance.MaxVelocityY;
        }
    }

	void Update () 
	{
        // Once health has not changed for 4 s, the smoke drops to a quarter of full while the fire
        // is showing, or to none otherwise.
        if (Time.time > smokeTime + 4.0f)
        {
            Smoke.emissionRate = Fire.active ? MaxEmissionRate * 0.25f : 0;

            
        }
        // Fire shows while health is below half of MaxHealth, and this runs even when play is
        // stopped.
        Fire.SetActive(Health < FlightGameManager.Instance.MaxHealth / 2);

        // While stopped, the wake is switched off and fuel, input and movement are frozen.
        if (!FlightGameManager.Instance.IsPlaying)
        {
            if (Wake)
            {
                Wake.enableEmission = false;
            }
            return;
        }

        // Fuel burns in proportion to the forward distance of this frame, so faster flight uses it
        // up sooner; this uses the XOffset of the previous frame.
        Fuel -= Mathf.Abs(VelocityX);
        if (Fuel < 0)
        {
            Fuel = 0;
        }


        Joystick.x = CrossPlatformInputManager.GetAxis("Horizontal");
		Joystick.y =  CrossPlatformInputManager.GetAxis("Vertical");

        // Engine pitch aims at 1.5 when pushing forward, 0.75 when pulling back and 1 otherwise.
        // The step is capped at deltaTime, so going from 1.0 to 1.5 takes half a second.
        float targetPitch = 1.0f;

        if (Joystick.x > 0)
        {
            targetPitch = 1.5f;

        }
        else if (Joystick.x < 0)
        {
            targetPitch = 0.75f;
        }
        float pitchStep = Mathf.Clamp(targetPitch - audioSource.pitch, -Time.deltaTime, Time.deltaTime);
        audioSource.pitch = audioSource.pitch + pitchStep;
        AircraftUpdate();
	}

    /// <summary>
    /// Public so that StartGame can place the aircraft right away. The forward and rear positions
    /// are updated before the IsPlaying check, so Submarine sees valid values even while play is
    /// stopped.
    /// </summary>
    public void AircraftUpdate()
    {
        ForwardPosition = transform.position.x - XOffset + 100;
        RearPosition = transform.position.x - XOffset - 100;

        // Q forces a crash, subject to the same 0.5 s damage window as any other hit.
        if (Input.GetKeyUp(KeyCode.Q))
        {
            Health = 0;
        }

        if (!FlightGameManager.Instance.IsPlaying)
        {
            return;
        }

        // Velocity is zeroed each frame so that physics contacts cannot push the aircraft; it
        // moves only through the transform writes below.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        // After death the input is overridden to a steady dive, and the throttle falls from 1 to 0
        // over one second.
        if (!IsAlive)
        {
            Joystick.x = 0;
            Joystick.y = -1;
            GameOverTimer += Time.deltaTime;
            Acceleration.x -= Time.deltaTime;
        }
        else
        {
            Acceleration.x += Time.deltaTime;
        }

        Acceleration.x = Mathf.Clamp01(Acceleration.x);

        // LoseGame sets IsPlaying to false, so this fires once and later frames return early.
        if (GameOverTimer > 3.0f)
        {
            FlightGameManager.Instance.LoseGame();
            return;
        }



        // The old lead is removed and the new one added. For example, with x 100, XOffset 5 and
        // VelocityX 0.1, pushing right by 0.2 gives XOffset 5.2 and newX 100.3.
        float newX = transform.position.x + VelocityX - XOffset;


        XOffset += Joystick.x * Time.deltaTime * FlightGameManager.Instance.VelocityXOffset;

        XOffset = Mathf.Clamp(XOffset, 0, FlightGameManager.Instance.XOffsetMax);
        newX += XOffset;

        float newY = Mathf.Clamp(transform.position.y + VelocityY, FlightGameManager.Instance.MinAltitude, FlightGameManager.Instance.MaxAltitude);

        if (Wake)
        {
            // The wake shows only while skimming at MinAltitude and still alive.
            Wake.enableEmission = (newY == FlightGameManager.Instance.MinAltitude) && IsAlive;
        }


        // tilt moves toward Joystick.y at 5 units per second and stops at it without overshooting.
        if (Joystick.y > tilt)
        {
            tilt += Time.deltaTime * 5;
            if (Joystick.y < tilt)
            {
                tilt = Joystick.y;
            }
        }
        else
        {
            tilt -= Time.deltaTime * 5;
            if (Joystick.y > tilt)
            {
                tilt = Joystick.y;
            }
        }

        transform.position = new Vector3(newX, newY, 0);
        // Roll is ten times tilt, so a full vertical input of 1 ends at 10 degrees.
        transform.eulerAngles = new Vector3(0, 0, tilt * 10);
        // The finish line is x 3450 on one course and 2050 on the Catalina course. WinGame stops
        // play, so it fires only once.
        int radome = 3450;

        if (FlightGameManager.Instance.IsCatalinaGame)
        {
            radome = 2050;
        }
        if (newX > radome)
        {
            FlightGameManager.Instance.WinGame();
        }
    }

    

    /// <summary>
    /// The checks do not exclude each other. Pickups are matched by exact GameObject name and
    /// deactivated, so each can be collected only once. Damage goes through the Health setter, so
    /// hits closer than 0.5 s apart count once.
    /// </summary>
    void OnTriggerEnter2D(Collider2D Collider)
    {
        if (Collider.name == "Fuel")
        {
            CentralGameManager.Instance.PlayCollect();
            Collider.gameObject.SetActive(false);
            // Adds half of the full tank and keeps the result between 1 and MaxFuel: with MaxFuel
            // 1500 and 200 left, fuel becomes 950.
            Fuel = Mathf.Clamp(Fuel + (FlightGameManager.Instance.MaxFuel * 0.5f), 1, FlightGameManager.Instance.MaxFuel);
        }

        if (Collider.name == "Spanner")
        {
            CentralGameManager.Instance.PlayCollect();
            Collider.gameObject.SetActive(false);
            // Sets health to a flat 100, which the setter clamps to MaxHealth.
            Health = 100;
        }

        if (Collider.name == "LifeRaft")
        {
            CentralGameManager.Instance.PlayCollect();
            Collider.gameObject.SetActive(false);
            FlightGameManager.Instance.Rescues++;
        }

        BirdStrike bird = Collider.GetComponent<BirdStrike>();
        if (bird != null)
        {
            bird.CollideWithBird();
            Health -= 20;
        }

        if (Collider.GetComponent<Submarine>() != null)
        {
            Health -= 20;
        }

        if (Collider.GetComponent<BlackCloud>() != null)
        {
            Health -= 10;
        }

        // A collider whose parent carries a Submarine is one of its flak boxes, which deals less
        // than hitting the hull.
        if (Collider.transform.parent && Collider.transform.parent.GetComponent<Submarine>() != null)
        {
            Health -= 10;
        }
    }

    /// <summary>
    /// Any solid contact costs 20 health, still limited by the damage window.
    /// </summary>
    void OnCollisionEnter2D(Collision2D Collision)
    {
        Health -= 20;
    }

    public void UpdateProjectiles()
    {
    }

    public void LateUpdate()
    {
        Vector3 position = Mirror.transform.localPosition;
        float altitude = transform.position.y;
        // The mirror's local y is the altitude inverted and doubled, offset by -1: at altitude 5
        // it sits at -11.
        position.y = -1 - altitude * 2.0f;
        Mirror.transform.localPosition = position;
        // Called after movement so that the camera and HUD use this frame's final position.
        FlightGameManager.Instance.UpdateCamera();
    }
}
