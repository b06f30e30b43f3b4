// Stands in for the Corgi Engine (which is not rebuilt here): a trigger zone where the Player starts
// a conversation with the use key (E). The lines are written to the log, as there is no dialogue box.
using UnityEngine;

public class DialogueZone : MonoBehaviour
{
    /// the lines of the conversation
    public string[] Dialogue;
    /// asked which lines to show, when set (it sets itself in its Awake)
    [HideInInspector]
    public DialogueZoneManager DialogueZoneManager;
    /// once set, the zone starts no new conversation
    public bool DontReactivate;

    protected CharacterBehavior _character;

    public void OnTriggerEnter2D(Collider2D collider)
    {
        CharacterBehavior character = collider.GetComponent<CharacterBehavior>();
        if (character == null || collider.tag != "Player")
        {
            return;
        }
        _character = character;
    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        CharacterBehavior character = collider.GetComponent<CharacterBehavior>();
        if (character != null && character == _character)
        {
            _character = null;
        }
    }

    void Update()
    {
        if (_character == null || DontReactivate)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            StartConversation();
        }
    }

    void StartConversation()
    {
        // The manager picks the lines by setting Dialogue; what it returns is not used here.
        if (DialogueZoneManager != null)
        {
            DialogueZoneManager.TriggeredConversation(_character);
        }

        // Looked up without Instance, which would make a CentralGameManager when there is none.
        CentralGameManager gameManager = FindObjectOfType<CentralGameManager>();
        if (gameManager != null)
        {
            gameManager.PlayDialogue();
        }

        if (Dialogue == null)
        {
            return;
        }
        foreach (string line in Dialogue)
        {
            Debug.Log("Dialogue: " + line);
        }
    }
}
