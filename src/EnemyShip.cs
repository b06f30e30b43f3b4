/*
 * Tracks hits for a gunboat or a submarine and takes damage from player projectiles. The ship
 * sinks once its health reaches zero. Health is reloaded from configuration each time the ship is
 * enabled.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class EnemyShip : MonoBehaviour
{
    public bool IsSubmarine = false;
    int health = 0;

    void OnEnable()
    {
        health = IsSubmarine ? CatalinaGameManager.Configuration.EnemySubmarineHits : CatalinaGameManager.Configuration.EnemyGunboatHits;
    }
    void Update()
    {
        var pos = transform.position;

        // Only destroyed ships move, straight down at the configured sink speed.
        if (health <= 0)
            pos.y -= (Time.deltaTime * CatalinaGameManager.Configuration.WaterSinkSpeed);

        transform.position = pos;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        int oldHealth = health;

        var ammo = other.GetComponent<CatalinaProjectile>();

        if (ammo == null)
            return;

        ammo.gameObject.SetActive(false);

        // A torpedo destroys the ship in one hit. Other projectiles remove one point, clamped at
        // zero.
        if (ammo.IsTorpedo)
            health = 0;
        else
            health--;

        if (health < 0)
            health = 0;

        // Score is awarded on every projectile hit, including hits on a ship that has already
        // sunk.
        CatalinaController.Instance.Score += 100;

        // Kill counters rise only on the change to zero health.
        if (oldHealth > 0 && health == 0)
        {
            if (IsSubmarine == true)
                CatalinaController.Instance.SubmarineKills++;
            else
                CatalinaController.Instance.GunboatKills++;
        }

        CatalinaGameManager.Instance.ExplosionManager.Spawn(ammo.transform.position, Quaternion.identity);
    }
}
