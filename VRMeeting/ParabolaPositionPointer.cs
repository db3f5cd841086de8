/*
 * Each call to UpdateTransform solves where a ballistic arc from a transform's forward axis meets
 * a horizontal floor plane. It publishes the result through CanPlace, TargetPosition and
 * InvalidHintPosition for the caller to read afterwards. Placement is refused when the origin is
 * below the floor, when the flat distance is beyond maxDistance, or when any subscribed check
 * returns false. The Show/Hide methods only toggle two optional visuals and record that state.
 */
using System;
using UnityEngine;

/// <summary>
/// A parabola thrown from a controller onto the floor: where it lands is where a model can be placed. The landing
/// point can be placed on when it is within reach and the post check (e.g. no avatar there) agrees; otherwise the
/// hint shows where it would land.
/// </summary>
public class ParabolaPositionPointer : MonoBehaviour
{
    [SerializeField] private float initialSpeed = 6f;
    [SerializeField] private float gravity = 9.8f;
    [SerializeField] private float maxDistance = 8f;
    [SerializeField] private GameObject pointerGo;
    [SerializeField] private GameObject hubGo;

    /// <summary>
    /// Every delegate in the chain is called in order until one returns false. TargetPosition and
    /// InvalidHintPosition already hold the landing point when the checks run, so a check can read
    /// them from the pointer passed in.
    /// </summary>
    public Func<ParabolaPositionPointer, bool> postPositionValidCheckingHandler;

    public bool CanPlace { get; private set; }
    public Vector3 TargetPosition { get; private set; }
    public Vector3 InvalidHintPosition { get; private set; }
    /// <summary>
    /// Both flags start true and change only through the Show/Hide methods; they do not read the
    /// objects' actual active state.
    /// </summary>
    public bool IsPointerShown { get; private set; } = true;
    public bool IsHubShown { get; private set; } = true;

    /// <summary>
    /// Throws the parabola from origin (its forward) down to the floor at floorHeight.
    /// </summary>
    public void UpdateTransform(Transform origin, float floorHeight)
    {
        if (origin == null)
        {
            // TargetPosition and InvalidHintPosition keep their previous values.
            CanPlace = false;
            return;
        }
        Vector3 start = origin.position;
        Vector3 velocity = origin.forward * initialSpeed;
        float h = start.y - floorHeight;
        // y(t) = h + vy t - g t^2 / 2 = 0
        float disc = velocity.y * velocity.y + 2f * gravity * h;
        // With positive gravity and the origin on or above the floor, both terms of disc are
        // non-negative, so this branch is reached for an origin below the floor. The hint then
        // drops straight down to the floor.
        if (h < 0f || disc < 0f)
        {
            CanPlace = false;
            InvalidHintPosition = new Vector3(start.x, floorHeight, start.z);
            return;
        }
        // The larger root is the time at which the falling arc reaches the floor. Example: level
        // aim, speed 6, height 1 and gravity 9.8 give disc 19.6 and t ≈ 0.452 s, so the landing is
        // about 2.71 m away, within the 8 m reach.
        float t = (velocity.y + Mathf.Sqrt(disc)) / gravity;
        Vector3 landing = new Vector3(start.x + velocity.x * t, floorHeight, start.z + velocity.z * t);
        Vector2 flat = new Vector2(landing.x - start.x, landing.z - start.z);
        if (flat.magnitude > maxDistance)
        {
            CanPlace = false;
            // The hint is pulled back along the same direction to exactly maxDistance, so a 10 m
            // throw shows at 8 m. TargetPosition is not updated here and still holds the last
            // valid landing.
            Vector2 dir = flat.normalized * maxDistance;
            InvalidHintPosition = new Vector3(start.x + dir.x, floorHeight, start.z + dir.y);
            return;
        }
        TargetPosition = landing;
        InvalidHintPosition = landing;
        CanPlace = true;
        if (postPositionValidCheckingHandler != null)
        {
            foreach (Func<ParabolaPositionPointer, bool> check in postPositionValidCheckingHandler.GetInvocationList())
            {
                if (!check(this))
                {
                    CanPlace = false;
                    break;
                }
            }
        }
    }

    public void ShowPointer()
    {
        IsPointerShown = true;
        SetActive(pointerGo, true);
    }

    public void HidePointer()
    {
        IsPointerShown = false;
        SetActive(pointerGo, false);
    }

    public void ShowHub()
    {
        IsHubShown = true;
        SetActive(hubGo, true);
    }

    public void HideHub()
    {
        IsHubShown = false;
        SetActive(hubGo, false);
    }

    /// <summary>
    /// Null-tolerant, so the pointer or hub object may be left unassigned.
    /// </summary>
    private static void SetActive(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }
}
