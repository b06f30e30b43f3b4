/*
 * Decides which lines a DialogueZone shows and runs the trades behind them. TriggeredConversation
 * switches between default and alternative lines, takes wanted items from the inventory, hands out
 * rewards once nothing is wanted, may teleport or load a level, and runs a one-off exchange. Its
 * boolean result starts true and is cleared when rewards or a sale are handed over. Trigger enter
 * and exit give the player the usable that Awake picked. TrimText is a context-menu helper that
 * trims dialogue arrays across the scene.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(DialogueZone))]
public class DialogueZoneManager : DialogueZoneUsable
{
	[Header ("Inventory")]
	public List<InventoryObject> IWant;
	public List<InventoryObject> IWillGiveThese;

	[Header ("Level ID for analytics")]
	public float LevelID;

	[Header ("Teleportation")]
	public Transform TeleportTo;
	public int LoadLevelID = -1;
	[HideInInspector]
	public string[] DefaultDialogue;

	[Header ("Dialogue Options")]
	[Multiline]
	public string[] FirstTimeDialogue;
	bool firstTimeDialoguePlayed;

	[Multiline]
	public string[] AlternativeDialogue;

	[Multiline]
	public string[] PlayerHasInventoryObject;
	[Header ("Player has only given 1 or 2 objects out of 3")]
	[Multiline]
	public string[] PlayerHasInventoryObject1Left;
	[Multiline]
	public string[] PlayerHasInventoryObject2Left;
	[Multiline]
	public string[] PlayerHasGivenInventoryObject;
	public GameObject[] DisableAfterGivingObject;
	public GameObject[] EnableAfterGivingObject;

	[Header ("Shop Options")]
	[Multiline]
	public string[] PreSaleDialogue;
	[Multiline]
	public string[] OnSaleDialogue;
	[Multiline]
	public string[] PostSaleDialogue;

	public InventoryObject IWillBuy;
	public int IWillBuyThisManyItems = 1;
	public InventoryObject IWillSell;

	DialogueZoneUsable dialogueUsable;
	DialogueZone dialogueZone;

	[ContextMenu ("Trim text")]
	public void TrimText ()
	{
		foreach (var dialoguezone in FindObjectsOfType<DialogueZone>()) {
			TrimTextInStringArray (dialoguezone.Dialogue);
		}
		foreach (var dzm in FindObjectsOfType<DialogueZoneManager>()) {
			TrimTextInStringArray (dzm.AlternativeDialogue);
			TrimTextInStringArray (dzm.PlayerHasInventoryObject);
			TrimTextInStringArray (dzm.PlayerHasGivenInventoryObject);
			TrimTextInStringArray (dzm.PreSaleDialogue);
			TrimTextInStringArray (dzm.OnSaleDialogue);
			TrimTextInStringArray (dzm.PostSaleDialogue);
		}
	}

	public static void TrimTextInStringArray (string[] stringarray)
	{
		// Trims each entry in place and prints the old text of any entry that changed.
		for (int i = 0; i < stringarray.Length; i++) {
			var oldString = stringarray [i];
			stringarray [i] = stringarray [i].Trim ();
			if (oldString != stringarray [i])
				print ("Trimming: " + oldString);
		}
	}

	void Awake ()
	{
		dialogueZone = GetComponent<DialogueZone> ();
		dialogueZone.DialogueZoneManager = this;
		GetComponent<BoxCollider2D> ().isTrigger = true;
		// Keeps the zone's original array, because TriggeredConversation later points the zone's
		// field at other arrays.
		DefaultDialogue = dialogueZone.Dialogue;

		// Ends with the last other DialogueZoneUsable on the object, and falls back to this only
		// when no other exists.
		foreach (var comp in GetComponents<DialogueZoneUsable> ()) {
			if (comp == this && dialogueUsable)
				continue;
			
			dialogueUsable = comp;
		}
	}

	bool alternative;

	public bool TriggeredConversation (CharacterBehavior character)
	{
		var stopConversation = true;
		// Alternates on each call: default lines first, then AlternativeDialogue, unless later
		// steps replace them.
		dialogueZone.Dialogue = DefaultDialogue;
		if (alternative && AlternativeDialogue.Length > 0)
			dialogueZone.Dialogue = AlternativeDialogue;
		alternative = !alternative;

		var haveAnyObject = false;
		var removedObject = false;
		// Walks backward so that RemoveAt doesn't shift unvisited entries. Each wanted item found
		// is taken from the inventory and struck off IWant.
		for (int i = IWant.Count - 1; i >= 0; i--) {
			if (InventoryManager.Instance.Contains (IWant [i])) {
				if (PlayerHasInventoryObject.Length > 0) {
					dialogueZone.Dialogue = PlayerHasInventoryObject;
					haveAnyObject = true;
				}
				InventoryManager.Instance.Remove (IWant [i]);
				IWant.RemoveAt (i);
				removedObject = true;
			}
		}
			
		if (removedObject) {
			// Progress lines: with 3 wanted items and one handed over, Count is 2 and
			// PlayerHasInventoryObject2Left shows. At 0, the listed objects are toggled.
			switch (IWant.Count) {
			case 0:
				if (EnableAfterGivingObject != null) {
					foreach (var o in EnableAfterGivingObject) {
						o.SetActive (true);
					}
				}
				if (DisableAfterGivingObject != null) {
					foreach (var o in DisableAfterGivingObject) {
						o.SetActive (false);
					}
				}
				break;
			case 1:
				if (PlayerHasInventoryObject1Left != null && PlayerHasInventoryObject1Left.Length > 0)
					dialogueZone.Dialogue = PlayerHasInventoryObject1Left;
				break;
			case 2:
				if (PlayerHasInventoryObject2Left != null && PlayerHasInventoryObject2Left.Length > 0)
					dialogueZone.Dialogue = PlayerHasInventoryObject2Left;
				break;
			}
		}

		// Rewards go out once, after every wanted item has arrived, and spawn one unit above the
		// character.
		if (IWillGiveThese.Count > 0 && IWant.Count == 0) {
			foreach (var giveThis in IWillGiveThese) {
				InventoryManager.Instance.Add (giveThis, character.transform.position + Vector3.up);
			}
			IWillGiveThese.Clear ();

			stopConversation = false;
		}

		// A teleport or level load ends the choice of lines here. It happens only once IWant is
		// empty.
		if (TryTeleport (FindObjectOfType<CharacterBehavior> ())) {
			return stopConversation;
		}

		// If items were just handed over, the lines already picked stay and the later choices are
		// skipped.
		if (haveAnyObject)
			return stopConversation;

		if (IWant.Count == 0 && IWillGiveThese.Count == 0 && PlayerHasGivenInventoryObject.Length > 0) {
			dialogueZone.Dialogue = PlayerHasGivenInventoryObject;
		}

		// First-time lines beat thank-you and shop lines, but only once, and they always return
		// true.
		if (!firstTimeDialoguePlayed && FirstTimeDialogue != null && FirstTimeDialogue.Length > 0) {
			firstTimeDialoguePlayed = true;
			dialogueZone.Dialogue = FirstTimeDialogue;
			return true;
		}

		// Without both pre-sale and post-sale lines, no exchange takes place.
		if (PreSaleDialogue.Length == 0 || PostSaleDialogue.Length == 0)
			return stopConversation;

		if (IWillSell) {
			dialogueZone.Dialogue = PreSaleDialogue;
			// The exchange runs once. The required count of IWillBuy is removed, IWillSell is
			// given, and both are cleared, so later visits show PostSaleDialogue.
			if (InventoryManager.Instance.CountOf (IWillBuy) >= IWillBuyThisManyItems) {
				for (int i = 0; i < IWillBuyThisManyItems; i++)
					InventoryManager.Instance.Remove (IWillBuy);

				IWillBuy = null;
				InventoryManager.Instance.Add (IWillSell, character.transform.position + Vector3.up);

				stopConversation = false;
				IWillSell = null;
				dialogueZone.Dialogue = OnSaleDialogue;
			}
		} else
			dialogueZone.Dialogue = PostSaleDialogue;

		return stopConversation;
	}

	public void OnTriggerEnter2D (Collider2D collider)
	{
		SetUsable (collider, dialogueUsable);
	}

	public void OnTriggerExit2D (Collider2D collider)
	{
		SetUsable (collider, null);
	}

	public override void Use (CharacterBehavior character)
	{

	}

	public bool TryTeleport (CharacterBehavior character)
	{
		// Nothing happens while items are still wanted. A LoadLevelID of 0 or more loads that
		// scene and takes precedence over TeleportTo.
		if (this.IWant.Count > 0)
			return false;

		if (LoadLevelID > -1) {
			Application.LoadLevel (this.LoadLevelID);
			AnalyticsManager.FinishLevel (false);
			return true;
		}

		if (TeleportTo == null)
			return false;

		// The character is deactivated around the move, and its current usable is cleared, so it
		// doesn't arrive still holding this zone.
		character.gameObject.SetActive (false);
		character.BehaviorState.CurrentDialogueUsable = null;
		character.transform.position = TeleportTo.position;
		character.gameObject.SetActive (true);
		return true;
	}

	static void SetUsable (Collider2D collider, DialogueZoneUsable usable)
	{
		// Only a collider with both CharacterBehavior and CorgiController and tagged Player gets
		// the usable. Exit passes null to clear it.
		var characterBehavior = collider.GetComponent<CharacterBehavior> ();
		if (characterBehavior == null)
			return;

		var corgiController = collider.GetComponent<CorgiController> ();
		if (corgiController == null)
			return;

		if (characterBehavior.tag != "Player")
			return;

		characterBehavior.BehaviorState.CurrentDialogueUsable = usable;
	}
}
