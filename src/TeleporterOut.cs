/*
 * Keeps the exit teleporter at zero scale until the inventory holds WantedItem, then grows it in.
 * A player-tagged character touching it while the item is held ends the level, restarts the next
 * teleporter's intro and removes the item.
 */
using UnityEngine;

public class TeleporterOut : MonoBehaviour
{
    public TeleporterIn NextTeleporter;
    public InventoryObject WantedItem;

    /// <summary>
    /// Advances only while the item is held and is never reset, so a later appearance skips the
    /// grow-in.
    /// </summary>
    public float timer = 0f;

    // Use this for initialization
    void Start()
    {
    }

    void LateUpdate()
    {
        if (WantedItem == null)
            return;

        if (!InventoryManager.Instance.Contains(WantedItem))
        {
            transform.localScale = Vector3.zero;
            return;
        }

        timer += Time.deltaTime;

        if (timer > 0.5f && timer <= 1.0f)
        {
            // The elastic tween has a 2 s duration but is sampled only between 0 and 0.5 s; at 1 s
            // the scale snaps to one.
            float t = Tweening.Tween(Tweening.Equations.ElasticEaseOut, timer - 0.5f, 0f, 1f, 2f);
            transform.localScale = Vector3.one * t;
        }

        if (timer > 1f)
        {
            transform.localScale = Vector3.one;
        }
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        if (WantedItem == null)
            return;

        if (!InventoryManager.Instance.Contains(WantedItem))
            return;

        CharacterBehavior player = collider.GetComponent<CharacterBehavior>();
        if (player == null)
            return;

        CorgiController controller = collider.GetComponent<CorgiController>();
        if (controller == null)
            return;

        // Both the components and the Player tag must match before the level is finished.
        if (player.tag != "Player")
            return;

        AnalyticsManager.FinishLevel();

        if (NextTeleporter != null)
            NextTeleporter.Restart();

        // Removing the item makes the checks fail afterwards, so the exit fires once per item.
        InventoryManager.Instance.Remove(WantedItem);
    }
}
