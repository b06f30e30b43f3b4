/*
 * Refreshes the HUD text and a direction arrow every frame from the player's health and score and
 * the game manager's rescue state. The status is picked in priority order: mission complete, then
 * game over, then rescue while guys remain, and otherwise drop off. The arrow points toward a
 * liferaft or toward base.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatalinaUI : MonoBehaviour
{
    public Text Armour;
    public Text Score;
    public Text Status;
    public Image Arrow;

    void Update()
    {
        // Health is floored before display, so 99.7 shows as "Armour: 99%".
        Armour.text = "Armour: " + Mathf.FloorToInt(CatalinaController.Instance.Health) + "%";
        // The D6 format pads to six digits, so 150 becomes 000150.
        Score.text = CatalinaController.Instance.Score.ToString("D6");

        // Re-enabled every frame, so the arrow reappears as soon as neither end state applies.
        Arrow.enabled = true;

        if (CatalinaGameManager.Instance.isComplete)
        {
            Arrow.enabled = false;
            Status.text = "Congratulations! Rescue mission complete.";
        }
        else if (CatalinaController.Instance.Health <= 0.0f)
        {
            Arrow.enabled = false;
            Status.text = "Game over. Press ESC to replay.";
        }
        else if (CatalinaGameManager.Instance.GuysLeft > 0)
        {
            Status.text = "RESCUE";

            // With several active rafts, each pass overwrites the rotation, so the last raft in
            // the collection sets the arrow.
            foreach (GameObject liferaft in CatalinaGameManager.Instance.LifeBoatManager.ActiveObjects)
            {
                float deltaX = liferaft.transform.position.x - CatalinaController.Instance.transform.position.x;

                // Within 10 units horizontally the arrow gets zero rotation. Beyond that it turns
                // +90 when the raft has a larger x (positive deltaX) and -90 otherwise.
                if (Mathf.Abs(deltaX) < 10.0f)
                {
                    Arrow.transform.eulerAngles = Vector3.zero;
                }
                else
                    if (deltaX > 0)
                    {
                        Arrow.transform.eulerAngles = new Vector3(0, 0, 90.0f);
                    }
                    else
                    {
                        Arrow.transform.eulerAngles = new Vector3(0, 0, -90.0f);
                    }
            }

        }
        else
        {
            Status.text = "DROP OFF";

            if (CatalinaController.Instance.IsAtBase)
            {
                Arrow.transform.eulerAngles = Vector3.zero;
            }
            else if (CatalinaController.Instance.transform.position.x > CatalinaGameManager.Configuration.LevelWidth * 0.5f)
            {
                Arrow.transform.eulerAngles = new Vector3(0, 0, 90.0f);
            }
            else
            {
                Arrow.transform.eulerAngles = new Vector3(0, 0, -90.0f);
            }
        }

    }
}
