// The host's loop: registers the scenes, runs frames at a fixed step, takes commands and prints what is seen or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using BRADEVIO.Localizations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the engine host one fixed frame at a time. Start and Execute both run their work inside
/// Capture, so each returns the text that the frames printed instead of writing it directly.
/// </summary>
public class Game
{
    /// <summary>
    /// Each frame advances the engine by one thirtieth of a second. "wait 1" runs Round(1 /
    /// FrameStep) = 30 frames, and "wait 0.5" runs 15.
    /// </summary>
    public const float FrameStep = 1f / 30f;

    /// <summary>
    /// The last scene name printed. It starts null, so the first Step always prints the active
    /// scene.
    /// </summary>
    string scene;
    /// <summary>
    /// The last cursor look printed. A line is printed only when the look changes from one frame to
    /// the next.
    /// </summary>
    string cursor;
    /// <summary>
    /// The visible text of each component as of the previous frame. Step rebuilds this map every
    /// frame, so only text that is new or changed gets printed.
    /// </summary>
    Dictionary<Component, string> shown = new Dictionary<Component, string>();

    /// <summary>True once the game has quit.</summary>
    public bool Over { get; private set; }

    /// <summary>Registers scenes and prefabs and loads Splash; returns what was printed.</summary>
    public string Start()
    {
        // The scene builders are registered before "Splash" is loaded by name. The single Step
        // runs the first frame, so the opening scene, text and cursor lines are part of Start's
        // output.
        return Capture(() =>
        {
            StartScenes.Register();
            Rooms.Register();
            SceneManager.LoadScene("Splash");
            Step();
        });
    }

    /// <summary>Runs one command line; returns what was printed meanwhile.</summary>
    public string Execute(string line)
    {
        return Capture(() =>
        {
            // Splitting drops empty entries, so "  wait   2 " becomes ["wait", "2"]. A blank line,
            // or any line after the game is over, prints nothing.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || Over) return;
            // Some malformed commands throw: a bad number (FormatException), a missing word
            // (IndexOutOfRangeException) or an unknown key name (ArgumentException). These print
            // "? " and the line; any other exception reaches Capture and prints as "error:".
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + line.Trim());
            }
        });
    }

    void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                // The frame count is the seconds divided by FrameStep, rounded. A zero or negative
                // time runs no frames, and the loop stops early once a quit is seen.
                for (int n = (int)Math.Round(Number(w[1]) / FrameStep); n > 0 && !Over; n--) Step();
                break;
            case "click":
                // With three or more words, the second and third words are world x and y, mapped
                // through the camera. Otherwise the second word names an object. The result is
                // null when there is no camera or the object can't be found.
                Vector3? at = w.Length > 2 ? WorldToScreen(new Vector3(Number(w[1]), Number(w[2]))) : ScreenPointOf(w[1]);
                if (at == null)
                {
                    Console.WriteLine("nothing to click: " + w[1]);
                    return;
                }
                // A frame runs with the pointer at its new place before the button goes down.
                EngineHost.SetMousePosition(at.Value);
                Step();
                Press(KeyCode.Mouse0);
                break;
            case "key":
                // The key name is matched ignoring case, so "key escape" gives KeyCode.Escape.
                Press((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                break;
            case "choose":
                var go = GameObject.Find(w[1]);
                var dropdown = go != null ? go.GetComponent<Dropdown>() : null;
                // The dropdown must exist, be interactable and have no hiding ancestor.
                if (dropdown == null || !dropdown.interactable || Hidden(dropdown.transform))
                {
                    Console.WriteLine("nothing to choose: " + w[1]);
                    return;
                }
                dropdown.value = int.Parse(w[2]);
                Step();
                break;
            case "look":
                Look();
                break;
            case "exit":
                Over = true;
                break;
            default:
                Console.WriteLine("? " + string.Join(" ", w));
                break;
        }
    }

    void Press(KeyCode key)
    {
        // The key stays down for one frame and up for the next. Each press therefore takes two
        // frames, and the down and the up are each seen in their own frame.
        EngineHost.SetKey(key, true);
        Step();
        EngineHost.SetKey(key, false);
        Step();
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same whatever the machine's locale is.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Shows at most two decimals, for example (3.333, -2.5) prints as "(3.33, -2.5)".
    /// </summary>
    static string Show(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", v.x, v.y);

    /// <summary>
    /// Prefers the camera held by CameraControl and falls back to Camera.main.
    /// </summary>
    static Camera Camera => CameraControl.mainCamera != null ? CameraControl.mainCamera : Camera.main;

    static Vector3? WorldToScreen(Vector3 world)
    {
        if (Camera == null) return null;
        var screen = Camera.WorldToScreenPoint(world);
        // Depth is dropped, and only the screen x and y are kept as the pointer position.
        return new Vector3(screen.x, screen.y, 0);
    }

    /// <summary>The centre of a named element's collider, or of a named UI object's screen rect.</summary>
    static Vector3? ScreenPointOf(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) return null;
        // A 2D collider anywhere under the object takes precedence. Only an object without one is
        // treated as UI.
        var collider = go.GetComponentInChildren<Collider2D>();
        if (collider != null) return WorldToScreen(collider.bounds.center);
        if (go.transform is RectTransform rect && !Hidden(rect)) return rect.ScreenRect.center;
        return null;
    }

    void Look()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // Players and elements are listed only in scenes that contain a Location.
        if (Object.FindObjectOfType<Location>() == null) return;
        var player = GameElement.Find<Character>();
        if (player != null) Console.WriteLine("player: " + player.name + " at " + Show(player.transform.position));
        foreach (var element in Object.FindObjectsOfType<TangibleElement>())
        {
            // Elements without Data are skipped, because their id and name come from it.
            if (element.Data == null) continue;
            Console.WriteLine("element " + element.Data.id + " \"" + Localization.Get(element.Data.name) + "\" at "
                + Show(element.transform.position) + (element.Data.interactive ? " interactive" : ""));
        }
    }

    /// <summary>Runs one frame and prints what changed on screen.</summary>
    void Step()
    {
        EngineHost.Step(FrameStep);
        var active = SceneManager.GetActiveScene().name;
        // The assignment inside the print updates the stored name, so each scene change prints
        // exactly once.
        if (active != scene) Console.WriteLine("scene: " + (scene = active));

        // A component missing from this frame drops out of the map. If it shows the same text
        // again later, that text prints again.
        var now = new Dictionary<Component, string>();
        foreach (var text in Object.FindObjectsOfType<Text>())
        {
            // A Text counts as seen only when it is enabled, not fully transparent, and not hidden
            // by an ancestor.
            if (text.enabled && text.color.a > 0 && !Hidden(text.transform)) Seen(now, text, text.text);
        }
        foreach (var mesh in Object.FindObjectsOfType<TextMesh>())
        {
            var renderer = mesh.GetComponent<Renderer>();
            // A TextMesh needs an enabled camera, a visible colour, and either an enabled renderer
            // or no renderer at all.
            if (Camera != null && Camera.enabled && mesh.color.a > 0 && (renderer == null || renderer.enabled)) Seen(now, mesh, mesh.text);
        }
        shown = now;

        var texture = Cursor.CurrentTexture;
        // "arrow" means no custom texture is set. "(Clone)" is removed so a copied texture prints
        // under the same name as its source.
        var look = !Cursor.visible ? "hidden" : texture == null ? "arrow" : texture.name.Replace("(Clone)", "");
        if (look != cursor) Console.WriteLine("cursor: " + (cursor = look));

        // The Over check makes the "quit" line print only once.
        if (EngineHost.QuitRequested && !Over)
        {
            Console.WriteLine("quit");
            Over = true;
        }
    }

    void Seen(Dictionary<Component, string> now, Component c, string text)
    {
        // Empty text is neither recorded nor printed.
        if (string.IsNullOrEmpty(text)) return;
        now[c] = text;
        // Rich-text tags (<i>, <size=25>) show as styling, not as text.
        if (!shown.TryGetValue(c, out var before) || before != text) Console.WriteLine(c.name + ": " + Regex.Replace(text, "<[^>]+>", ""));
    }

    /// <summary>Under a disabled Canvas, a transparent CanvasGroup, or the busy dots (shown as the busy cursor).</summary>
    static bool Hidden(Transform t)
    {
        // Walks from the transform up to the root, so any hiding ancestor counts.
        for (; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            var group = t.GetComponent<CanvasGroup>();
            // Anything under NoInputDots counts as hidden, whatever its alpha.
            if ((canvas != null && !canvas.enabled) || (group != null && group.alpha <= 0) || t.GetComponent<NoInputDots>() != null) return true;
        }
        return false;
    }

    static string Capture(Action action)
    {
        // Console output is redirected into a StringWriter for the action. The finally block puts
        // the previous writer back even when the action throws.
        var before = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        catch (Exception e)
        {
            // This runs before the finally block, so the error goes into the captured text.
            Console.WriteLine("error: " + e);
        }
        finally
        {
            Console.SetOut(before);
        }
        return writer.ToString();
    }
}
