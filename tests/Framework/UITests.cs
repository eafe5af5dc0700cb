/*
 * Exercises the UI layer on a hosted engine. Each test builds its components with Make, which
 * fills serialized fields while the GameObject is still inactive so that Awake sees them. The
 * tests then drive the components by calling their methods, invoking button and input-field
 * events, or holding keys across engine steps with Press. Assertions read back active states,
 * animator parameters, texts and bound values. The tests share static state such as UIManager's
 * name lookup, InputManager.InputEnabled, Time.timeScale and the current culture, so the test that
 * changes the culture restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BRADEVIO;
using BRADEVIO.InputManagement;
using BRADEVIO.Internal;
using BRADEVIO.Serialization;
using BRADEVIO.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// Step, Step(n) and StepUntil are inherited from EngineTest and advance the engine between
    /// actions and assertions.
    /// </summary>
    public class UITests : EngineTest
    {
        /// <summary>
        /// Binding target for the widget test. It has bool, int and float fields and a string
        /// auto-property, so binders are tried on fields and on a property. The initial values are
        /// what the widgets must show after their first step.
        /// </summary>
        class Settings : MonoBehaviour
        {
            public bool music = true;
            public int volume = 3;
            public float gamma = 1.5f;
            public string Title { get; set; } = "Pickman";
        }

        /// <summary>A component whose serialized fields are set (as in the inspector) before it awakes.</summary>
        static T Make<T>(string name, Action<T> inspector = null) where T : Component
        {
            var go = new GameObject(name);
            // A component added to an inactive GameObject does not run Awake until the object is
            // activated, so the callback below can set fields that Awake reads, such as register
            // and hideOnAwake.
            go.SetActive(false);
            T component = go.AddComponent<T>();
            // With no callback the component awakes with its default field values.
            inspector?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// Holds the key for one engine step and releases it for the next, so each call counts as
        /// one press to code that polls keys every frame; the console test relies on this for the
        /// arrow keys and F11.
        /// </summary>
        static void Press(KeyCode key)
        {
            EngineHost.SetKey(key, true);
            Step();
            EngineHost.SetKey(key, false);
            Step();
        }

        [Fact]
        public void UIObjectsShowAndHideByNameAndHideOnTheAnimationEvent()
        {
            UIObject popup = Make<UIObject>("UITests.Popup", o =>
            {
                o.gameObject.AddComponent<Animator>();
                o.gameObject.AddComponent<AnimationEventListener>();
                // register makes the popup add itself to UIManager under its GameObject name; both
                // GetObject overloads below expect to find it there.
                SceneKit.Set(o, "register", true);
            });
            var events = popup.GetComponent<AnimationEventListener>();
            Assert.Same(popup, UIManager.GetObject("UITests.Popup"));
            Assert.Same(popup, UIManager.GetObject<UIObject>("UITests.Popup"));

            UIManager.HideObject("UITests.Popup");
            // Because the popup has an Animator, hiding only sets the Hide parameter, and the
            // object stays active until the OnHide animation event arrives.
            Assert.True(popup.GetComponent<Animator>().GetBool("Hide"));
            // An OnShow event leaves the popup active; only OnHide deactivates it.
            events.RaiseEvent("OnShow");
            Assert.True(popup.gameObject.activeSelf);
            events.RaiseEvent("OnHide");
            Assert.False(popup.gameObject.activeSelf);

            UIManager.ShowObject("UITests.Popup");
            Assert.True(popup.gameObject.activeSelf);
            Assert.True(popup.GetComponent<Animator>().GetBool("Show"));
            // Toggle on a shown popup hides it through the animator as well, so it is deactivated
            // only once OnHide is raised.
            popup.Toggle();
            events.RaiseEvent("OnHide");
            Assert.False(popup.gameObject.activeSelf);
            UIManager.SetObjectState("UITests.Popup", true);
            Assert.True(popup.gameObject.activeSelf);
            // Hide(true) deactivates the object at once, without waiting for an animation event.
            popup.Hide(true);
            Assert.False(popup.gameObject.activeSelf);

            // hideOnAwake deactivates the object as it awakes; register is not set, so the name
            // lookup returns null.
            UIObject hidden = Make<UIObject>("Hidden", o => SceneKit.Set(o, "hideOnAwake", true));
            Assert.False(hidden.gameObject.activeSelf);
            Assert.Null(UIManager.GetObject("Hidden"));

            // A reloaded scene registers its object under the same name again.
            UIObject reloaded = Make<UIObject>("UITests.Popup", o => SceneKit.Set(o, "register", true));
            Assert.Same(reloaded, UIManager.GetObject("UITests.Popup"));
        }

        [Fact]
        public void PanelShowsOneChildAtATime()
        {
            UIObject a = Make<UIObject>("A"), b = Make<UIObject>("B"), c = Make<UIObject>("C");
            // currentObject is set before Awake, making A the child that the panel falls back to.
            UIObjectPanel panel = Make<UIObjectPanel>("Panel", p => SceneKit.Set(p, "currentObject", a));
            // AddUIObject reparents each child under the panel, as checked for C below.
            panel.AddUIObject(a);
            panel.AddUIObject(b);
            panel.AddUIObject(c);
            // Concatenates the names of the active children in A, B, C order; "A" means only A is
            // shown.
            Func<string> shown = () => string.Concat(new[] { a, b, c }.Where(o => o.gameObject.activeSelf).Select(o => o.name));

            Assert.Same(panel.transform, c.transform.parent);
            Assert.Equal("A", shown());
            // Showing a child by name hides the others, so only C stays active.
            panel.SetChildState("C", true);
            Assert.Equal("C", shown());
            // Index 1 is B, because indexes follow the order in which the children were added.
            panel.SetChildState(1, true);
            Assert.Equal("B", shown());
            // Hiding the shown child brings back the current object A instead of leaving no child
            // shown.
            panel.SetChildState("B", false);
            Assert.Equal("A", shown());

            Assert.Same(b, panel.GetObject("B"));
            Assert.Same(c, panel.GetObject<UIObject>(2));
            // The removed child is gone only after a step. Unity's overloaded == then reports b as
            // null, and C moves down from index 2 to index 1.
            panel.RemoveUIObject("B");
            Step();
            Assert.True(b == null);
            Assert.Same(c, panel.GetObject(1));

            // Without a current object set in the inspector, the first child added is the current one.
            UIObject d = Make<UIObject>("D"), e = Make<UIObject>("E");
            UIObjectPanel added = Make<UIObjectPanel>("Added");
            added.AddUIObject(d);
            added.AddUIObject(e);
            added.SetChildState("E", true);
            Assert.Equal((false, true), (d.gameObject.activeSelf, e.gameObject.activeSelf));
        }

        [Fact]
        public void DialogButtonsCallBackAndCloseWhileInputAndTimeAreHeld()
        {
            // The prefab is a Button with a child Text, which is where the label given to
            // AddButton shows up in the assertion below.
            GameObject buttonPrefab = EngineHost.MakePrefab(() =>
            {
                var go = new GameObject("Button");
                go.AddComponent<Button>();
                new GameObject("Label").AddComponent<Text>().transform.SetParent(go.transform);
                return go;
            });
            Text title = new GameObject("Title").AddComponent<Text>();
            Transform buttons = new GameObject("Buttons").transform;
            new GameObject("InputManager").AddComponent<InputManager>();
            UIDialog dialog = Make<UIDialog>("Dialog", d =>
            {
                SceneKit.Set(d, "dialogTitle", title);
                SceneKit.Set(d, "buttonsLayout", buttons);
                SceneKit.Set(d, "buttonPrefab", buttonPrefab);
                // The dialog sets time to 0.5 while it is open, and closing it brings the scale
                // back to 1.
                SceneKit.Set(d, "worldTimeOnShow", 0.5f);
            });
            string picked = null;

            dialog.Title = "Quit?";
            dialog.AddButton("Yes", () => picked = "yes");
            // With false as its last argument, this button runs its callback but keeps the dialog
            // open, as the click on More shows.
            dialog.AddButton("More", () => picked = "more", null, false);
            // Showing the dialog disables InputManager input and sets the time scale; the
            // InputManager created above exists for this.
            dialog.Show();

            Assert.Equal("Quit?", title.text);
            Assert.False(InputManager.InputEnabled);
            Assert.Equal(0.5f, Time.timeScale);
            Assert.Equal("Yes", buttons.GetChild(0).GetComponentInChildren<Text>().text);
            // Buttons become children of buttonsLayout in the order they were added, so index 1 is
            // More and index 0 is Yes.
            buttons.GetChild(1).GetComponent<Button>().onClick.Invoke();
            Assert.Equal("more", picked);
            Assert.True(dialog.gameObject.activeSelf);
            // Yes was added without the last argument, so its click runs the callback, hides the
            // dialog and restores input and a time scale of 1.
            buttons.GetChild(0).GetComponent<Button>().onClick.Invoke();
            Assert.Equal("yes", picked);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.True(InputManager.InputEnabled);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void ConsoleRunsTypedCommandsKeepsTheirHistoryAndClearsLines()
        {
            Text lines = new GameObject("Lines").AddComponent<Text>();
            InputField field = new GameObject("Field").AddComponent<InputField>();
            new GameObject("InputManager").AddComponent<InputManager>();
            UIConsole console = Make<UIConsole>("Console", c =>
            {
                // Both widgets are set before the console awakes, so it already has its text
                // output and its command box when Awake runs.
                c.textWidget = lines;
                c.commandTextbox = field;
            });
            var said = new List<string>();
            // The handler joins the parsed parameters with commas: "say hello world" gives
            // "hello,world", so the command word is split off and the rest is split at spaces.
            CommandCentral.RegisterCommand("say", command => said.Add(string.Join(",", command.Parameters)));

            foreach (string typed in new[] { "say hello world", "say again" })
            {
                field.text = typed;
                // Raising onEndEdit stands for a finished entry; the console runs the text as a
                // command and then empties the field.
                field.onEndEdit.Invoke(typed);
            }
            Assert.Equal(new[] { "hello,world", "again" }, said);
            Assert.Equal("", field.text);

            var history = new List<string>();
            // Up moves back from the newest entry and stops at the oldest, and Down moves forward
            // and stops at the newest. Traced over the two commands: say again, say hello world,
            // still say hello world, say again, still say again.
            foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow })
            {
                Press(key);
                history.Add(field.text);
            }
            Assert.Equal(new[] { "say again", "say hello world", "say hello world", "say again", "say again" }, history);

            // F11 toggles the console's GameObject off and on.
            Press(KeyCode.F11);
            Assert.False(console.gameObject.activeSelf);
            Press(KeyCode.F11);
            Assert.True(console.gameObject.activeSelf);

            // Every 2 seconds the oldest line goes.
            console.Log("one");
            console.Log("two");
            Step(10);
            // After ten steps the text starts with an empty line ahead of the two logged lines.
            // Removals then drop that empty line first and "one" next, as the two waits below
            // expect.
            Assert.Equal("\none\ntwo", lines.text);
            Assert.True(StepUntil(() => lines.text == "one\ntwo", 40, 0.1f));
            Assert.True(StepUntil(() => lines.text == "two", 40, 0.1f));
        }

        [Fact]
        public void WidgetPanelsLayOutTheirWidgets()
        {
            // A layout of Grid set before Awake makes the panel add a GridLayoutGroup.
            UIWidgetPanel panel = Make<UIWidgetPanel>("Grid", p => SceneKit.Set(p, "layout", LayoutMode.Grid));
            Assert.NotNull(panel.GetComponent<GridLayoutGroup>());
            // SetLayout swaps the layout group, but the old group is gone only after a step, so
            // the null check comes after Step.
            panel.SetLayout(LayoutMode.Vertical);
            Step();
            Assert.True(panel.GetComponent<GridLayoutGroup>() == null);
            Assert.NotNull(panel.GetComponent<VerticalLayoutGroup>());

            // A panel that already has a LayoutGroup keeps it and adds no grid, even with its
            // layout set to Grid.
            UIWidgetPanel kept = Make<UIWidgetPanel>("Kept", p =>
            {
                p.gameObject.AddComponent<HorizontalLayoutGroup>();
                SceneKit.Set(p, "layout", LayoutMode.Grid);
            });
            Assert.True(kept.GetComponent<GridLayoutGroup>() == null);
            // With no layout set, the panel adds no LayoutGroup of any kind.
            Assert.True(Make<UIWidgetPanel>("Plain").GetComponent<LayoutGroup>() == null);
        }

        [Fact]
        public void WidgetsShowTheirBoundMembersAndWriteBackWhatIsEdited()
        {
            Settings settings = new GameObject("Settings").AddComponent<Settings>();
            // Each binder names one member of settings; the text widget binds the Title property,
            // and the other widgets bind fields.
            Func<string, PropertyBinder> bind = member => new PropertyBinder { target = settings, memberName = member };
            Text title = Make<UITextWidget>("Title", w => SceneKit.Set(w, "binder", bind("Title"))).GetComponent<Text>();
            Toggle music = Make<UIToggleWidget>("Music", w => SceneKit.Set(w, "binder", bind("music"))).GetComponent<Toggle>();
            InputField volume = Make<UITextFieldWidget>("Volume", w =>
            {
                SceneKit.Set(w, "binder", bind("volume"));
                SceneKit.Set(w, "canBeEmpty", false);
                w.GetComponent<InputField>().contentType = InputField.ContentType.IntegerNumber;
            }).GetComponent<InputField>();
            Step();
            Assert.Equal(("Pickman", true, "3"), (title.text, music.isOn, volume.text));

            // Settings raises no change notification, so the new values reach the widgets only
            // when they read the members again, which happens during the Step below.
            settings.Title = "Thurber";
            settings.volume = 5;
            Step();
            Assert.Equal(("Thurber", "5"), (title.text, volume.text));

            music.isOn = false;
            // onEndEdit finishes the entry, and the widget parses "7" into the int field volume.
            volume.text = "7";
            volume.onEndEdit.Invoke("7");
            Step(2);
            Assert.Equal((false, 7), (settings.music, settings.volume));
            Assert.Equal("7", volume.text);
            settings.music = true;
            Step();
            Assert.True(music.isOn);

            // canBeEmpty is false, so an empty entry is refused and the field shows the bound 7
            // again, leaving settings unchanged.
            volume.text = "";
            volume.onEndEdit.Invoke("");
            Assert.Equal("7", volume.text);
            Assert.Equal(7, settings.volume);
            // A lone minus sign does not parse as an integer, so it is reverted to 7 in the same
            // way.
            volume.text = "-";
            volume.onEndEdit.Invoke("-");
            Assert.Equal("7", volume.text);
            Assert.Equal(7, settings.volume);

            // An unset string shows as empty.
            settings.Title = null;
            Step();
            Assert.Equal("", title.text);
            settings.Title = "Pickman";
            Step();
            Assert.Equal("Pickman", title.text);

            // Decimals are written with a dot whatever the machine's culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // German formatting uses a comma as the decimal separator, so "1.5" shown and 2.25
                // parsed from text show that the widget converts numbers independently of the
                // current culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                InputField gamma = Make<UITextFieldWidget>("Gamma", w =>
                {
                    SceneKit.Set(w, "binder", bind("gamma"));
                    w.GetComponent<InputField>().contentType = InputField.ContentType.DecimalNumber;
                }).GetComponent<InputField>();
                Step();
                Assert.Equal("1.5", gamma.text);
                gamma.text = "2.25";
                gamma.onEndEdit.Invoke("2.25");
                Assert.Equal(2.25f, settings.gamma);
            }
            finally
            {
                // Restores the culture so that later tests run under the machine's own settings.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
