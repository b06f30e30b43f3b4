using UnityEngine;

/// <summary>
/// This class handles the behavior of bonus blocks : if the player hits it from below, an object will be spawned on top of the block.
/// </summary>
public class BonusBlock : MonoBehaviour 
{
    /// the speed of the block's fall, in units per second
    public float FallSpeed = 2f;
    /// the number of times a player can hit it before it becomes useless
    public int NumberOfAllowedHits = 3;
    /// the speed to which the block should be shaken if hit, only valid for the way up
    public float ShakeIntensity = 2f;
    /// the object to spawn when hit, generally, a pickable object
    public GameObject SpawnedObject;

    protected Animator _animator;
    protected bool _hit=false;
    protected Vector2 _newPosition;
    protected int _numberOfHitsLeft;

    /// <summary>
    /// On start, we access our component and change the animator status.
    /// </summary>
	public virtual void Start () 
    {
        _animator = GetComponent<Animator>();
        _numberOfHitsLeft = NumberOfAllowedHits;

        // A block with zero or fewer allowed hits starts in its Off state.
        if (_numberOfHitsLeft > 0)
        {
            CorgiTools.UpdateAnimatorBool(_animator, "Off", false);
        }
        else
        {
            CorgiTools.UpdateAnimatorBool(_animator, "Off", true);
        }
    }

    /// <summary>
    /// At each frame, we update our animator status.
    /// </summary>
    protected virtual void Update () 
    {
        UpdateAnimator();
        // Hit stays true for one frame only. It is pushed to the animator and then cleared, so the
        // next Update sends false.
        _hit = false;
    }

    /// <summary>
    /// We set our animator's states
    /// </summary>
    void UpdateAnimator()
    {        
        CorgiTools.UpdateAnimatorBool(_animator, "Hit", _hit);
    }

    /// <summary>
    /// Triggered when the the player collides with the block
    /// </summary>
    /// <param name="collider"></param>
    public void OnTriggerEnter2D(Collider2D collider) 
    {
        CorgiController controller=collider.GetComponent<CorgiController>();
        
        if (controller == null)
        {
            return;
        }

        // An exhausted block ignores any further contact.
        if (_numberOfHitsLeft == 0)
        {
            return;
        }

        // we check that the player is actually hitting the block from below
        if (collider.transform.position.y < transform.position.y)
        {
            // we launch the block related animations
            _hit = true;
            // A hit counts only when the collider's pivot is lower than the block's pivot, so a
            // low contact from the side also uses a hit.
            _numberOfHitsLeft--;

            // if the block has been hit, we also spawn the object in its stead and animate it
            GameObject spawnedObject = Instantiate(SpawnedObject) as GameObject;
            spawnedObject.transform.position = transform.position;
            spawnedObject.transform.rotation = Quaternion.identity;
            // The spawned object rises from the block's centre by the box collider's height over
            // 0.3 seconds. For example, a block at y=4 with size.y 1 sends it to y=5.
            StartCoroutine(CorgiTools.MoveFromTo(spawnedObject, transform.position, new Vector2(transform.position.x, transform.position.y + GetComponent<BoxCollider2D>().size.y), 0.3f));

        }

        // This runs after the hit branch, so the last allowed hit turns the block Off during the
        // same contact.
        if (_numberOfHitsLeft == 0)
        {
            CorgiTools.UpdateAnimatorBool(_animator, "Off", true);
        }
    }

    /// <summary>
    /// Triggered when the player stops colliding with the block
    /// </summary>
    public void OnTriggerExit2D(Collider2D collider) 
    {
        CorgiController controller=collider.GetComponent<CorgiController>();

        if (controller == null)
        {
            return;
        }
    }
}
