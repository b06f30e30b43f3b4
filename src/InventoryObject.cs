/*
 * ScriptableObject asset holding only an icon sprite; teleporters use instances as the inventory
 * items they require.
 */
using UnityEngine;

public class InventoryObject : ScriptableObject
{
    public Sprite Icon;
}
