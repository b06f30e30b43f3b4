// Stands in for the Corgi Engine (which is not rebuilt here): the character controller. Its physics
// is not rebuilt; it moves its object by its speed with gravity each frame, rests on the top of any
// solid (non-trigger) collider it falls onto (or of a slide it was left standing on), and makes the
// joins the game's platforms rely on: Slide (captive on landing), ObjectTween (landing and standing),
// PhysicsSpring (standing) and CorgiControllerPhysicsVolume2D (its parameters while inside).
using System.Collections.Generic;
using UnityEngine;

public class CorgiController : MonoBehaviour
{
    /// the controller's own settings
    public CorgiControllerParameters DefaultParameters = new CorgiControllerParameters();

    /// <summary>
    /// The settings in use: a physics volume's while inside one, else DefaultParameters.
    /// </summary>
    public CorgiControllerParameters Parameters
    {
        get { return _volume != null ? _volume.ControllerParameters : DefaultParameters; }
    }

    private CorgiControllerState _state = new CorgiControllerState();
    public CorgiControllerState State { get { return _state; } }

    private Vector2 _speed;
    public Vector2 Speed { get { return _speed; } set { _speed = value; } }

    /// extra horizontal speed handed over by a slide; it fades out
    [HideInInspector]
    public Vector2 SlideForce;

    public GameObject StandingOn { get; set; }

    /// <summary>
    /// The bottom centre of its BoxCollider2D in world space (its position without one).
    /// </summary>
    public Vector2 BottomPosition
    {
        get
        {
            BoxCollider2D box = Box;
            if (box == null)
            {
                return transform.position;
            }
            Bounds bounds = box.bounds;
            return new Vector2(bounds.center.x, bounds.min.y);
        }
    }

    /// how far below a top the bottom may already be and still land on it
    const float GroundTolerance = 0.1f;
    /// how fast SlideForce fades, in units per second squared
    const float SlideForceDecay = 4.5f;

    private bool _collisionsOn = true;
    private BoxCollider2D _box;
    private CharacterBehavior _character;
    private CorgiControllerPhysicsVolume2D _volume;
    /// the slide it was last captive of, not caught by again while still inside it
    private Slide _releasedFrom;

    BoxCollider2D Box
    {
        get
        {
            if (_box == null)
            {
                _box = GetComponent<BoxCollider2D>();
            }
            return _box;
        }
    }

    CharacterBehavior Character
    {
        get
        {
            if (_character == null)
            {
                _character = GetComponent<CharacterBehavior>();
            }
            return _character;
        }
    }

    public void SetForce(Vector2 force)
    {
        _speed = force;
    }

    public void SetHorizontalForce(float x)
    {
        _speed.x = x;
    }

    public void SetVerticalForce(float y)
    {
        _speed.y = y;
    }

    /// <summary>
    /// Gives gravity and ground back.
    /// </summary>
    public void CollisionsOn()
    {
        _collisionsOn = true;
    }

    /// <summary>
    /// No gravity and no ground until CollisionsOn (a character climbing through a platform).
    /// </summary>
    public void CollisionsOff()
    {
        _collisionsOn = false;
    }

    void LateUpdate()
    {
        float deltaTime = Time.deltaTime;
        bool climbing = Character != null && Character.BehaviorState.LadderClimbing;

        float startSpeedY = _speed.y;
        if (_collisionsOn && !climbing)
        {
            _speed.y += Parameters.Gravity * deltaTime;
        }

        // The mean of the speeds before and after gravity, so a jump rises exactly its height.
        Vector2 move = new Vector2((_speed.x + SlideForce.x) * deltaTime, (startSpeedY + _speed.y) * 0.5f * deltaTime);
        SlideForce.x = Mathf.MoveTowards(SlideForce.x, 0f, SlideForceDecay * deltaTime);

        GameObject wasStandingOn = State.IsCollidingBelow ? StandingOn : null;
        State.IsCollidingBelow = false;
        StandingOn = null;

        Vector2 bottom = BottomPosition;
        Vector2 size = Box != null ? (Vector2)Box.bounds.size : Vector2.zero;
        float halfWidth = size.x * 0.5f;
        float x = bottom.x + move.x;

        if (_releasedFrom != null && !TouchesSlide(_releasedFrom, x - halfWidth, x + halfWidth, bottom.y + move.y, bottom.y + move.y + size.y))
        {
            _releasedFrom = null;
        }

        if (!_collisionsOn || _speed.y > 0f)
        {
            transform.position += (Vector3)move;
            return;
        }

        // The highest solid top that the bottom reaches in this move. A slide the character was left
        // standing on (its trigger) holds it on its line, from above, until it walks past an end.
        Collider2D ground = null;
        float groundTop = float.NegativeInfinity;
        Slide standingSlide = wasStandingOn != null ? wasStandingOn.GetComponent<Slide>() : null;
        float line;
        if (standingSlide != null && SlideHeightAt(standingSlide, x, out line) && bottom.y >= line - GroundTolerance)
        {
            ground = standingSlide.GetComponent<EdgeCollider2D>();
            groundTop = line;
        }
        foreach (Collider2D collider in FindObjectsOfType<Collider2D>())
        {
            if (!collider.enabled || collider.isTrigger || collider.transform.IsChildOf(transform))
            {
                continue;
            }
            float top;
            if (!TopAt(collider, x, halfWidth, out top))
            {
                continue;
            }
            if (bottom.y < top - GroundTolerance || bottom.y + move.y > top || top <= groundTop)
            {
                continue;
            }
            ground = collider;
            groundTop = top;
        }

        // A slide's edge reached first makes the character its captive.
        Slide slide = null;
        float slideTop = float.NegativeInfinity;
        if (Character != null)
        {
            foreach (Slide candidate in FindObjectsOfType<Slide>())
            {
                float top;
                if (candidate == _releasedFrom || !SlideHeightAt(candidate, x, out top))
                {
                    continue;
                }
                if (bottom.y < top - GroundTolerance || bottom.y + move.y > top || top <= slideTop)
                {
                    continue;
                }
                slide = candidate;
                slideTop = top;
            }
        }

        if (slide != null && slideTop >= groundTop)
        {
            move.y = slideTop - bottom.y;
            transform.position += (Vector3)move;
            _releasedFrom = slide;
            slide.SetCaptiveCharacter(Character);
            return;
        }

        if (ground == null)
        {
            transform.position += (Vector3)move;
            return;
        }

        float landingSpeed = _speed.y;
        move.y = groundTop - bottom.y;
        transform.position += (Vector3)move;
        _speed.y = 0f;
        State.IsCollidingBelow = true;
        StandingOn = ground.gameObject;

        StandOn(ground, wasStandingOn != ground.gameObject, landingSpeed, new Vector2(x, groundTop));
    }

    /// <summary>
    /// The joins with the game's platforms, each frame it stands on one.
    /// </summary>
    void StandOn(Collider2D ground, bool landed, float landingSpeed, Vector2 contactPoint)
    {
        ObjectTween tween = ground.GetComponent<ObjectTween>();
        if (tween != null)
        {
            if (landed)
            {
                tween._player = Character;
                tween._colPoint = contactPoint;
                tween.setCollisionForce(landingSpeed, contactPoint);
                if (!tween.CurrentlyTweeningForward)
                {
                    tween.Flip();
                }
            }
            tween._lastStandTime = Time.time;
        }

        Rigidbody2D body = ground.GetComponentInParent<Rigidbody2D>();
        if (body != null)
        {
            PhysicsSpring spring = body.GetComponentInParent<PhysicsSpring>();
            if (spring != null)
            {
                spring.playerIsOn = body;
            }
        }
    }

    /// <summary>
    /// The top of a collider over x: an edge's line there (through its rotation), else the top of
    /// its bounds where they overlap the controller's width.
    /// </summary>
    bool TopAt(Collider2D collider, float x, float halfWidth, out float top)
    {
        EdgeCollider2D edge = collider as EdgeCollider2D;
        if (edge != null)
        {
            List<Vector2> points = new List<Vector2>();
            foreach (Vector2 point in edge.points)
            {
                points.Add(edge.transform.TransformPoint(point + edge.offset));
            }
            return HeightAt(points, x, out top);
        }

        Bounds bounds = collider.bounds;
        top = bounds.max.y;
        return x + halfWidth > bounds.min.x && x - halfWidth < bounds.max.x;
    }

    /// <summary>
    /// The height of a slide's edge at x, its points placed as Slide places them (by its position only).
    /// </summary>
    static bool SlideHeightAt(Slide slide, float x, out float height)
    {
        height = 0f;
        EdgeCollider2D edge = slide.GetComponent<EdgeCollider2D>();
        if (edge == null || !edge.enabled)
        {
            return false;
        }
        return HeightAt(SlidePoints(edge), x, out height);
    }

    static List<Vector2> SlidePoints(EdgeCollider2D edge)
    {
        List<Vector2> points = new List<Vector2>();
        foreach (Vector2 point in edge.points)
        {
            points.Add((Vector2)((Vector3)point + edge.transform.position));
        }
        return points;
    }

    /// <summary>
    /// Whether the controller's box still touches the slide's edge line (its trigger): the line's
    /// heights over the box's width overlap the box's height.
    /// </summary>
    static bool TouchesSlide(Slide slide, float left, float right, float bottom, float top)
    {
        if (slide == null)
        {
            return false;
        }
        EdgeCollider2D edge = slide.GetComponent<EdgeCollider2D>();
        if (edge == null)
        {
            return false;
        }
        List<Vector2> points = SlidePoints(edge);
        float lowest = float.PositiveInfinity, highest = float.NegativeInfinity;
        for (int i = 0; i + 1 < points.Count; i++)
        {
            Vector2 a = points[i], b = points[i + 1];
            float from = Mathf.Max(left, Mathf.Min(a.x, b.x)), to = Mathf.Min(right, Mathf.Max(a.x, b.x));
            if (from > to)
            {
                continue;
            }
            float yFrom = a.x == b.x ? a.y : a.y + (b.y - a.y) * (from - a.x) / (b.x - a.x);
            float yTo = a.x == b.x ? b.y : a.y + (b.y - a.y) * (to - a.x) / (b.x - a.x);
            lowest = Mathf.Min(lowest, Mathf.Min(yFrom, yTo));
            highest = Mathf.Max(highest, Mathf.Max(yFrom, yTo));
        }
        return bottom <= highest && top >= lowest;
    }

    /// <summary>
    /// The highest height at x of the segments between the points, false when none spans x.
    /// </summary>
    static bool HeightAt(List<Vector2> points, float x, out float height)
    {
        height = float.NegativeInfinity;
        for (int i = 0; i + 1 < points.Count; i++)
        {
            Vector2 a = points[i], b = points[i + 1];
            if (a.x == b.x || x < Mathf.Min(a.x, b.x) || x > Mathf.Max(a.x, b.x))
            {
                continue;
            }
            height = Mathf.Max(height, a.y + (b.y - a.y) * (x - a.x) / (b.x - a.x));
        }
        return height > float.NegativeInfinity;
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        CorgiControllerPhysicsVolume2D volume = collider.GetComponent<CorgiControllerPhysicsVolume2D>();
        if (volume == null)
        {
            return;
        }
        _volume = volume;
        if (Character != null)
        {
            Character.BehaviorParameters = volume.BehaviorParameters;
        }
    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        CorgiControllerPhysicsVolume2D volume = collider.GetComponent<CorgiControllerPhysicsVolume2D>();
        if (volume == null || volume != _volume)
        {
            return;
        }
        _volume = null;
        if (Character != null)
        {
            Character.BehaviorParameters = null;
        }
    }
}
