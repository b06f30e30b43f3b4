/*
 * Fires pooled EnemyFire shots whenever its reload timer has run out. An allied gun targets the
 * first living Zero among the pool's active objects, and any other gun targets the player's
 * aircraft. FireAtTarget restarts the timer only when a shot is actually spawned.
 */
using UnityEngine;

public class CatalinaGun : MonoBehaviour {
    public bool isAlliedGun;
    float reloadTimer;

    // ---------------------------------------------------
    
    void Update()
    {
        if (transform.position.y < 0)
            return;

        reloadTimer -= Time.deltaTime;
        // An expired timer is reset to zero and stays there while targets are out of range, so the
        // gun retries every frame.
        if (reloadTimer > 0)
            return;
        
        reloadTimer = 0;
        if (isAlliedGun)
        {
            foreach (GameObject plane in CatalinaGameManager.Instance.ZeroManager.ActiveObjects)
            {
                ZeroController zero = plane.GetComponent<ZeroController>();
                if (zero.Health == 0)
                    continue;

                // Found (shoot)
                FireAtTarget(zero.transform, Vector3.zero);
                break;
            }
        }
        else
        { 
            // Otherwise, shoot the Catalina player"s aircraft.
            FireAtTarget(CatalinaController.Instance.transform, Vector3.zero);
        }
    }

    void FireAtTarget(Transform target, Vector3 velocity)
    {
        // Measure the distance to the target.
        Vector3 offset = transform.position - target.position;
        float distance = offset.magnitude;
        // Tripling the measured distance gives allied guns a third of EnemyGunRange: with a range
        // of 30, a Zero must be within 10 units.
        if (isAlliedGun)
            distance *= 3;

        // Ignore if the target is too far away.
        if (distance > CatalinaGameManager.Configuration.EnemyGunRange)
            return;

        // Otherwise, activate the gun.
        reloadTimer = CatalinaGameManager.Configuration.EnemyGunReloadTime;
        EnemyFire fire = CatalinaGameManager.Instance.EnemyFireManager.Spawn(transform.position, Quaternion.identity).GetComponent<EnemyFire>();
        fire.velocity = velocity;
        fire.isAlliedFire = isAlliedGun;
        fire.Target(target);
    }
}
