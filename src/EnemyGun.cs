/*
 * Fires aimed shots at the player from the enemy fire pool whenever the player is within the
 * configured range. Firing is limited by a reload timer and stops below y = 0 or once the player's
 * health is zero.
 */
using UnityEngine;

public class EnemyGun : MonoBehaviour
{
    float reloadTimer = 0.0f;

    void Update()
    {
        if (transform.position.y < 0.0f)
            return;

        reloadTimer -= Time.deltaTime;

        // Clamped to zero so that a long frame does not carry negative time into the next reload.
        if (reloadTimer > 0.0f)
            return;
        else
            reloadTimer = 0.0f;

        Vector3 shipDelta = transform.position - CatalinaController.Instance.transform.position;
        float shipDistance = shipDelta.magnitude;

        if (shipDistance > CatalinaGameManager.Configuration.EnemyGunRange || CatalinaController.Instance.Health == 0.0f)
            return;

        reloadTimer = CatalinaGameManager.Configuration.EnemyGunReloadTime;

        EnemyFire fireBall = CatalinaGameManager.Instance.EnemyFireManager.Spawn(transform.position, Quaternion.identity).GetComponent<EnemyFire>();

        fireBall.Target(CatalinaController.Instance.transform);
    }
}
