/*
 * Drives the input manager frame by frame in a hosted engine and checks what its trackers report:
 * key events and hold timing, contexts, the any-key event, axes and the mouse wheel, mouse and
 * touch pointers, pinches and pointer picking. Each test starts a fresh manager through StartInput
 * and registers trackers through InputManager's static members. It then changes the host's keys,
 * mouse or touches and runs frames of Dt seconds before asserting. Key sets a key and runs one
 * frame, so every Key call also advances the timers.
 */
using System;
using System.Collections.Generic;
using BRADEVIO.InputManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Framework
{
    public class InputTests : EngineTest
    {
        /// <summary>
        /// Every frame lasts 0.125 s, so the timings below are multiples of it: four frames make
        /// 0.5 s and eight make 1 s.
        /// </summary>
        const float Dt = 0.125f;

        /// <summary>
        /// Trackers see a change to the host's input only when a frame runs.
        /// </summary>
        static void Frame(int frames = 1)
        {
            Step(frames, Dt);
        }

        /// <summary>
        /// Setting the host key alone changes nothing until a frame runs, so the frame is part of
        /// the call and the asserts after it see that frame's event.
        /// </summary>
        static void Key(KeyCode key, bool held)
        {
            EngineHost.SetKey(key, held);
            Frame();
        }

        static void StartInput()
        {
            // Adding the component starts the manager; the tests reach it only through
            // InputManager's static members afterwards.
            new GameObject("InputManager").AddComponent<InputManager>();
        }

        [Fact]
        public void KeyTrackerReportsPressesAndHolds()
        {
            StartInput();
            KeyTracker jump = InputManager.RegisterKey("Jump", KeyCode.Space);
            var seen = new List<string>();
            jump.OnDown += () => seen.Add("down");
            jump.OnPressed += () => seen.Add("pressed");
            jump.OnHoldStart += () => seen.Add("hold start");
            jump.OnHoldEnd += () => seen.Add("hold end");

            // A press and a release on consecutive frames give Down, then Pressed on the release
            // frame.
            Key(KeyCode.Space, true);
            Assert.Equal(KeyEvent.Down, jump.CurrentEvent);
            Key(KeyCode.Space, false);
            Assert.Equal(KeyEvent.Pressed, jump.CurrentEvent);

            // Held for InputManager.HOLD_DELAY (0.5 s) after the down frame: a hold.
            Key(KeyCode.Space, true);
            // The down frame is at 0 s and three more frames reach 0.375 s, short of the delay, so
            // there is no event; the fourth frame reaches 0.5 s and gives HoldStart.
            Frame(3);
            Assert.Equal(KeyEvent.None, jump.CurrentEvent);
            Frame();
            Assert.Equal(KeyEvent.HoldStart, jump.CurrentEvent);
            // Two frames after HoldStart the event is Hold and HoldedTime is 0.25 s, so the hold
            // time counts from HoldStart, not from the down frame.
            Frame(2);
            Assert.Equal(KeyEvent.Hold, jump.CurrentEvent);
            Assert.Equal(2 * Dt, jump.HoldedTime, 4);
            // The asserted 1.25 equals 0.25 / 2 * 10 for the arguments 0, 10 and 2.
            Assert.Equal(1.25f, jump.GetHoldedTimeMapped(0, 10, 2), 4);
            // Releasing after a hold gives HoldEnd instead of Pressed, and HoldedTime keeps its
            // last value on that frame; one frame later it is back to 0.
            Key(KeyCode.Space, false);
            Assert.Equal(KeyEvent.HoldEnd, jump.CurrentEvent);
            Assert.Equal(2 * Dt, jump.HoldedTime, 4);
            Frame();
            Assert.Equal(0, jump.HoldedTime);

            Assert.Same(jump, InputManager.GetKey("Jump"));
            // The second release fired no pressed handler and no handler is subscribed for Hold,
            // so the list has five entries.
            Assert.Equal(new[] { "down", "pressed", "down", "hold start", "hold end" }, seen);
        }

        [Fact]
        public void ContextsTrackOnlyWhileEnabledAndResetWhenDisabled()
        {
            StartInput();
            // The context is defined with false and stays inactive until EnableContext, so the
            // press below gives no event.
            InputManager.DefineContext("Menu", false);
            KeyTracker open = InputManager.RegisterKey("Menu", "Open", KeyCode.Escape);

            Key(KeyCode.Escape, true);
            Assert.Equal(KeyEvent.None, open.CurrentEvent);
            // The key is released before the context is enabled, so the next press starts from key
            // up.
            Key(KeyCode.Escape, false);

            InputManager.EnableContext("Menu");
            Key(KeyCode.Escape, true);
            Assert.Equal(KeyEvent.Down, open.CurrentEvent);
            // Six frames after the down frame reach 0.75 s, past the 0.5 s delay, so the event has
            // moved through HoldStart to Hold.
            Frame(6);
            Assert.Equal(KeyEvent.Hold, open.CurrentEvent);
            // Disabling resets the tracker at once, with no frame run: the event is None and the
            // hold time is 0, while the tracker stays registered under the same name.
            InputManager.DisableContext("Menu");
            Assert.Equal(KeyEvent.None, open.CurrentEvent);
            Assert.Equal(0, open.HoldedTime);
            Assert.Same(open, InputManager.GetKey("Menu", "Open"));

            // Special contexts get numbered names and start disabled.
            string special = InputManager.DefineSpecialContext();
            Assert.Equal("SpecialContext0", special);
            Assert.Equal("SpecialContext1", InputManager.DefineSpecialContext());
            // The key is held for a frame, but the new special context was never enabled, so its
            // tracker stays at None.
            KeyTracker fire = InputManager.RegisterKey(special, "Fire", KeyCode.F);
            Key(KeyCode.F, true);
            Assert.Equal(KeyEvent.None, fire.CurrentEvent);
        }

        [Fact]
        public void OnAnyFiresWhileAKeyIsHeldAndInputIsEnabled()
        {
            StartInput();
            KeyTracker key = InputManager.RegisterKey("A", KeyCode.A);
            int any = 0;
            // The handler is kept in a variable so the finally block can unsubscribe it; OnAny is
            // static, so a handler left behind would keep counting in later tests.
            Action count = () => any++;
            InputManager.OnAny += count;
            try
            {
                // A frame with no key held does not fire OnAny.
                Frame();
                Assert.Equal(0, any);
                // The down frame and one more frame with A held make two firings, so OnAny fires
                // on each frame a key is held, not only on the press.
                Key(KeyCode.A, true);
                Frame();
                Assert.Equal(2, any);

                // With input disabled, a release and a new press over two frames add no firings
                // and leave the tracker at None.
                InputManager.InputEnabled = false;
                Key(KeyCode.A, false);
                Key(KeyCode.A, true);
                Assert.Equal(2, any);
                Assert.Equal(KeyEvent.None, key.CurrentEvent);
            }
            finally
            {
                InputManager.OnAny -= count;
            }
        }

        [Fact]
        public void AxesFollowTheirKeysAndTheWheel()
        {
            StartInput();
            // In the trace below, the arguments 2 and 4 show as 2 per second away from zero and 4
            // per second back toward it, with the value capped at 1 in size.
            AxisTracker axis = InputManager.RegisterAxis("Default", "Horizontal", 2f, 4f, KeyCode.RightArrow, KeyCode.LeftArrow);
            AxisTracker zoom = InputManager.RegisterMouseWheel("Default", "Zoom", 0.5f, 1f);
            Assert.Same(axis, InputManager.GetAxis("Horizontal"));

            // One frame with right held gives 0 + 2 * 0.125 = 0.25.
            Key(KeyCode.RightArrow, true);
            Assert.Equal(0.25f, axis.Value, 4);
            // Four more frames would make 1.25, but the value stops at 1.
            Frame(4);
            Assert.Equal(1f, axis.Value, 4);
            // On release the value falls by 4 * 0.125 = 0.5, from 1 to 0.5.
            Key(KeyCode.RightArrow, false);
            Assert.Equal(0.5f, axis.Value, 4);
            // Pressing left while the value is still positive moves it at the faster rate, 0.5 -
            // 0.5 = 0; the next frame is on the negative side and moves at 2 per second, to -0.25.
            Key(KeyCode.LeftArrow, true);
            Assert.Equal(0f, axis.Value, 4);
            Frame();
            Assert.Equal(-0.25f, axis.Value, 4);

            // One frame with a scroll of 1 gives 1 * 0.5 = 0.5; the next frame shows 0.375, a fall
            // of 1 * 0.125; a scroll of 5 gives a value capped at 1.
            EngineHost.SetMouseScroll(new Vector2(0, 1));
            Frame();
            Assert.Equal(0.5f, zoom.Value, 4);
            Frame();
            Assert.Equal(0.375f, zoom.Value, 4);
            EngineHost.SetMouseScroll(new Vector2(0, 5));
            Frame();
            Assert.Equal(1f, zoom.Value, 4);
        }

        [Fact]
        public void MousePointerTracksButtonsAndDrags()
        {
            StartInput();
            PointerTracker pointer = InputManager.RegisterPointer();
            // With a mouse present the pointer is a MouseTracker, and registering again returns
            // the same instance.
            Assert.IsType<MouseTracker>(pointer);
            Assert.Same(pointer, InputManager.RegisterPointer());

            // The position is set before the button goes down, so the press is recorded at (100,
            // 100).
            EngineHost.SetMousePosition(new Vector3(100, 100, 0));
            Key(KeyCode.Mouse0, true);
            Assert.Equal(KeyEvent.Down, pointer.Buttons[0].CurrentEvent);
            // A move of about 1.4 px is not a drag, but a move of 10 px from the press point is.
            EngineHost.SetMousePosition(new Vector3(101, 101, 0));
            Frame();
            Assert.False(pointer.Dragging);
            EngineHost.SetMousePosition(new Vector3(110, 100, 0));
            Frame();
            Assert.True(pointer.Dragging);
            // DeltaDrag is the previous position minus the current one: on the first drag frame it
            // is measured from the start (100 - 110 = -10), and afterwards from the last frame
            // (110 - 115 = -5).
            Assert.Equal(new Vector3(100, 100, 0), pointer.StartDragPosition);
            Assert.Equal(new Vector3(-10, 0, 0), pointer.DeltaDrag);
            EngineHost.SetMousePosition(new Vector3(115, 100, 0));
            Frame();
            Assert.Equal(new Vector3(-5, 0, 0), pointer.DeltaDrag);

            // Releasing ends the drag on the same frame and zeroes DeltaDrag, and the release
            // still counts as Pressed.
            Key(KeyCode.Mouse0, false);
            Assert.Equal(KeyEvent.Pressed, pointer.Buttons[0].CurrentEvent);
            Assert.False(pointer.Dragging);
            Assert.Equal(Vector3.zero, pointer.DeltaDrag);
            // Mouse1 maps to the second button tracker.
            Key(KeyCode.Mouse1, true);
            Assert.Equal(KeyEvent.Down, pointer.Buttons[1].CurrentEvent);
        }

        [Fact]
        public void TouchPointerFollowsTheFirstTouch()
        {
            // With no mouse and touch supported, the manager chooses touch pointers; the
            // EventSystem exists before the manager starts.
            EngineHost.SetMousePresent(false);
            EngineHost.SetTouchSupported(true);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            StartInput();
            Assert.Equal(PointerType.Touch, InputManager.PointerType);
            PointerTracker touch = InputManager.RegisterPointer();
            Assert.IsType<TouchPointerTracker>(touch);

            // A touch that begins puts the first button down and moves the position to the touch
            // point.
            EngineHost.SetTouches(new Touch { position = new Vector2(300, 200), phase = TouchPhase.Began });
            Frame();
            Assert.Equal(KeyEvent.Down, touch.Buttons[0].CurrentEvent);
            Assert.Equal(new Vector3(300, 200, 0), touch.GetPosition());

            // A drag, then a second finger: the drag stops and does not jump on when one finger is left.
            EngineHost.SetTouches(new Touch { position = new Vector2(320, 200), phase = TouchPhase.Moved });
            Frame();
            Assert.Equal(new Vector3(-20, 0, 0), touch.DeltaDrag);
            EngineHost.SetTouches(new Touch { position = new Vector2(320, 200) }, new Touch { fingerId = 1, position = new Vector2(500, 200) });
            Frame();
            Assert.False(touch.Dragging);
            Assert.Equal(Vector3.zero, touch.DeltaDrag);
            // The position still follows the remaining finger to (330, 200).
            EngineHost.SetTouches(new Touch { position = new Vector2(330, 200), phase = TouchPhase.Moved });
            Frame();
            Assert.False(touch.Dragging);
            Assert.Equal(Vector3.zero, touch.DeltaDrag);
            Assert.Equal(new Vector3(330, 200, 0), touch.GetPosition());

            // With no touches left the button reports Pressed, and the position keeps the last
            // touch point.
            EngineHost.SetTouches();
            Frame();
            Assert.Equal(KeyEvent.Pressed, touch.Buttons[0].CurrentEvent);
            Assert.Equal(new Vector3(330, 200, 0), touch.GetPosition());
        }

        [Fact]
        public void TouchesThatSimulateTheMouseGetAMousePointer()
        {
            EngineHost.SetMousePresent(false);
            EngineHost.SetTouchSupported(true);
            // The object is inactive while the component is added, so Unity defers the component's
            // Awake until SetActive(true), which comes after the field named
            // simulateMouseWithTouches is set.
            var go = new GameObject("InputManager");
            go.SetActive(false);
            SceneKit.Set(go.AddComponent<InputManager>(), "simulateMouseWithTouches", true);
            go.SetActive(true);

            // With that field set on a touch-only host, the pointer type is SimulatedMouse and the
            // registered pointer is a MouseTracker.
            Assert.Equal(PointerType.SimulatedMouse, InputManager.PointerType);
            Assert.IsType<MouseTracker>(InputManager.RegisterPointer());
        }

        [Fact]
        public void PinchTrackerMeasuresTwoTouchesAsASpecialTracker()
        {
            StartInput();
            // Special trackers are found by context and name, and none exists before registration.
            Assert.Null(InputManager.GetSpecialTracker<PinchTracker>("Default", "Pinch"));
            PinchTracker pinch = InputManager.RegisterSpecialTracker<PinchTracker>("Default", "Pinch");
            Assert.Same(pinch, InputManager.GetSpecialTracker<PinchTracker>("Default", "Pinch"));

            // The fingers move 10 px apart each: from 80 px to 100 px.
            Touch[] spreading =
            {
                new Touch { fingerId = 0, position = new Vector2(100, 100), deltaPosition = new Vector2(-10, 0), phase = TouchPhase.Moved },
                new Touch { fingerId = 1, position = new Vector2(200, 100), deltaPosition = new Vector2(10, 0), phase = TouchPhase.Moved }
            };
            // Delta is the previous distance minus the current one: 80 - 100 = -20.
            EngineHost.SetTouches(spreading);
            Frame();
            Assert.Equal(-20f, pinch.Delta, 3);
            // While two fingers pinch the pointer is turned off; with one finger left, Delta is
            // zeroed and the pointer is turned back on.
            Assert.False(InputManager.PointerEnabled);
            EngineHost.SetTouches(spreading[0]);
            Frame();
            Assert.Equal(0f, pinch.Delta);
            Assert.True(InputManager.PointerEnabled);

            EngineHost.SetTouches(spreading);
            Frame();
            // Disabling the context zeroes Delta and turns the pointer back on without a frame.
            InputManager.DisableContext("Default");
            Assert.Equal(0f, pinch.Delta);
            Assert.True(InputManager.PointerEnabled);
        }

        [Fact]
        public void PointerPicksTwoDimensionalObjectsAndCastsToPlanes()
        {
            // The camera shows 12.8 x 7.2 world units on 1280 x 720 pixels: (840, 460) is the world point (2, 1).
            var camera = new GameObject("Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographicSize = 3.6f;
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // Both boxes sit at world (2, 1); from z -10 the camera reaches Front at z 0 before
            // Back at z 1, and only Back is on the Interactive layer.
            GameObject back = Box("Back", new Vector3(2, 1, 1));
            back.layer = LayerMask.NameToLayer("Interactive");
            GameObject front = Box("Front", new Vector3(2, 1, 0));
            StartInput();
            PointerTracker pointer = InputManager.RegisterPointer();

            EngineHost.SetMousePosition(new Vector3(840, 460, 0));
            Frame();
            // Without a mask the nearer Front is picked, while a mask of Back's layer bit passes
            // over Front.
            Assert.Same(front, pointer.GetPointedObject2D());
            Assert.Same(back, pointer.GetPointedObject2D(Mathf.Infinity, 1 << back.layer));
            // The ray through (840, 460) runs along +z from (2, 1), so it meets the plane z = 3 at
            // (2, 1, 3); a plane with normal Vector3.right through the origin is parallel to that
            // ray, so the cast fails and leaves point at zero.
            Assert.True(pointer.CastToPlane(Vector3.back, new Vector3(0, 0, 3), out Vector3 point));
            Assert.True(Vector3.Distance(new Vector3(2, 1, 3), point) < 0.001f);
            Assert.False(pointer.CastToPlane(Vector3.right, Vector3.zero, out point));
            Assert.Equal(Vector3.zero, point);

            // Screen (100, 100) is world (-5.4, -2.6), away from both boxes.
            EngineHost.SetMousePosition(new Vector3(100, 100, 0));
            Frame();
            Assert.Null(pointer.GetPointedObject2D());

            // UI under the pointer hides the world.
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            // The panel is placed over (840, 460), so the image under the pointer makes the pick
            // return null even above the boxes.
            SceneKit.UiRect("Panel", canvas.transform, new Rect(800, 400, 100, 100)).AddComponent<Image>();
            EngineHost.SetMousePosition(new Vector3(840, 460, 0));
            Frame();
            Assert.Null(pointer.GetPointedObject2D());
        }

        /// <summary>
        /// Unity's default BoxCollider2D is 1 x 1 and centred, so each box covers its own position.
        /// </summary>
        static GameObject Box(string name, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            go.AddComponent<BoxCollider2D>();
            return go;
        }
    }
}
