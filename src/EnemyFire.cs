/*
 * Moves a projectile along its local up axis and fades it out. It is deactivated when it hits a
 * target, falls below y = 0, fades fully or leaves view. Allied shots hit ZeroController objects
 * and award score, while other shots hit the CatalinaController. Deactivation replaces
 * destruction, so the same object can be enabled again and is reset in OnEnable.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class EnemyFire : MonoBehaviour
{
    public Vector2 velocity;
    public SpriteRenderer renderer;
    public bool isAlliedFire;

    private void SetAlpha(float alpha)
    {
        Color color = renderer.color;
        color.a = alpha;
        renderer.color = color;
    }
    /// <summary>
    /// Runs on every activation: it clears the leftover extra velocity and restores full opacity.
    /// </summary>
    void OnEnable()
    {
        velocity = Vector2.zero;
        renderer = GetComponent<SpriteRenderer>();
        SetAlpha(1.0f);
    }
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (isAlliedFire == true)
        {
            var zero = collider.GetComponent<ZeroController>();

            if (zero == null)
                return;

            float oldHealth = zero.Health;

            zero.Health--;

            // A kill counts only on the hit that takes health from above zero to exactly zero.
            // Later hits on a downed Zero still score but are not counted as kills.
            if (oldHealth > 0.0f && zero.Health == 0.0f)
                ++CatalinaController.Instance.ZeroKills;

            CatalinaController.Instance.Score += 10;

            gameObject.SetActive(false);
        }
        else
        {
            var player = collider.GetComponent<CatalinaController>();

            if (player == null)
                return;

            player.Health--;

            gameObject.SetActive(false);
        }
    }
    public void Target(Transform target)
    {
        // Determine which direction to rotate towards  
        float angle = Mathf.Atan2(target.position.y - transform.position.y, target.position.x - transform.position.x) * Mathf.Rad2Deg - 90.0f;

        // Atan2 gives the target's angle from the +x axis. Subtracting 90 lines up the local up
        // axis, which Update moves along, with that direction. A target straight above gives 90 -
        // 90 = 0.
        transform.eulerAngles = new Vector3(0, 0, angle);
    }
    void Update()
    {
        // Both translations are in local space. The first moves at the configured speed along
        // local up, and the second adds the extra velocity that ZeroController copies from its own
        // motion.
        transform.Translate(0, CatalinaGameManager.Configuration.EnemyProjectileSpeed * Time.deltaTime, 0);
        transform.Translate(velocity * Time.deltaTime);

        if (transform.position.y < 0.0f)
        {
            gameObject.SetActive(false);
        }

        // Alpha drops by 0.25 per second, so a fresh shot fades out after about four seconds.
        float newAlpha = renderer.color.a - (Time.deltaTime * 0.25f);

        if (newAlpha < 0.0f)
        {
            gameObject.SetActive(false);
        }
        else
        {
            SetAlpha(newAlpha);
        }
    }

    void OnBecameInvisible()
    {
        gameObject.SetActive(false);
    }
}
