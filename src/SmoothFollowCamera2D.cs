using UnityEngine;

/// <summary>
/// Moves its camera smoothly after a target, keeping the camera's view inside the given limits.
/// </summary>
public class SmoothFollowCamera2D : MonoBehaviour
{
    public Transform target;
    public float horizontalMin;
    public float horizontalMax;
    public float verticalMin;
    public float verticalMax;
    /// <summary>
    /// Jump to the target on the next frame instead of moving there (resets itself).
    /// </summary>
    public bool centerNow;
    /// <summary>
    /// How fast the camera catches up (per second).
    /// </summary>
    public float smoothing = 3f;

    private Camera cam;

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        if (cam == null)
        {
            cam = GetComponent<Camera>();
        }
        float halfHeight = cam.orthographicSize;
        float halfWidth = halfHeight * cam.aspect;
        float t = centerNow ? 1 : 1 - Mathf.Exp(-smoothing * Time.deltaTime);
        centerNow = false;
        Vector3 position = transform.position;
        Vector3 goal = target.position;
        float x = Limit(position.x + (goal.x - position.x) * t, horizontalMin, horizontalMax, halfWidth);
        float y = Limit(position.y + (goal.y - position.y) * t, verticalMin, verticalMax, halfHeight);
        transform.position = new Vector3(x, y, position.z);
    }

    /// <summary>
    /// Keeps a view centre so that the view's half size fits inside min..max (centred when the view is larger).
    /// </summary>
    private static float Limit(float value, float min, float max, float half)
    {
        if (max - min <= 2 * half)
        {
            return (min + max) * 0.5f;
        }
        return Mathf.Clamp(value, min + half, max - half);
    }
}
