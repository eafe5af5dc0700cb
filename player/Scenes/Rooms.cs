// Scenes Opening, StartRoom and WellRoom and the Resources prefabs Thurber, Pickman, Ruby and Armor, built as the
// editor saved them. Entry: Rooms.Register() (once at start, and again after EngineHost.Reset()).
// Positions match src/StreamingAssets/Data/NewGameData.json, which the elements read when their location starts.
using BRADEVIO.Navigation;
using UnityEngine;
using UnityEngine.UI;
using K = SceneKit;

/// <summary>
/// Builders for the room scenes and character prefabs, handed to EngineHost by name.
/// </summary>
public static class Rooms
{
    public static void Register()
    {
        EngineHost.RegisterScene("Opening", BuildOpening);
        EngineHost.RegisterScene("StartRoom", BuildStartRoom);
        EngineHost.RegisterScene("WellRoom", BuildWellRoom);
        // Each pair of a clip name and a number is passed through CharacterPrefab to K.Animator.
        EngineHost.RegisterPrefab(EngineHost.MakePrefab(() => CharacterPrefab<Thurber>("Thurber", ("GrabLamp", 1.5f), ("GrabPhoto", 1.5f), ("Shock", 2f))));
        EngineHost.RegisterPrefab(EngineHost.MakePrefab(() =>
        {
            var go = CharacterPrefab<Pickman>("Pickman", ("Open", 1f), ("Reveal", 2f));
            // The controller set up by K.Animator inside CharacterPrefab is read here, so this
            // must follow that call. The nervous override wraps that controller.
            var controller = go.GetComponent<Animator>().runtimeAnimatorController;
            go.GetComponent<Pickman>().nervousOverride = new AnimatorOverrideController(controller) { name = "PickmanNervous" };
            return go;
        }));
        EngineHost.RegisterPrefab(EngineHost.MakePrefab(() => Element<Ruby>("Ruby", Vector3.zero, new Vector2(0.4f, 0.4f)).gameObject));
        EngineHost.RegisterPrefab(EngineHost.MakePrefab(() => Element<Armor>("Armor", Vector3.zero, new Vector2(1f, 1.5f)).gameObject));
    }

    /// <summary>An element object named by its data id, with its component and a collider on the Interactive layer.</summary>
    static T Element<T>(string id, Vector3 position, Vector2 size, Vector2 offset = default) where T : Component
    {
        // Element objects are root objects. Each one is named by its data id, and its collider is
        // what clicks and Game's ScreenPointOf locate.
        var go = K.Object(id, null, position);
        go.layer = LayerMask.NameToLayer("Interactive");
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.offset = offset;
        // The component T is added last, after the layer and collider, so its Awake already finds
        // both.
        return go.AddComponent<T>();
    }

    static GameObject SpriteObject(string name, Transform parent, Vector3 localPosition = default)
    {
        var go = K.Object(name, parent, localPosition);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static void Marker(string name, float x, float y)
    {
        K.Object(name, null, new Vector3(x, y, 0f));
    }

    /// <summary>The walkable floor: the polygon's points (x, y pairs, counterclockwise) set and baked as in the editor.</summary>
    static void Floor(params float[] xy)
    {
        // Overwrites points the NavMesh2D already has and appends the rest. Sixteen numbers give
        // eight points, and an odd trailing number is ignored.
        var nav = K.Object("Floor").AddComponent<NavMesh2D>();
        for (int i = 0; i < xy.Length / 2; i++)
        {
            var point = new Vector2(xy[2 * i], xy[2 * i + 1]);
            if (i < nav.PointCount)
                nav.SetPoint(i, point);
            else
                nav.AddPoint(i, point);
        }
        // Baking runs once, after all points are in place.
        nav.Bake();
    }

    static GameObject CharacterPrefab<T>(string name, params (string, float)[] clips) where T : Character
    {
        // A 0.8 by 2 box offset up by 1 spans y 0 to 2 above the object's origin, so the origin
        // sits at the bottom edge.
        var character = Element<T>(name, Vector3.zero, new Vector2(0.8f, 2f), new Vector2(0f, 1f));
        character.moveSpeed = 3f;
        K.Animator(character.gameObject, clips);
        character.gameObject.AddComponent<CharacterAnimationController>();
        var sprites = K.Object("Sprites", character.transform);
        // The body and head share the character's layer.
        SpriteObject("Body", sprites.transform, new Vector3(0f, 0.8f)).layer = character.gameObject.layer;
        SpriteObject("Head", sprites.transform, new Vector3(0f, 1.7f)).layer = character.gameObject.layer;
        return character.gameObject;
    }

    static void BuildOpening()
    {
        var opening = K.Object("Opening").AddComponent<Opening>();
        // A fixed object the opening's camera follows, placed 4.3 units below the origin.
        opening.cameraFollowed = K.Object("CameraTarget", null, new Vector3(0f, -4.3f, 0f)).transform;

        var canvas = K.UiRect("OpeningCanvas", null, K.Screen1280);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasGroup>();
        var openingCanvas = canvas.AddComponent<OpeningCanvas>();
        var titleRect = new Rect(240f, 420f, 800f, 180f);
        var title = K.UiRect("Title", canvas.transform, titleRect);
        // The title's CanvasGroup goes to OpeningCanvas, which owns the title's fade.
        openingCanvas.title = title.AddComponent<CanvasGroup>();
        K.Label("TitleText", title.transform, titleRect, "opening_title");
        var startRect = new Rect(440f, 80f, 400f, 100f);
        var start = K.Button("StartButton", canvas.transform, startRect, null, opening.StartGame);
        // The start message is a child of the button and uses the same rect.
        openingCanvas.startGameMessage = K.Label("StartMessage", start.transform, startRect, null);
        var cover = K.UiRect("ScreenCover", canvas.transform, K.Screen1280).AddComponent<Image>();
        // The cover starts fully transparent and is added last, so it draws on top. Turning off
        // its raycast target lets clicks reach StartButton through it.
        cover.color = new Color(1f, 1f, 1f, 0f);
        cover.raycastTarget = false;
        openingCanvas.screenCover = cover;
        opening.openingCanvas = openingCanvas;

        // The box, offset up by 1.2, spans 0 to 2.4 above the narrator's origin. The narrator sits
        // at z 0.5.
        var narrator = Element<Narrator>("Narrator", new Vector3(0f, 3f, 0.5f), new Vector2(1.2f, 2.4f), new Vector2(0f, 1.2f));
        K.Animator(narrator.gameObject);
        var subsCanvas = K.UiRect("NarratorCanvas", narrator.transform, K.Screen1280);
        subsCanvas.AddComponent<Canvas>();
        var subsRect = new Rect(140f, 20f, 1000f, 140f);
        var shown = K.UiRect("NarratorTalk", subsCanvas.transform, subsRect);
        var panel = K.UiRect("NarratorPanel", shown.transform, subsRect);
        panel.AddComponent<Image>().raycastTarget = false;
        narrator.subs = K.Label("NarratorSubs", panel.transform, subsRect, null);
        // NarratorTalk starts inactive, together with the panel and subtitle under it.
        shown.SetActive(false);
    }

    static void BuildStartRoom()
    {
        K.Object("StartRoom").AddComponent<StartRoom>();
        // Eight points describe the floor. Its bottom edge lies at y -3.5, except a raised part
        // reaching -2.9 between x -0.6 and 1.6, and its top edge lies at y -1.4 from x -6.2 to
        // 6.2.
        Floor(-6.2f, -3.5f, -0.6f, -3.5f, -0.2f, -2.9f, 1.2f, -2.9f, 1.6f, -3.5f, 6.2f, -3.5f, 6.2f, -1.4f, -6.2f, -1.4f);
        Element<LookAtEntrance>("Entrance", new Vector3(-5.6f, 0.2f), new Vector2(1.2f, 3.2f));
        Element<LookAtLeak>("Leak", new Vector3(-4.2f, 2.4f), new Vector2(1.4f, 1.2f));
        Element<Receipt>("Receipt", new Vector3(-3f, -0.9f), new Vector2(0.6f, 0.5f));
        Element<Lamp>("Lamp", new Vector3(-1.8f, -0.8f), new Vector2(0.5f, 0.8f));
        Element<LookAtStartRoomMural>("Mural", new Vector3(-0.5f, 1.4f), new Vector2(2.4f, 1.8f));
        Element<Sketches>("Sketches", new Vector3(0.6f, -0.8f), new Vector2(0.8f, 0.6f));
        Element<LookAtArtSupplies>("ArtSupplies", new Vector3(1.9f, 0.6f), new Vector2(1.2f, 0.8f));
        Element<LookAtLectern>("Lectern", new Vector3(3.1f, -0.3f), new Vector2(0.8f, 1.8f));
        Element<PaintingsStack>("PaintingsStack", new Vector3(4.2f, -0.9f), new Vector2(1f, 1.2f));

        // The door's doorId "Door" is the name of WellRoom's door element, and WellRoom's door
        // names "DoorToWell" back. The two ids pair the doors.
        var door = Element<DoorToWell>("DoorToWell", new Vector3(5.6f, -0.2f), new Vector2(1.1f, 3.2f));
        door.gameObject.AddComponent<SpriteRenderer>();
        door.openedDoorSprite = SpriteObject("OpenedDoor", door.transform);
        door.location = "WellRoom";
        door.doorId = "Door";
        door.exitDirection = Direction.RIGHT;
        // The exit point at x 7 lies beyond the floor's right edge at 6.2.
        door.exitPosition = K.Object("ExitPosition", null, new Vector3(7f, -2f, 0f)).transform;
        // Markers are empty objects that carry only a name and a position.
        Marker("ThurberOpenDoorPosition", 3.6f, -2.8f);
    }

    static void BuildWellRoom()
    {
        K.Object("WellRoom").AddComponent<WellRoom>();
        // This floor spans x -17.8 to 17.8. Its raised part, between x 2.6 and 5.4, lies under the
        // Well at x 4.
        Floor(-17.8f, -3.5f, 2.6f, -3.5f, 3f, -2.7f, 5f, -2.7f, 5.4f, -3.5f, 17.8f, -3.5f, 17.8f, -1.5f, -17.8f, -1.5f);
        var door = Element<DoorToEntrance>("Door", new Vector3(16.6f, -0.2f), new Vector2(1.4f, 3.4f));
        door.location = "StartRoom";
        door.doorId = "DoorToWell";
        door.exitDirection = Direction.RIGHT;
        Element<WallLamp>("WallLamp", new Vector3(12.8f, 1.2f), new Vector2(0.8f, 1f));
        Element<PlateCamera>("PlateCamera", new Vector3(7.6f, -0.9f), new Vector2(1f, 1.6f));
        var well = Element<Well>("Well", new Vector3(4f, -3.1f), new Vector2(2.2f, 1.2f));
        well.unbrokenSprite = SpriteObject("Unbroken", well.transform);
        well.brokenSprite = SpriteObject("Broken", well.transform);
        Element<LookAtWellRoomMural>("Mural", new Vector3(0f, 1.3f), new Vector2(3f, 2f));

        // In front of (lower z than) everything in the back half of the cellar.
        var darkness = Element<WellRoomDarkness>("Darkness", new Vector3(-10f, 0f, -1f), new Vector2(16f, 7.2f));
        darkness.fullDarkness = SpriteObject("FullDarkness", darkness.transform);
        // Opaque black.
        darkness.fullDarkness.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
        // The position is local to Darkness, which sits at (-10, 0, -1), so in the world it is
        // (-2.8, -2.5, -1).
        darkness.thurberPosition = K.Object("ThurberPosition", darkness.transform, new Vector3(7.2f, -2.5f, 0f)).transform;
        Element<WitchPainting>("WitchPainting", new Vector3(-4.5f, 0.9f), new Vector2(1.6f, 2f));
        Element<CradlePainting>("CradlePainting", new Vector3(-7f, 0.9f), new Vector2(1.6f, 2f));
        var curtain = Element<Curtain>("Curtain", new Vector3(-12f, 0.9f), new Vector2(3f, 3.4f));
        K.Animator(curtain.gameObject, ("Curtain_idle", 1f), ("Curtain_down", 1f), ("Curtain_fall", 2f));
        // The position is local to the curtain at (-12, 0.9), so in the world it is (-12, -3.0),
        // which is inside the floor band.
        curtain.beholdPosition = K.Object("BeholdPosition", curtain.transform, new Vector3(0f, -3.9f, 0f)).transform;
        // The painting has the curtain's x and y but a higher z (0.2), which puts it behind the
        // curtain.
        Element<FinalPainting>("FinalPainting", new Vector3(-12f, 0.9f, 0.2f), new Vector2(2.8f, 3.2f));
        // At z -0.1 the picture sits just in front of the curtain and the painting.
        Element<Picture>("Picture", new Vector3(-10.9f, -0.5f, -0.1f), new Vector2(0.5f, 0.5f)).gameObject.AddComponent<SpriteRenderer>();
        Element<CementeryPainting>("CementeryPainting", new Vector3(-16f, 0.9f), new Vector2(1.6f, 2f));
        Marker("PickmanPositionDarkness0", -3.6f, -2.8f);
        Marker("PickmanPosition1", -9.6f, -2.3f);
        Marker("PickmanPosition0", 6.2f, -2.9f);
    }
}
