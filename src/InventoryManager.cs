/*
 * Keeps a count of each picked-up item and one UI tile for each distinct item, laid out left to
 * right. Add plays the collect sound and particle effect, then either bumps the count or clones
 * the hidden Template into a new tile. Remove decrements the count and destroys the tile at zero.
 * Both then call SortUIImages to refresresh icons, counts and positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryManager : MonoBehaviour {
	
	public ParticleSystem Pickup_Effect;
	
	
	/// <summary>
	/// Keyed by item; each entry owns its cloned tile, which Clear and Remove destroy.
	/// </summary>
	Dictionary<InventoryObject, InventoryData> Inventory = new Dictionary<InventoryObject, InventoryData>();
	private static InventoryManager _instance;
	/// <summary>
	/// Finds the scene instance lazily on first access and caches it.
	/// </summary>
	public static InventoryManager Instance
	{
		get {
			if(_instance == null)
				_instance = FindObjectOfType<InventoryManager>();
			return _instance;
		}
	}

	public RectTransform Template;

	void Awake() {
		// Template only serves as the source for clones, so it stays hidden; Add activates each
		// clone.
		Template.gameObject.SetActive(false);
		Vector3 x = transform.localPosition;
		transform.localPosition = x;
	
	}

	public bool Contains(InventoryObject InventoryObject) {
		return Inventory.ContainsKey(InventoryObject);
	}

	public int CountOf(InventoryObject InventoryObject) {
		if (!Inventory.ContainsKey(InventoryObject)) return 0;
		return Inventory[InventoryObject].Count;
	}

	public void Add(InventoryObject InventoryObject, Vector3 pickupfrom) {
		PersistentSingleton<CentralGameManager>.Instance.PlayCollect();
		Pickup_Effect.transform.position = pickupfrom;
		Pickup_Effect.gameObject.SetActive(true);
		Pickup_Effect.Clear();
		Pickup_Effect.Play();
		
		if (Contains(InventoryObject)) {
			Inventory[InventoryObject].Count++;
		} else {
			InventoryData Item = new InventoryData() 
			{
				InventoryObject = InventoryObject,
				UIImage = Instantiate(Template) as RectTransform
			};
			Item.UIImage.gameObject.SetActive(true);
			// Passing false keeps the clone's local layout values instead of its world position.
			Item.UIImage.transform.SetParent(transform, false);
			Inventory.Add(InventoryObject, Item);

		}
		SortUIImages();
	}

	public void Clear() {
		foreach(var kvp in Inventory){
			Destroy(kvp.Value.UIImage.gameObject);
		}
		
		Inventory.Clear();
	}


	public void Remove(InventoryObject InventoryObject) {
		if (!Inventory.ContainsKey(InventoryObject)) return;
		var item = Inventory[InventoryObject]; 
		item.Count--;
		if (item.Count <= 0) {
			Inventory.Remove(InventoryObject); 
			Destroy(item.UIImage.gameObject);
		}
		SortUIImages();
	}

	public void SortUIImages() {
		int c = 0;
		foreach (var data in Inventory.Values) {
			data.UIImage.GetComponentInChildren<UnityEngine.UI.Image>().sprite = data.InventoryObject.Icon;
			data.UIImage.GetComponentInChildren<UnityEngine.UI.Text>().text = data.Count.ToString();
			
			Vector3 pos = data.UIImage.localPosition;
			// Tiles are spaced one template width apart and centred. With width 100, the third
			// tile (c = 2) gets x = 250.
			pos.x = Template.sizeDelta.x * c + Template.sizeDelta.x * 0.5f;
			data.UIImage.localPosition = pos;
			c++;
		}
	}
}
public class InventoryData {
	public InventoryObject InventoryObject;
	public RectTransform UIImage;
	/// <summary>
	/// Count starts at 1 because an entry is created on the first pickup.
	/// </summary>
	public int Count = 1;
	
}
