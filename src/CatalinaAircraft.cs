using UnityEngine;

public class CatalinaAircraft : MonoBehaviour {
    [HideInInspector]
    public CatalinaAircraftConfiguration Config;

    [Header("In game variables")]
    public Vector2 Joystick;
    public Vector2 Velocity;

    public float MaxEmissionRate;

    ParticleSystem _smoke;
    public ParticleSystem Smoke
    {
        get
        {
            if (_smoke == null)
            { 
                _smoke = GetComponent<ParticleSystem>();
                // MaxEmissionRate is captured from the particle system the first time Smoke is
                // read, so the starting rate is treated as the maximum.
                MaxEmissionRate = _smoke.emissionRate;
            }

            return _smoke;
        }
    }

    float _health;
    public float Health
    {
        get
        {
            return _health;
        }
        set
        {
            if (value < 0)
                value = 0;
            
            if (value > Config.Health)
                value = Config.Health;

            _health = value;
            // Smoke grows as health drops: at half health the rate is half of MaxEmissionRate, at
            // full health zero. Config must be set before the first assignment.
            Smoke.emissionRate = MaxEmissionRate * ((Config.Health - _health) / Config.Health);
        }
    }

    public int Score = 0;

    public float TurnDir = 1.0f;
    public float CurrentTurnDir = 1.0f;

    /// <summary>
    /// Returns true if the aircraft is close to its minimum altitude.
    /// </summary>
    public bool IsLanded
    {
        get
        {
            return transform.position.y < MinAltitude + 0.5f;
        }
    }

    /// <summary>
    /// Returns the minimum altitude the aircraft is allowed to be at.
    /// </summary>
    public float MinAltitude
    {
        get
        {
            return IsAtBase ? Config.MinAltitudeAtBase : Config.MinAltitude;
        }
    }

    /// <summary>
    /// Returns true if the aircraft is at an allied base.
    /// </summary>
    public bool IsAtBase
    {
        get
        {
            // Allied bases sit at both ends of the level: within MaxBaseX of the left edge or of
            // LevelWidth.
            return CatalinaGameManager.Configuration.MaxBaseX > transform.position.x ||
                CatalinaGameManager.Configuration.LevelWidth - CatalinaGameManager.Configuration.MaxBaseX < transform.position.x;
        }
    }

    public void AircraftUpdate()
    {
        // If the player is dead, ignore the player's joystick input.
        if (Health == 0)
            Joystick = Vector2.down;

        // Figure out the acceleeration.
        Vector2 acceleration = Joystick * Config.Acceleration * Time.deltaTime;
		
        // Add it to the velocity.
        Velocity += acceleration;
		
		// Check if the add was in the wrong direction.
		if (Mathf.Sign(Velocity.x) != Mathf.Sign(acceleration.x))
			Velocity.x += acceleration.x;
		if (Mathf.Sign(Velocity.y) != Mathf.Sign(acceleration.y))
			Velocity.y += acceleration.y;

        // Update the position
        Vector3 position = transform.position;

        // Check for edge of map.
        if (transform.position.x < -10)
        {
            Joystick.x = 1;
            Velocity.x = Mathf.Max(0, Velocity.x);
        }
        if (transform.position.x > CatalinaGameManager.Configuration.LevelWidth + 5)
        {
            Joystick.x = -1;
            Velocity.x = Mathf.Min(0, Velocity.x);
        }

        // Apply forward and vertical velocities.
        position.x += Velocity.x * Time.deltaTime;
        // TurnDir follows only the joystick sign; Mathf.Sign returns 1 for zero, so with no
        // horizontal input the plane faces right.
        TurnDir = Mathf.Sign(Joystick.x);
        position.y += Velocity.y * Time.deltaTime;          
       
        // Collision detection: Water.
        if (transform.position.y < MinAltitude)
        {
            position.y = MinAltitude;

            // Bounce off the water.
            if (Velocity.y < 0)
                Velocity.y *= -(CatalinaGameManager.Configuration.WaterBounceFactor);

            // If the player is dead, multiply the running speed by 0.5x
            // to make it appear like the aircraft is rocking from the sea.
            if (Health == 0)
                Velocity.x *= 0.5f;
        }

        // Collision detection: Top of map.
        if (transform.position.y > Config.MaxAltitude)
        {
            Velocity.y = 0;
            position.y = Config.MaxAltitude;
        }

        // Set it to the actual transform.
        transform.position = position;

        // Update model turning status.
        int turnDir = 0;
        if (TurnDir < CurrentTurnDir)
            turnDir = -1;

        if (TurnDir > CurrentTurnDir)
            turnDir = +1;

        // CurrentTurnDir eases toward TurnDir at 2 per second, so a full turn from -1 to 1 takes
        // one second.
        CurrentTurnDir = Mathf.Clamp(CurrentTurnDir + (turnDir * Time.deltaTime * 2.0f), -1, +1);
        // Maps CurrentTurnDir 1 to a yaw of 0 and -1 to 180 degrees.
        float yRotation = ((CurrentTurnDir - 1) / 2) * -180;
        transform.eulerAngles = new Vector3(0, yRotation, 0);

        // Apply linear drag.
        Velocity *= (1 - 0.2f * Time.deltaTime);
    }
}
