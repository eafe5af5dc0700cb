using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Manages Camera movements and other camera related operations like visual effects, changing targets, etc.
/// Uses SmoothFollowCamera2D to handle the camera's movement
/// </summary>
[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(BlurOptimized))]
[RequireComponent(typeof(NoiseAndScratches))]
[RequireComponent(typeof(ScreenOverlay))]
public class CameraControl : BRADEVIO.MonoSingleton<CameraControl>
{
    public static Camera mainCamera;
    
    public GameObject Listener
    {
        get
        {
             // The listener is always the first child of this object, so reordering the children
             // changes which object is moved in LateUpdate.
             return transform.GetChild(0).gameObject;
        }
    }

    /// <summary>
    /// Overwritten in DoAwake with minus half the view width, so this initial value only holds
    /// until then.
    /// </summary>
    float listenerZ = -6.4f;

    List<Canvas> foundCanvas = new List<Canvas>();

    /// <summary>
    /// Only canvases that are enabled at this point are recorded, so CamerasOn re-enables just
    /// those and leaves canvases that were already off untouched.
    /// </summary>
    public void CamerasOff()
    {
        mainCamera.enabled = false;

        foreach (Canvas canvas in FindObjectsOfType<Canvas>())
        {
            if (!canvas.enabled)
                continue;

            canvas.enabled = false;
            foundCanvas.Add(canvas);
        }

    }

    public void CamerasOn()
    {
        mainCamera.enabled = true;

        foreach (Canvas canvas in foundCanvas)
            canvas.enabled = true;


        // Emptied so that the next CamerasOff call records a fresh set of canvases.
        foundCanvas.Clear();
    }

    public BlurOptimized Blur
    {
        get;
        private set;
    }

    public NoiseAndScratches NoiseAndScratches
    {
        get;
        private set;
    }

    public ScreenOverlay ScreenOverlay
    {
        get;
        private set;
    }

    Vector2 xLimit, yLimit;
    SmoothFollowCamera2D smoothFollow;

    public Transform Follow
    {
        get 
        {
            if (smoothFollow == null)
                return null;

            return smoothFollow.target; 
        }

        // This needs a SmoothFollowCamera2D on this object; only the getter returns null without
        // one.
        set { smoothFollow.target = value; }
    }

    public Vector2 XLimit
    {
        get
        {
            return xLimit;
        }

        set
        {
            smoothFollow.horizontalMin = value.x;
            smoothFollow.horizontalMax = value.y;
            // The cached limits are read back from the follow component, so XLimit always reports
            // what that component holds.
            xLimit = new Vector2(smoothFollow.horizontalMin, smoothFollow.horizontalMax);
        }
    }

    public Vector2 YLimit
    {
        get
        {
            return yLimit;
        }

        set
        {
            smoothFollow.verticalMin = value.x;
            smoothFollow.verticalMax = value.y;
            yLimit = new Vector2(smoothFollow.verticalMin, smoothFollow.verticalMax);
        }
    }

    public Rect Bounds
    {
        get
        {
            float camHeight = mainCamera.orthographicSize;
            // orthographicSize is half the view height. The multiplication runs first, so the
            // division is done in float; for example 5 * 1920 / 1080 = 8.89.
            float camWidth = camHeight * Screen.width / Screen.height;
            // The rect starts at the top-left corner and has a negative height, so it extends
            // downward from the top edge.
            return new Rect(mainCamera.transform.position.x - camWidth, mainCamera.transform.position.y + camHeight, camWidth * 2, -camHeight * 2);
        }
    }

    protected override void DoAwake()
    {
        // Takes the first camera found, inactive ones included; it throws if there is none.
        mainCamera = GetComponentsInChildren<Camera>(true)[0];
        smoothFollow = GetComponent<SmoothFollowCamera2D>();

        Blur = GetComponentsInChildren<BlurOptimized>(true)[0];
        // All image effects start disabled and are only switched on by callers.
        Blur.enabled = false;

        NoiseAndScratches = GetComponentsInChildren<NoiseAndScratches>(true)[0];
        NoiseAndScratches.enabled = false;

        ScreenOverlay = GetComponentsInChildren<ScreenOverlay>(true)[0];
        ScreenOverlay.enabled = false;

        float mCamWidth = 2f * mainCamera.orthographicSize * mainCamera.aspect;
        // With orthographicSize 5 and aspect 16/9, the width is 17.78, so listenerZ becomes -8.89.
        listenerZ = -mCamWidth * 0.5f;
    }

    public void CenterOnTarget()
    {
        smoothFollow.centerNow = true;
    }

    void LateUpdate()
    {
        // Only z is pinned; x and y follow the parent as it moves.
        if (Listener.transform.position.z != listenerZ)
            Listener.transform.position = new Vector3(Listener.transform.position.x, Listener.transform.position.y, listenerZ);
    }
}
