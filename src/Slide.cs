/*
 * Turns an edge collider into a trigger slide. A captured character has its controller disabled,
 * and LateUpdate moves it along the polyline: speed gains from slope and gravity, decays by
 * friction, x advances, and y snaps to the line height. The character is released when it leaves
 * either end of the line or reverses a second time at low speed.
 */
using UnityEngine;

[RequireComponent(typeof(EdgeCollider2D))]
public class Slide : MonoBehaviour
{
    /// <summary>
    /// Speed threshold, in units per second, below which a second reversal ends the slide.
    /// </summary>
    private const float turnAroundFriction = 0.1f;

    /// <summary>
    /// Set after the first reversal, so only a later low-speed reversal releases the character.
    /// </summary>
    private bool initialTurnAround;

    [Range(0, 0.2f)] public float Friction;

    public CharacterBehavior captiveCharacter
    {
        get
        {
            return _captiveCharacter;
        }
    }

    private float slideSpeed;
    
    private Vector3 characterSpeed;
    const float heightAllowance = 0.5f;

    /// <summary>
    /// Capturing keeps the character's horizontal speed as slideSpeed and hands control to this
    /// script. Releasing first applies one more frame of the last slide velocity and re-enables the
    /// controller. When jumpingOff is set, the release grounds the character on the slide;
    /// otherwise it passes the x speed, clamped to ±4.5, into SlideForce.
    /// </summary>
    public void SetCaptiveCharacter(CharacterBehavior value, bool jumpingOff = false)
    {
        initialTurnAround = false;

        if (value)
        {
            value._controller.enabled = false;
            value._controller.State.IsCollidingBelow = false;
            value._controller.State.RemainingGraceFallDistance = 0;
            slideSpeed = value._controller.Speed.x;
            value._controller.Speed = Vector2.down;
            value._animator.CrossFade("fall", 0f);
            value.Slide = this;
        }
        else if (_captiveCharacter)
        {
            // characterSpeed holds the last slide velocity set by LateUpdate, so the release frame
            // continues that motion.
            _captiveCharacter.transform.position += characterSpeed * Time.deltaTime;
            _captiveCharacter._controller.enabled = true;
            _captiveCharacter.Slide = null;

            if (jumpingOff)
            {
                _captiveCharacter._controller.State.IsCollidingBelow = true;
                _captiveCharacter._controller.StandingOn = gameObject;
            }
            else
            {
                _captiveCharacter._controller.SlideForce.x = Mathf.Clamp(characterSpeed.x, -4.5f, 4.5f);
                _captiveCharacter._controller.SetForce(Vector2.zero);
            }
        }

        _captiveCharacter = value;
    }

    private EdgeCollider2D edgeCollider;
    private CharacterBehavior _captiveCharacter;

    private Vector3 contactPoint;


    private float height;
    private float slope;
    private int slideDir;

	// Use this for initialization
	void Awake ()
    {
        edgeCollider = GetComponent<EdgeCollider2D>();

        edgeCollider.isTrigger = true;
        gameObject.layer = LayerMask.NameToLayer("OneWayPlatforms");
	}

    /// <summary>
    /// Finds the nearest collider points strictly left of x and at or right of x, then interpolates
    /// between them. Points are offset by the transform position only, not by its rotation or
    /// scale. For example, with points at (0,2) and (4,0) and x = 1, the height is -2 × 0.25 + 2 =
    /// 1.5 and the slope is -0.5.
    /// </summary>
    bool CalculateHeightAndSlopeAtX(float x)
    {
        Vector2? nearestLeft = null;
        Vector2? nearestRight = null;
        float distanceLeft = 0f;
        float distanceRight = 0f;

        foreach (Vector2 point in edgeCollider.points)
        {
            Vector3 world = ((Vector3)point + transform.position);
            if (world.x < x)
            {
                float distance = x - world.x;
                if (nearestLeft == null || distance < distanceLeft)
                {
                    nearestLeft = (Vector2)world;
                    distanceLeft = distance;
                }
            }
            else
            {
                float distance = world.x - x;
                if (nearestRight == null || distance < distanceRight)
                {
                    nearestRight = (Vector2)world;
                    distanceRight = distance;
                }
            }
        }

        // Off either end, or with two points at the same x (which would divide by zero), the
        // character is released and the caller must stop.
        if (nearestLeft == null || nearestRight == null || nearestLeft.Value.x == nearestRight.Value.x)
        {
            SetCaptiveCharacter(null);
            return false;
        }

        Vector2 delta = new Vector2(x, 0) - nearestLeft.Value;
        Vector2 mDelta = nearestRight.Value - nearestLeft.Value;

        height = mDelta.y * (delta.x / mDelta.x) + nearestLeft.Value.y;
        slope = mDelta.y / mDelta.x;
        slideDir = nearestLeft.Value.y < nearestRight.Value.y ? -1 : 1;

        return true;
    }

    void LateUpdate()
    {
        if (!captiveCharacter)
            return;

        if (!CalculateHeightAndSlopeAtX(captiveCharacter.transform.position.x))
            return;

        // This works out to slope × dt × Gravity. For example, with Gravity -30 and slope -0.5
        // (descending to the right), speed grows by 15 per second toward the right.
        slideSpeed += -slope * Time.deltaTime * -captiveCharacter._controller.Parameters.Gravity;

        // Facing follows the speed sign; the mirrored check below handles the other direction.
        if (slideSpeed < 0 && captiveCharacter._isFacingRight)
        {
            captiveCharacter.Flip();

            if (slideSpeed > -turnAroundFriction && initialTurnAround)
            {
                SetCaptiveCharacter(null, true);
                return;
            }

            initialTurnAround = true;
        }

        if (slideSpeed > 0 && !captiveCharacter._isFacingRight)
        {
            captiveCharacter.Flip();

            if (slideSpeed < turnAroundFriction && initialTurnAround)
            {
                SetCaptiveCharacter(null, true);
                return;
            }

            initialTurnAround = true;
        }

        // Scaling by dt × 60 makes Friction a loss per 60 Hz frame; for example, 0.1 removes about
        // 10% each 1/60 s.
        slideSpeed -= slideSpeed * Friction * (Time.deltaTime * 60f);

        // The vertical part follows the line (rise = slope × run). It is kept for the release step
        // in SetCaptiveCharacter.
        characterSpeed = new Vector3(slideSpeed, slope * slideSpeed, 0);

        captiveCharacter.transform.Translate(characterSpeed.x * Time.deltaTime, 0, 0, Space.World);

        // The position is rechecked after moving; if the character crossed an end it has already
        // been released, so y is left alone.
        if (!CalculateHeightAndSlopeAtX(captiveCharacter.transform.position.x))
            return;

        Vector3 pos = captiveCharacter.transform.position;
        pos.y = height;
        captiveCharacter.transform.position = pos;
    }
}
