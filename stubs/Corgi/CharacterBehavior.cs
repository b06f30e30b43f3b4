// Stands in for the Corgi Engine (which is not rebuilt here): the character's input, read each frame
// from the Horizontal and Vertical axes and the keys: walking, facing, ladder climbing, jumping
// (Space) and using (E). The moving itself is done by its CorgiController.
using UnityEngine;

public class CharacterBehavior : MonoBehaviour
{
    /// the character's own settings
    public CharacterBehaviorParameters DefaultBehaviorParameters = new CharacterBehaviorParameters();

    protected CharacterBehaviorParameters _overrideBehaviorParameters;

    /// <summary>
    /// The settings in use: a physics volume's while inside one, else DefaultBehaviorParameters.
    /// Setting null gives the defaults back.
    /// </summary>
    public CharacterBehaviorParameters BehaviorParameters
    {
        get { return _overrideBehaviorParameters ?? DefaultBehaviorParameters; }
        set { _overrideBehaviorParameters = value; }
    }

    private CharacterBehaviorState _behaviorState = new CharacterBehaviorState();
    public CharacterBehaviorState BehaviorState { get { return _behaviorState; } }

    [HideInInspector]
    public CorgiController _controller;
    [HideInInspector]
    public Animator _animator;
    [HideInInspector]
    public float _horizontalMove;
    [HideInInspector]
    public float _verticalMove;
    [HideInInspector]
    public bool _isFacingRight = true;

    /// the slide this character is captive of, if any (set by Slide)
    [HideInInspector]
    public Slide Slide;

    void Awake()
    {
        _controller = GetComponent<CorgiController>();
        _animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (_controller == null)
        {
            _controller = GetComponent<CorgiController>();
            if (_controller == null)
            {
                return;
            }
        }

        _horizontalMove = Input.GetAxis("Horizontal");
        _verticalMove = Input.GetAxis("Vertical");

        if (BehaviorState.CanMoveFreely)
        {
            _controller.SetHorizontalForce(_horizontalMove * BehaviorParameters.WalkSpeed);
        }
        // Facing follows the input even while the controller is off (a vehicle turns toward it).
        if (BehaviorState.CanMoveFreely && _horizontalMove > 0f && !_isFacingRight)
        {
            Flip();
        }
        if (BehaviorState.CanMoveFreely && _horizontalMove < 0f && _isFacingRight)
        {
            Flip();
        }

        Climb();

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }

        if (Input.GetKeyDown(KeyCode.E) && BehaviorState.CurrentDialogueUsable != null)
        {
            BehaviorState.CurrentDialogueUsable.Use(this);
        }
    }

    void Climb()
    {
        if (BehaviorState.LadderClimbing && !BehaviorState.LadderColliding)
        {
            // Off the ladder: the climb ends and gravity is back.
            BehaviorState.LadderClimbing = false;
            BehaviorState.CanMoveFreely = true;
            BehaviorState.LadderClimbingSpeed = 0f;
            _controller.CollisionsOn();
            return;
        }

        // At a ladder's top no climb up starts: the character stays on the ladder's platform.
        if (!BehaviorState.LadderClimbing && BehaviorState.LadderColliding && !BehaviorState.LadderTopColliding && _verticalMove > 0f)
        {
            BehaviorState.LadderClimbing = true;
            BehaviorState.CanMoveFreely = false;
            BehaviorState.LadderClimbingSpeed = BehaviorParameters.LadderSpeed;
            _controller.CollisionsOff();
            _controller.SetHorizontalForce(0f);
        }

        if (BehaviorState.LadderClimbing)
        {
            _controller.SetVerticalForce(_verticalMove * BehaviorParameters.LadderSpeed);
        }
    }

    void Jump()
    {
        // On a slide the character first gets off it, standing on it.
        if (Slide != null)
        {
            Slide.SetCaptiveCharacter(null, true);
        }

        if (!_controller.enabled || !_controller.State.IsCollidingBelow)
        {
            return;
        }
        _controller.SetVerticalForce(Mathf.Sqrt(2f * BehaviorParameters.JumpHeight * -_controller.Parameters.Gravity));
    }

    /// <summary>
    /// Turns the character the other way (mirrors its x scale).
    /// </summary>
    public void Flip()
    {
        Vector3 scale = transform.localScale;
        scale.x = -scale.x;
        transform.localScale = scale;
        _isFacingRight = !_isFacingRight;
    }
}
