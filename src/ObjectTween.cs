/*
 * Rotates a platform about z to act as a spring. Other code sets _player, _colPoint and
 * _lastStandTime and calls setCollisionForce while the player stands on it. LateUpdate advances a
 * 0..1 tween forward or back, sizes the tilt from the clamped jump force, and shifts the player so
 * the contact point rides the moving surface. Reaching the end of a forward tween launches the
 * player and flips to the return tween. A lapsed stand report drops the player.
 */
using UnityEngine;

[RequireComponent(typeof(EdgeCollider2D))]
public class ObjectTween : MonoBehaviour
{
    public enum ObjectTweenModes
    {
        AlwaysTweening,
        TweenOnStand,
    }

    public ObjectTweenModes Mode;

    /// <summary>
    /// Only the z component is read: it is the tilt in degrees reached when the jump force equals
    /// MaximumSpring.
    /// </summary>
    public Vector3 MaxTweenAmount = new Vector3(0f, 0f, 100f);
    [Header("Forward Tweening")]
    public Tweening.Equations TweeningEquationForward;

    [Header("Backwards Tweening")]
    public Tweening.Equations TweeningEquationBackwards;

    /// <summary>
    /// If no stand is reported within this many seconds of _lastStandTime, LateUpdate drops the
    /// player and zeroes the force.
    /// </summary>
    public float FallGraceTime = 0.25f;
    public float TweeningDurationForward = 1f; // Time in seconds it should take to fully tween
    public float TweeningDurationBackward = 1f; // Time in seconds it should take to fully reset
    [Header("Physics Settings")]
    public const float MinimumSpring = 5f;
    public const float MaximumSpring = 30f;

    [Header("Current State")]
    public float CurrentTweenTime = 0f; // Current time, between 0 and 1
    public bool CurrentlyTweeningForward = false;

    /// <summary>
    /// Compared against Time.time, so the -100 start means no stand counts as recent.
    /// </summary>
    public float _lastStandTime = -100f;
    private float _jumpForce = 0;
    private float _collisionForce;

    /// <summary>
    /// Set once in Awake from the collider shape; setCollisionForce divides by it.
    /// </summary>
    private float _springLength; // Half the furthest point distance of the edge collider

    public CharacterBehavior _player; // Current player that is falling, if any

    public Vector2 _colPoint;

    public float collisionForce { get { return _collisionForce; } }

    /// <summary>
    /// The force is scaled by 0.9 at the pivot, rising to 1.0 at _springLength or beyond. The jump
    /// force is then -1.5 times that, so the expected collision values are negative. For example,
    /// -10 at the centre becomes -9 and gives a jump of 13.5. An input of -2 gives a jump of 3,
    /// which is below MinimumSpring, so both values are zeroed. An input of -30 gives 45, so the
    /// jump is capped at 30 and the collision force is reset to -20.
    /// </summary>
    public void setCollisionForce(float value, Vector3? position = null)
    {
        float velocityClamp = 0.9f;

        if (position.HasValue)
        {
            Vector3 delta = position.Value - transform.position;
            delta.z = 0;
            float positionCoeff = Mathf.Clamp(delta.magnitude / _springLength, 0, 1);

            value = (velocityClamp + (positionCoeff * (1 - velocityClamp))) * value;
        }

        _collisionForce = value;
        _jumpForce = _collisionForce * -1.5f;
        if (_jumpForce < MinimumSpring)
        {
            _jumpForce = 0;
            _collisionForce = 0;
        }
        if (_jumpForce > MaximumSpring)
        {
            _jumpForce = MaximumSpring;
            _collisionForce = _jumpForce / -1.5f;
        }
    }

    /// <summary>
    /// Takes the collider point farthest from the local origin and halves its distance; for
    /// example, points reaching 4 units give 2.
    /// </summary>
    void Awake()
    {
        EdgeCollider2D collider = GetComponent<EdgeCollider2D>();
        foreach (Vector2 p in collider.points)
        {
            _springLength = Mathf.Max(_springLength, p.magnitude);
        }
        _springLength *= 0.5f;
    }

    void LateUpdate()
    {
        // In stand mode, losing the player mid-press reverses the platform back toward rest.
        if (Mode == ObjectTweenModes.TweenOnStand && _player == null && CurrentlyTweeningForward)
        {
            Flip();
        }

        CurrentTweenTime += CurrentlyTweeningForward ? Time.deltaTime / TweeningDurationForward : Time.deltaTime / TweeningDurationBackward;
        // In always mode, hitting the end flips direction, giving a continuous back-and-forth;
        // overshoot past 1 becomes a small negative value that the clamp below turns into 0.
        if (Mode == ObjectTweenModes.AlwaysTweening && CurrentTweenTime >= 1f)
        {
            Flip();
        }
        CurrentTweenTime = Mathf.Clamp(CurrentTweenTime, 0f, 1f);

        // Captures the contact point in local space before the rotation changes, so the movement
        // of that point can be measured afterwards.
        Vector3 pivotCoords = Vector3.zero;
        if (_player != null)
        {
            pivotCoords = transform.InverseTransformPoint((Vector3)_colPoint);
        }

        Vector3 ea = new Vector3();

        // Forward passes progress directly and backward passes 1 − progress, with the amplitude
        // scaled by _jumpForce / MaximumSpring. For example, a jump force of 15 with a maximum of
        // 30 uses half of MaxTweenAmount.z.
        float z = Tweening.Tween(CurrentlyTweeningForward ? TweeningEquationForward : TweeningEquationBackwards,
            CurrentlyTweeningForward ? CurrentTweenTime : (1f - CurrentTweenTime), 0f, (_jumpForce / MaximumSpring) * MaxTweenAmount.z, 1f);
        // ea.z is zero here, so DeltaAngle just wraps the tween result into -180..180.
        ea.z += Mathf.DeltaAngle(ea.z, z);
        transform.localEulerAngles = ea;


        if (_player != null)
        {
            Vector3 colPoint = new Vector3(_colPoint.x, _colPoint.y);

            Vector3 localpivot = transform.InverseTransformPoint((Vector3)_colPoint);
            // TransformPoint(localpivot) is the contact point itself, and
            // TransformPoint(pivotCoords) is where that surface point moved. Subtracting delta
            // moves the player with the surface.
            Vector3 delta = transform.TransformPoint(localpivot) - transform.TransformPoint(pivotCoords);

            _player.transform.position -= delta;

            Debug.DrawLine(colPoint, colPoint + Vector3.up);
            Debug.DrawLine(colPoint, colPoint - delta);
        }


        if (_player != null && CurrentlyTweeningForward && CurrentTweenTime == 1f)
        {
            Launch();
        }

        // setCollisionForce(0) yields a jump force of 0, below MinimumSpring, so both forces end
        // at zero.
        if (Time.time > _lastStandTime + FallGraceTime)
        {
            _player = null;
            setCollisionForce(0f);
        }
    }

    // Launches the player
    public void Launch()
    {
        // Launch so the difference in speed matches the fling value
        float velocity = _jumpForce;
        // Requires _player to be set. The launch speed is the jump force times current progress;
        // for example, a jump of 20 at progress 1 adds 20 to the vertical speed.
        velocity *= CurrentTweenTime;
        if (velocity < 0f)
            velocity = 0f;

        if (CurrentlyTweeningForward)
            Flip();

        Vector2 speed = _player._controller.Speed;
        // The new vertical speed is capped at MaximumSpring even when the player was already
        // rising.
        speed.y = Mathf.Min(_player._controller.Speed.y + velocity, MaximumSpring);
        _player._controller.Speed = speed;
        _player.transform.position += new Vector3(0f, velocity * Time.deltaTime, 0f);

        _player = null;
        _collisionForce = 0;

        PersistentSingleton<CentralGameManager>.Instance.PlaySpring();
    }

    /// <summary>
    /// Mirroring progress leaves the tween input unchanged (t going forward equals 1 − (1 − t)
    /// going back), so only the easing equation switches and the angle stays continuous.
    /// </summary>
    public void Flip()
    {
        CurrentlyTweeningForward = !CurrentlyTweeningForward;
        CurrentTweenTime = 1f - CurrentTweenTime;
    }
}
