using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CatalinaController : CatalinaAircraft { 
    public float _cameraPan;
    public int Guys;

    Vector2 _relativePosition;
    ParticleSystem _particleSystem;
    float _maxEmissionRate;

    public static CatalinaController Instance;
    public int MenRescued = 0;
    public int SubmarineKills = 0;
    public int GunboatKills = 0;
    public int ZeroKills = 0;

    void Awake()
    {
        Instance = this;
        Config = CatalinaGameManager.Configuration.CatalinaSettings;
        Health = Config.Health;
    }

    void Update()
    {
        // Get the Joystick values.
        if (Input.GetAxisRaw("Horizontal") != 0)
            Joystick.x = Input.GetAxisRaw("Horizontal");
        Joystick.y = Input.GetAxisRaw("Vertical");

        // Check if the game is complete.
        if (CatalinaGameManager.Instance.isComplete)
        {
            Joystick = Vector2.down;
            Velocity.x *= 0.9f;
        }

        // Update the aircraft positioning and turning state (left / right).
        AircraftUpdate();

        // Drop projectiles.
        UpdateProjectiles();

        // If the aircraft is landed at an allied base and carries people,
        // drop one off unless another one is still standing close by.
        if (IsLanded && Guys > 0 && IsAtBase)
        { 
            float? closestToMeX = null;
            foreach (GameObject guy in CatalinaGameManager.Instance.GuyManager.ActiveObjects)
            {
                float distance = Mathf.Abs(guy.transform.position.x - transform.position.x);
                if (closestToMeX == null || distance < closestToMeX)
                    closestToMeX = distance;
            }

            // A new man is only dropped when no spawned one stands within 2 units, so men are
            // spaced along the dock one at a time.
            if (closestToMeX == null || closestToMeX.Value > 2.0f)
            { 
                CatalinaGameManager.Instance.GuyManager.Spawn(new Vector3(transform.position.x, 0.5f, 1), Quaternion.identity);
                Guys--;
                Health += 10;
                MenRescued++;
                CatalinaController.Instance.Score += 100;

                // If that was the last object, begin next level.
                if (CatalinaGameManager.Instance.GuysLeft == 0 && Guys == 0)
                    CatalinaGameManager.Instance.LevelID++;
            }
        }

        // Update the camera
        float lerpPan = Velocity.x / Config.MinSpeed;
        _cameraPan = Mathf.Clamp(lerpPan, -1, 1);
        _cameraPan += 1;
        _cameraPan /= 2;
    }

    public void UpdateProjectiles()
    {
        // Don't allow to drop bombs at the base.
        if (IsAtBase)
            return;

        if (Input.GetKeyDown(CatalinaGameManager.Configuration.TorpedoKey))
            CatalinaProjectile.Drop(this, true);

        if (Input.GetKeyDown(CatalinaGameManager.Configuration.BombKey))
            CatalinaProjectile.Drop(this, false);
    }
}
