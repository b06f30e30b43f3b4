/*
 * Lets the player take the raft's child objects one at a time while overlapping it. Each pickup
 * lowers the manager's remaining count and raises the player's guy count and score.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Liferaft : MonoBehaviour
{
    private float _collectTimer = 0.0f;
    void OnEnable()
    {
        GetComponent<BoxCollider2D>().isTrigger = true;


        // Reactivates every child, so a re-enabled raft starts full again.
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(true);
        }
    }

    public void OnTriggerStay2D(Collider2D Collider)
    {
        var player = Collider.GetComponent<CatalinaController>();
        if (player == null)
            return;

        //take dudes off the liferaft

        if (_collectTimer > 0.0f)
        {
            _collectTimer -= Time.deltaTime;
            return;
        }

        foreach (Transform t in transform)
        {
            if (t.gameObject.active == false)
                continue;

            CatalinaGameManager.Instance.GuysLeft--;
            player.Guys++;
            t.gameObject.SetActive(false);

            _collectTimer = 0.1f;

            CatalinaController.Instance.Score += 100;

            break;
        }

    }

}
