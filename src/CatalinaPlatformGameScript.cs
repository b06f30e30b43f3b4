/*
 * Makes a boarding point. Use parents the character to it and hides them. Update then carries the
 * platform up and right, speeding up by 1 per second to at most 10, while fading in ScreenFader
 * and loading Level1 once opacity reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Collider2D))]
public class CatalinaPlatformGameScript : DialogueZoneUsable
{
	bool isMoving = false;
	float velocity = 0;
	RawImage screenFader;

	// Use this for initialization
	void Start ()
	{
		var col = GetComponent<Collider2D> ();
		col.isTrigger = true;
		screenFader = GameObject.Find ("ScreenFader").GetComponent<RawImage> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isMoving)
			return;

		transform.position += new Vector3 (1f, .5f, 0) * velocity * Time.deltaTime;
		velocity += Time.deltaTime;
		velocity = Mathf.Min (velocity, 10f);

		var col = screenFader.color;
		// At 0.15 per second, a fade from clear takes about 6.7 seconds.
		col.a += Time.deltaTime * .15f;
		if (col.a >= 1) {
			Application.LoadLevel ((int)GameLevels.Level1);

		} else
			screenFader.color = col;

	}

	public override void Use (CharacterBehavior character)
	{
		character.transform.parent = transform;
		character.transform.localPosition = Vector3.zero;
		character.gameObject.SetActive (false);
		character.BehaviorState.CurrentDialogueUsable = null;
		isMoving = true;
	}
}
