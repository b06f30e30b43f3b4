/*
 * Steers an enemy aircraft by setting a joystick input toward the player every quarter second. The
 * shared AircraftUpdate then moves it. Level-edge and minimum-height rules override that steering
 * every frame. The guns fire alternating shots from the enemy fire pool when the player is roughly
 * level with the aircraft and ahead of it.
 */
using UnityEngine;

public class ZeroController : CatalinaAircraft
{
    float LastActionTime = 0.0f;
    bool isFiring = false;
    float reloadTime = 0;
    bool leftGunFired = false;

    /// <summary>
    /// Loads settings and resets health each time the aircraft is enabled.
    /// </summary>
    void OnEnable()
    {
        Config = CatalinaGameManager.Configuration.ZeroSettings;
        Health = Config.Health;
    }

    void OnBecameVisible()
    {
        this.enabled = true;
    }
    void Update()
    {
        // Steering decisions run at most four times per second. The edge rules below run every
        // frame and override them.
        if (Time.time > LastActionTime + 0.25f)
        {
            Action();
        }

        // Within three times MaxBaseX of either end of the level, the aircraft is pushed back
        // toward the middle. Below y = 2 it is forced to climb.
        if (transform.position.x < CatalinaGameManager.Configuration.MaxBaseX * 3.0f)
        {
            Joystick.x = 1;
        }

        if (transform.position.x > CatalinaGameManager.Configuration.LevelWidth - CatalinaGameManager.Configuration.MaxBaseX * 3.0f)
        {
            Joystick.x = -1;
        }

        if (transform.position.y < 2)
        {
            Joystick.y = 1;
        }

        AircraftUpdate();

        reloadTime -= Time.deltaTime;

        // Fires only while moving faster than MinSpeed horizontally, and at most once every 0.1
        // seconds.
        if (isFiring == true && Mathf.Abs(Velocity.x) > Config.MinSpeed && reloadTime < 0)
        {
            reloadTime = 0.1f;

            leftGunFired = !leftGunFired;
            GameObject fireBall = CatalinaGameManager.Instance.EnemyFireManager.Spawn(transform.position, Quaternion.identity);
            // A rotation of -90 turns local up toward +x, so the shot travels in the aircraft's
            // direction of flight and also inherits its x velocity.
            if (Velocity.x > 0.0f)
            {
                fireBall.transform.eulerAngles = new Vector3(0, 0, -90.0f);
            }
            else
            {
                fireBall.transform.eulerAngles = new Vector3(0, 0, 90.0f);

            }
            fireBall.GetComponent<EnemyFire>().velocity.x = Velocity.x;

            // Alternating guns offset each shot half a unit either way in z.
            if (leftGunFired == true)
                fireBall.transform.position += new Vector3(0, 0, 0.5f);
            else
                fireBall.transform.position += new Vector3(0, 0, -0.5f);


        }
    }

    void Action()
    {
        LastActionTime = Time.time;

        float deltaX = CatalinaController.Instance.transform.position.x - transform.position.x;
        float deltaY = CatalinaController.Instance.transform.position.y - transform.position.y;


        Joystick.y = 0;
        if (deltaY > 0)
        {
            Joystick.y = 1;
        }
        if (deltaY < 0)
        {
            Joystick.y = -1;
        }

        if (CatalinaController.Instance.Health > 0.0f)
        {
            if (Mathf.Abs(deltaX) > 15.0f)
            {
                Joystick.x = Mathf.Sign(deltaX);
            }

            // When close to the player and moving the same horizontal way, the horizontal input is
            // reversed so the aircraft turns off the player's line.
            if (Mathf.Abs(deltaX) < 10.0f && Mathf.Sign(Velocity.x) == Mathf.Sign(CatalinaController.Instance.Velocity.x))
            {
                Joystick.x *= -1.0f;
            }
        }

        // Firing needs the player within 2 units vertically and 30 horizontally, on the side the
        // aircraft is moving toward. For example, deltaX = 20 with positive velocity qualifies.
        isFiring = deltaY < 2 && deltaY > -2 && Mathf.Abs(deltaX) < 30.0f && Mathf.Sign(deltaX) == Mathf.Sign(Velocity.x);
    }
}
