/*
 * Moves dropped bombs and torpedoes by per-frame integration. Drop spawns a pooled projectile at
 * the aircraft, gated by reload timestamps shared by all projectiles of each kind, and hands it
 * the aircraft's velocity. Update then applies gravity and drag in the air. Near TorpedoDepth it
 * makes torpedoes accelerate along their heading while bombs sink.
 */
using UnityEngine;

public class CatalinaProjectile : MonoBehaviour {
    public bool IsTorpedo;
    Vector2 _velocity;
    bool _hitWater;
    /// <summary>
    /// Holds the Time.time of the last drop. Zero means nothing has been dropped yet, which lets
    /// the first drop through.
    /// </summary>
    static float _torpedoReload;
    static float _bombReload;
    float _rangeLeft;

    public static void Drop (CatalinaController source, bool Torpedo)
    {
        CatalinaProjectile Missile = null;

        // Reload timer. Ignore if it's not ready.
        if (Torpedo)
        {
            // With TorpedoReloadTime 2 and the last drop at 10 s, a press at 11 s is ignored and
            // one at 12 s is accepted.
            if (_torpedoReload > 0 && Time.time < _torpedoReload + CatalinaGameManager.Configuration.TorpedoReloadTime)
                return;
            _torpedoReload = Time.time;
            Missile = CatalinaGameManager.Instance.TorpedoManager.Spawn(source.transform.position, Quaternion.identity).GetComponent<CatalinaProjectile>();
        }
        else
        {
            if (_bombReload > 0 && Time.time < _bombReload + CatalinaGameManager.Configuration.BombReloadTime)
                return;
            _bombReload = Time.time;
            Missile = CatalinaGameManager.Instance.BombManager.Spawn(source.transform.position, Quaternion.identity).GetComponent<CatalinaProjectile>();
        }

        // Update the velocity.
        Missile._velocity = source.Velocity;
        // Upward velocity is discarded, so a projectile never starts out climbing.
        if (Missile._velocity.y > 0)
            Missile._velocity.y = 0;
    }

    void Update()
    {
        // Update the position by adding velocity.
        Vector3 position = transform.position;
        position.x += _velocity.x * Time.deltaTime;
        position.y += _velocity.y * Time.deltaTime;

        // Inside water, torpedoes speed up and bombs sink.
        if (position.y < CatalinaGameManager.Configuration.TorpedoDepth + 0.1f)
        {
            if (IsTorpedo)
                _velocity.x += Time.deltaTime * CatalinaGameManager.Configuration.TorpedoWaterAcceleration * Mathf.Sign(_velocity.x);
            else
            {
                _velocity *= 1 - CatalinaGameManager.Configuration.ProjectileDrag;
                _velocity.y = -CatalinaGameManager.Configuration.WaterSinkSpeed;
            }
        }

        // Normal situation: Apply gravity.
        else
        {
            _velocity *= 1 - CatalinaGameManager.Configuration.ProjectileDrag;
            _velocity.y -= Time.deltaTime * CatalinaGameManager.Configuration.Gravity;
        }
        // This clamp applies to bombs and airborne projectiles as well, not only to torpedoes in
        // water.
        _velocity.x = Mathf.Clamp(_velocity.x, -CatalinaGameManager.Configuration.TorpedoWaterSpeed, CatalinaGameManager.Configuration.TorpedoWaterSpeed);


        // See if it hit water.
        if (position.y < CatalinaGameManager.Configuration.TorpedoDepth && IsTorpedo)
        {
            // Torpedoes are held at TorpedoDepth, and their vertical speed is flipped and scaled
            // by WaterBounceFactor.
            position.y = CatalinaGameManager.Configuration.TorpedoDepth;
            _velocity.y *= -CatalinaGameManager.Configuration.WaterBounceFactor;
            _hitWater = true;
        }

        // Update the actual position.
        transform.position = position;
    }
}
