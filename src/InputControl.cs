using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using BRADEVIO;
using BRADEVIO.InputManagement;
using System;
using System.Collections;

/// <summary>
/// Control for handling all input-related operations.
/// </summary>
public class InputControl : MonoSingleton<InputControl>
{
    /// <summary>
    /// Layer name for walkable floor.
    /// </summary>
    public const string WALKABLE_LAYER = "Walkable";

    /// <summary>
    /// Layer name for interactive objects.
    /// </summary>
    public const string INTERACTIVE_LAYER = "Interactive";

    /// <summary>
    /// Cursor for interacting with objects.
    /// </summary>
    public Texture2D interactionCursor;

    /// <summary>
    /// Offset of interaction cursor.
    /// </summary>
    public Vector2 interactionCursorOffset;

    /// <summary>
    /// Normal cursor.
    /// </summary>
    public Texture2D normalCursor;

    /// <summary>
    /// Offset of normal cursor.
    /// </summary>
    public Vector2 normalCursorOffset;

    /// <summary>
    /// Busy cursor.
    /// </summary>
    public Texture2D busyCursor;

    /// <summary>
    /// Offset of busy cursor.
    /// </summary>
    public Vector2 busyCursorOffset;

    /// <summary>
    /// Sets or gets whether player's input are being received.
    /// </summary>
    private static bool interactive = true;

    /// <summary>
    /// These flags are static, so all users share them; DoAwake resets each one to true.
    /// </summary>
    private static bool gameElementInteraction = true;

    private static bool uiInteraction = true;

    private static bool walkInteraction = true;

    private static bool pointerVisible = true;

    private EventSystem eventSystem;

    private PointerEventData pointerData;

    /// <summary>
    /// -1 never equals a real screen height, so the first Update always builds the scaled cursors.
    /// </summary>
    private int screenHeight = -1;

    private Texture2D scaledInteractionCursor;

    private Texture2D scaledNormalCursor;

    private Texture2D scaledBusyCursor;

    /// <summary>
    /// Screen height at which cursors keep their source size. At 1080 the factor is 1.5, so a 32 px
    /// cursor becomes 48 px.
    /// </summary>
    public int cursorReferenceResolution = 720;
    
    /// <summary>
    /// The article being held in the inventory.
    /// </summary>
    private static Article heldArticle;

    /// <summary>
    /// Occurs when interactive changes.
    /// </summary>
    public static event Action<bool> OnInteractiveChanged;

    public static PointerTracker Pointer { get; private set; }

    public static bool PointerVisible
    {
        get
        {
            return pointerVisible;
        }

        set
        {
            // Keeps the system cursor's visibility in step with the stored flag.
            Cursor.visible = pointerVisible = value;
        }
    }

    /// <summary>
    /// Gets or sets the interactive.
    /// </summary>
    /// <value>
    /// <c>true</c> if interactive; otherwise, <c>false</c>.
    /// </value>
    public static bool Interactive
    {
        get
        {
            return interactive;
        }

        set
        {
            interactive = value;
            // Raised on every assignment, even when the value is unchanged.
            if (OnInteractiveChanged != null)
                OnInteractiveChanged(interactive);
        }
    }

    public static bool GameElementInteraction
    {
        get
        {
            return gameElementInteraction;
        }

        set
        {
            gameElementInteraction = value;
        }
    }

    public static bool WalkInteraction
    {
        get
        {
            return walkInteraction;
        }

        set
        {
            walkInteraction = value;
        }
    }

    /// <summary>
    /// Returns if the player is able or not to interact with the UI.
    /// </summary>
    public static bool UIInteraction
    {
        get
        {
            return uiInteraction;
        }

        set
        {
            uiInteraction = value;
        }
    }
    
    /// <summary>
    /// Gets the type of the cursor.
    /// </summary>
    /// <value>The type of the cursor.</value>
    public static CursorType CursorType { get; set; }

    /// <summary>
    /// Gets or sets the article that the player is holding.
    /// </summary>
    /// <value>The article being held.</value>
    public static Article HeldArticle
    {
        get
        {
            return heldArticle;
        }

        set
        {
            heldArticle = value;

            // A held article cannot be interacted with, and nothing is hovered, until
            // RequestArticle releases it.
            if (heldArticle != null)
            {
                /* Disable article interaction */
                heldArticle.Data.interactive = false;

                /* Delete mouse-over articles */
                Overlapping = null;
            }
        }
    }

    /// <summary>
    /// Gets the tangible element that the pointer is currently overlapping with.
    /// </summary>
    /// <value>The tangible element overlapping.</value>
    public static TangibleElement Overlapping { get; private set; }
    
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void DoAwake()
    {
        Pointer = InputManager.RegisterPointer();

        interactive = true;

        gameElementInteraction = true;

        uiInteraction = true;

        walkInteraction = true;

        // Scale cursors
        scaledNormalCursor = Instantiate(normalCursor);
        // The copies are what get resized. Each resize starts from the source texture's size, so
        // repeated resizes do not compound.
        scaledInteractionCursor = Instantiate(interactionCursor);
        scaledBusyCursor = Instantiate(busyCursor);
    }

    private void OnDestroy()
    {
        if (OnInteractiveChanged != null)
        {
            // GetInvocationList returns a separate array, so removing handlers inside the loop is
            // allowed. This clears the static event, which would otherwise keep references to
            // subscribers.
            foreach (Delegate d in OnInteractiveChanged.GetInvocationList())
            {
                OnInteractiveChanged -= (Action<bool>)d;
            }
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Check window resize
        if (screenHeight != Screen.height)
        {
            screenHeight = Screen.height;

            // Update scaled cursors
            float scaleFactor = (float)Screen.height / cursorReferenceResolution;
            // Rounding up keeps each side at least 1 px for any positive width and scale.
            TextureScale.Bilinear(scaledNormalCursor, Mathf.CeilToInt(normalCursor.width * scaleFactor), Mathf.CeilToInt(normalCursor.height * scaleFactor));
            TextureScale.Bilinear(scaledInteractionCursor, Mathf.CeilToInt(interactionCursor.width * scaleFactor), Mathf.CeilToInt(interactionCursor.height * scaleFactor));
            TextureScale.Bilinear(scaledBusyCursor, Mathf.CeilToInt(busyCursor.width * scaleFactor), Mathf.CeilToInt(busyCursor.height * scaleFactor));
        }

        /* Get event system */
        if (eventSystem == null)
        {
            // Repeated every frame until an EventSystem exists; pointerData is bound to the system
            // found here.
            eventSystem = FindObjectOfType<EventSystem>();
            pointerData = new PointerEventData(eventSystem);
        }

        if (!Interactive)
        {
            CursorType = CursorType.BUSY;

            /* Delete mouse-over articles */
            Overlapping = null;

            /* UI disable clicks */
            if (eventSystem != null)
            {
                // Turning off the EventSystem object stops all UI clicks while input is disabled.
                eventSystem.gameObject.SetActive(false);
            }
        }
        else
        {
            /* UI enable clicks */
            if (eventSystem != null)
            {
                eventSystem.gameObject.SetActive(uiInteraction);
            }

            /* Get mouse position in UI and Camera */
            pointerData.position = Input.mousePosition;
            Vector3 mousePos = CameraControl.mainCamera.ScreenToWorldPoint(pointerData.position);

            /* If the pointer is not over a UI gameobject then allow Overlapping */
            if (eventSystem == null || !eventSystem.IsPointerOverGameObject(Input.touchCount > 0 ? 0 : -1))
            {   
                /* Cast a point from the current mouse position */
                Collider2D collided = Physics2D.OverlapPoint(mousePos);
                GameObject overlapped = null;

                /* If found something then select it */
                if (collided != null)
                {
                    overlapped = collided.gameObject;
                    Overlapping = overlapped.GetComponent<TangibleElement>();
                }
                else
                {
                    Overlapping = null;
                }

                /* If pressed left mouse button, interact with captured object */
                if (Pointer.Buttons[0].CurrentEvent == KeyEvent.Pressed)
                {
                    IngameHandler(overlapped, mousePos);
                }

                // Cursor handling
                if (walkInteraction)
                {
                    if (collided == null || (collided != null && collided.gameObject.layer == LayerMask.NameToLayer(WALKABLE_LAYER)))
                    {
                        InputControl.CursorType = CursorType.IDLE;
                    }
                }
                else
                {
                    InputControl.CursorType = CursorType.IDLE;
                } 
                // Runs after the walk check, so an interactive collider overrides IDLE. When
                // walking is on and the collider is on neither layer, the type from the previous
                // frame stays.
                if (GameElementInteraction)
                {
                    if (collided != null && collided.gameObject.layer == LayerMask.NameToLayer(INTERACTIVE_LAYER))
                    {
                        InputControl.CursorType = CursorType.INTERACTION;
                    }
                }
                else
                {
                    InputControl.CursorType = CursorType.IDLE;
                }
            }
            else
            {
                /* Get every graphics under the mouse position */
                var raycastResults = new System.Collections.Generic.List<RaycastResult>();
                // RaycastAll sorts its hits, so index 0 is the topmost graphic.
                EventSystem.current.RaycastAll(pointerData, raycastResults);

                /* Get the graphic that is on top of the others */
                GameObject overlapped = null;
                if (raycastResults.Count > 0)
                {
                    overlapped = raycastResults[0].gameObject;
                    Overlapping = overlapped.GetComponent<TangibleElement>();
                }
                else
                {
                    Overlapping = null;
                }

                /* Check for pressed-clicks on UI */
                if (Pointer.Buttons[0].CurrentEvent == KeyEvent.Pressed)
                {
                    UIHandler();
                }

                /* If overlapping an interactive graphic set the cursor as interaction */
                if (overlapped != null && overlapped.layer == LayerMask.NameToLayer(INTERACTIVE_LAYER))
                {
                    InputControl.CursorType = CursorType.INTERACTION;
                }
                // Overrides the previous check. Over a tangible element, the cursor shows BUSY
                // when game element interaction is off.
                if (Overlapping != null && overlapped.layer == LayerMask.NameToLayer(INTERACTIVE_LAYER))
                {
                    InputControl.CursorType = GameElementInteraction == true ? CursorType.INTERACTION : CursorType.BUSY;
                }
            }
        }
        // Runs every frame. ForceSoftware draws the cursor in software, so the scaled texture is
        // shown at its own size.
        switch (CursorType)
        {
            case CursorType.IDLE:
                // Place normal cursor
                Cursor.SetCursor(scaledNormalCursor, normalCursorOffset, CursorMode.ForceSoftware);
                break;
            case CursorType.INTERACTION:
                // Place interaction cursor
                Cursor.SetCursor(scaledInteractionCursor, interactionCursorOffset, CursorMode.ForceSoftware);
                break;
            case CursorType.BUSY:
                // Place busy cursor
                Cursor.SetCursor(scaledBusyCursor, busyCursorOffset, CursorMode.ForceSoftware);
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Handles all GUI click events
    /// </summary>
    private void UIHandler()
    {
        // The first click picks up the hovered article. The next click releases it and applies it
        // to whatever is hovered.
        if (!GameElementInteraction)
            return;
        if (HeldArticle == null)
        {
            // The `as` cast yields null for anything that is not an Article, so the hand stays
            // empty.
            HeldArticle = Overlapping as Article;
        }
        else
        {
            // Released before Interact runs, so HeldArticle is already null and the article is
            // interactive again during the call.
            Article held = RequestArticle();
            if (Overlapping != null)
                Overlapping.Interact(held);
        }
    }

    private void IngameHandler(GameObject collided, Vector2 mousePos)
    {
        // Get the player
        Character player = GameElement.Find<Character>();

        // Haven't found a player? No Interactions then
        if (player == null)
        {
            // Without a Character, clicks in the world do nothing. The cursor still updates.
            return;
        }

        // Hit empty space & walk mode is enabled?
        if (collided == null && walkInteraction)
        {
            // Allow articles to be thrown back
            RequestArticle();

            // Move there
            player.Move(mousePos, Direction.IGNORE, false);
        }
        else
        {
            // Check if it's an interactive element
            TangibleElement element = collided != null ? collided.GetComponent<TangibleElement>() : null;
            if (element != null && GameElementInteraction)
            {
                // Cancels any pending walk-then-interact from an earlier click, so only the latest
                // target is acted on.
                StopAllCoroutines();
                switch (element.Data.interactionPoint.direction)
                {
                    /// Distance dependant interactions
                    case Direction.IGNORE:
                    case Direction.DISTANCE:
                        // RequestArticle runs at click time, so the article is released even if
                        // the coroutine never reaches Interact.
                        StartCoroutine(CheckElement(player, element, RequestArticle()));
                        break;
                    /// RectangularDistance dependant interactions
                    case Direction.CLOSE:
                        StartCoroutine(CheckCharacterIsClose(player, element, RequestArticle()));
                        break;
                    /// Exact point interactions
                    default:
                        StartCoroutine(CheckCharacterIsAtPoint(player, element, RequestArticle()));
                        break;
                }
            }
        }
    }

    private IEnumerator CheckElement(Character player, TangibleElement element, Article heldArticle)
    {
        // Wait about 1 frame...
        yield return new WaitForSeconds(0.1f);

        // Face towards the element in case of distance-based interactions
        if (element.Data.interactionPoint.direction == Direction.DISTANCE)
            player.Face(element.transform.position);
        
        // Do the interaction
        element.Interact(heldArticle);
    }

    /// <summary>
    /// Move returns a wait time in seconds. The interaction runs only if the character ends exactly
    /// on the point; otherwise it is dropped.
    /// </summary>
    private IEnumerator CheckCharacterIsAtPoint(Character player, TangibleElement element, Article heldArticle)
    {
        // We will be using this a lot:
        TangibleElementData ted = element.Data;

        // Move the character, then wait for it
        yield return new WaitForSeconds(player.Move(ted.interactionPoint.point, ted.interactionPoint.direction, false));

        // If after waiting we are exactly at the point, proceed to do the interaction
        if (Mathf.Approximately(Vector2.Distance(player.transform.position, ted.interactionPoint.point), 0))
        {
            element.Interact(heldArticle);
        }
    }

    private IEnumerator CheckCharacterIsClose(Character player, TangibleElement element, Article heldArticle)
    {
        // We will be using this a lot:
        TangibleElementData ted = element.Data;

        // Compute the bounding box of the element:
        Vector2 size = new Vector2(
            Mathf.Abs(element.transform.position.x - ted.interactionPoint.point.x),
            Mathf.Abs(element.transform.position.y - ted.interactionPoint.point.y));
        // The rectangle is centred on the element, with half extents taken from the interaction
        // point. Element (0,0) and point (2,1) give corners (-2,-1) to (2,1).
        var bb = new Rect(
            (Vector2)element.transform.position - size,
            size * 2);
        
        // If we are not inside, see which points are close and choose among the "turns".
        if (!bb.Contains(player.transform.position))
        {
            Vector2[] vertices =
            {
                new Vector2(bb.min.x, bb.max.y),
                new Vector2(bb.max.x, bb.max.y),
                new Vector2(bb.max.x, bb.min.y),
                new Vector2(bb.min.x, bb.min.y)
            };

            Vector2 target = Vector2.zero;
            Vector2 nextTarget;
            float dist = float.PositiveInfinity;
            // Each edge runs from vertex i to i+1. WrapIndex makes the last edge join vertex 3
            // back to vertex 0.
            for (int i = 0; i < vertices.Length; i++)
            {
                // Choose the closest vertex (including teleportation!)
                float nextDist = MathTools.ShortestDistance(player.transform.position, vertices[i], vertices[MathTools.WrapIndex(i + 1, vertices.Length)], out nextTarget);
                // The strict comparison keeps the earlier edge on a tie. nextTarget is the point
                // ShortestDistance reports for that edge.
                if (nextDist < dist)
                {
                    // This may happen more than once! The closest wins.
                    dist = nextDist;
                    target = nextTarget;
                }
            }

            // Move to that point. Ignore any directions
            yield return new WaitForSeconds(player.Move(target, Direction.IGNORE, false));

            // Face the element
            player.Face(element.transform.position);

            // If we are there, then call the interactions
            if (Mathf.Approximately(Vector2.Distance(player.transform.position, target), 0))
            {
                element.Interact(heldArticle);
            }
        }
        else
        {
            // Face the element and call its interactions
            player.Face(element.transform.position);
            // Already inside the rectangle, so the interaction runs at once without moving.
            element.Interact(heldArticle);
        }
    }

    /// <summary>
    /// Request the article to be dropped, and put its interaction to true again.
    /// Leaves HeldArticle in null by setting it at the end.
    /// </summary>
    /// <returns>The held article.</returns>
    public Article RequestArticle()
    {
        // Interaction is restored before clearing, because assigning null skips the setter's
        // block.
        if (HeldArticle != null)
        {
            HeldArticle.Data.interactive = true;
        }
        Article held = HeldArticle;
        HeldArticle = null;
        return held;
    }
}
