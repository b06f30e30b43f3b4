/*
 * Makes a pickup. When a CharacterBehavior enters the trigger, the pickup adds its item at an
 * offset point and stops a parent DialogueZone from reactivating. It then toggles the listed
 * objects and destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class Collectable : MonoBehaviour
{
	public InventoryObject InventoryObject;
	public float EffectOffset;
	public GameObject[] EnableTheseOnCollection;
	public GameObject[] DisableTheseOnCollection;

	// Use this for initialization
	void Start ()
	{
		GetComponent<Collider2D> ().isTrigger = true;
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		// Only characters collect, and any other collider is ignored.
		if (other.GetComponent<CharacterBehavior> () == null)
			return;

		if (InventoryObject != null)
			InventoryManager.Instance.Add (InventoryObject, transform.position + new Vector3 (0, EffectOffset, 0));

		if (transform.parent && transform.parent.GetComponent<DialogueZone> ())
			transform.parent.GetComponent<DialogueZone> ().DontReactivate = true;

		if (EnableTheseOnCollection != null) {
			foreach (var o in EnableTheseOnCollection) {
				o.SetActive (true);
			}
		}
		if (DisableTheseOnCollection != null) {
			foreach (var o in DisableTheseOnCollection) {
				o.SetActive (false);
			}
		}
			

		Destroy (gameObject);
	}
}
