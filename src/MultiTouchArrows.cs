/*
 * Turns mouse and touch presses on four on-screen arrow shapes into the "Horizontal" and
 * "Vertical" virtual axes of CrossPlatformInputManager, which FlightAircraft reads. Each frame
 * every active pointer sets a target of -1, 0 or 1 per axis, and each axis then moves toward its
 * target at responseSpeed per second.
 */
using UnitySampleAssets.CrossPlatformInput;
using UnityEngine;

public class MultiTouchArrows : MonoBehaviour
{
    /// <summary>
    /// Arrow shape controls.
    /// </summary>
    public RectTransform Left;
    /// <summary>
    /// All four arrows are read as screen rectangles, and together they bound the active area.
    /// </summary>
    public RectTransform Right;
    public RectTransform Up;
    public RectTransform Down;

    /// <summary>
    /// An axis already registered under that name is reused; otherwise a new one is made.
    /// </summary>
    CrossPlatformInputManager.VirtualAxis xaxis;
    CrossPlatformInputManager.VirtualAxis yaxis;

    /// <summary>
    /// Axis change per second: at 3, an axis goes from 0 to 1 in a third of a second.
    /// </summary>
    public float responseSpeed = 3.0f;

    /// <summary>
    /// Per-frame targets that start at 0, so releasing every pointer eases both axes back to rest.
    /// </summary>
    float x = 0.0f;
    float y = 0.0f;
    void Start()
    {
        xaxis = CrossPlatformInputManager.VirtualAxisReference("Horizontal") ??
                new CrossPlatformInputManager.VirtualAxis("Horizontal");
        yaxis = CrossPlatformInputManager.VirtualAxisReference("Vertical") ??
                new CrossPlatformInputManager.VirtualAxis("Vertical");
    }

    void Update()
    {
        // reset the axes
        x = 0f;
        y = 0f;

        // The held left mouse button and every live touch are all applied; when two pointers
        // disagree, the later one overwrites the target.
        if (Input.GetMouseButton(0))
        {
            UpdateAxes(Input.mousePosition);
           
        }
        foreach (var touch in Input.touches)
        {
            // apply every touch that has not ended or been cancelled to the control
            if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                UpdateAxes(touch.position);
            }
        }

        // use the axes to control the "input" manager axes.
        // note that we could be using dpad, buttons, whatever in here..
        xaxis.Update(Mathf.MoveTowards(xaxis.GetValue, x, responseSpeed*Time.deltaTime));
        yaxis.Update(Mathf.MoveTowards(yaxis.GetValue, y, responseSpeed*Time.deltaTime));
    }

    /// <summary>
    /// Positions outside the box spanned by the four arrows are ignored. Inside it, x is -1 left of
    /// the left arrow's right edge, 1 right of the right arrow's left edge, and 0 in the middle
    /// strip; y works the same way, with up being smaller y. A corner point sets both axes.
    /// </summary>
    void UpdateAxes(Vector2 screenpos)
    {
        // be sure to reverse the Y coordinates which are the opposite from the touch system
        screenpos.y = Screen.height - screenpos.y;

        // The rects are rebuilt for every pointer, so they follow layout or resolution changes.
        Rect leftRect = RectTransformToScreenSpace(Left);
        Rect rightRect = RectTransformToScreenSpace(Right);
        Rect upRect = RectTransformToScreenSpace(Up);
        Rect downRect = RectTransformToScreenSpace(Down);

        // Right and Down are checked with max edges and Left and Up with min edges, which gives
        // the outer boundary in top-left-origin coordinates.
        if (screenpos.x < leftRect.xMin || screenpos.x > rightRect.xMax
            || screenpos.y < upRect.yMin || screenpos.y > downRect.yMax)
        {
            return;
        }

        if (screenpos.x < leftRect.xMax)
        {
            x = -1f;
        }
        else if (screenpos.x > rightRect.xMin)
        {
            x = 1f;
        }
        if (screenpos.y < upRect.yMax)
        {
            y = 1f;
        }
        else if (screenpos.y > downRect.yMin)
        {
            y = -1f;
        }
    }

    /// <summary>
    /// Tests a screen point in top-left-origin coordinates against the element's rectangle.
    /// </summary>
    static bool RectTransformContainsScreenPoint(RectTransform transform, Vector2 screenpos)
    {
        return RectTransformToScreenSpace(transform).Contains(screenpos);
    }
    /// <summary>
    /// Treats the element's world position as pixel coordinates, scales its size by lossyScale, and
    /// converts the result to a rectangle with a top-left origin.
    /// </summary>
    static Rect RectTransformToScreenSpace(RectTransform transform)
    {
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        // y is flipped so that 0 is the top of the screen.
        Rect rect = new Rect(transform.position.x, Screen.height - transform.position.y, size.x, size.y);
        // The pivot is subtracted so that the rect starts at the element's corner. For example, a
        // 100×100 element with centre pivot at (200, 300) on a 600-pixel-high screen spans x
        // 150–250 and y 250–350.
        rect.x -= (transform.pivot.x * size.x);
        rect.y -= ((1.0f - transform.pivot.y) * size.y);
        return rect;
    }

}
