using UnityEngine;

public class StaticScreen : MonoBehaviour
{
    private float timer = 0f;
    private bool noKeysDown = false;

    // Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Input is ignored for the first half second.
        if (timer < 0.5f)
        {
            timer += Time.deltaTime;
            return;
        }
        // Keys already held on arrival must be let go before a press counts.
        if (!noKeysDown && Input.anyKey)
            return;

        noKeysDown = true;

        if (Input.anyKey)
        {
            Application.LoadLevel((int)GameLevels.Title);
        }
	}
}
