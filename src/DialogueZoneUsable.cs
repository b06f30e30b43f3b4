/*
 * Base for components that a character can use through a dialogue zone via Use.
 */
using UnityEngine;

public abstract class DialogueZoneUsable : MonoBehaviour
{
	public abstract void Use (CharacterBehavior character);
}
