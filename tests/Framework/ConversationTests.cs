/*
 * Runs a small conversation, Chat, through ConversationControl and checks what the player would
 * see. Each test builds the camera, GameplayControl and ConversationControl objects, starts Chat
 * by type and steps frames. It picks choices by their index among the shown options and then
 * checks the spoken lines, the order of the control's events, the game mode and the input flags.
 * Chat.Said and Chat's stored node visibility are static or shared data, so the constructor
 * empties both before each test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Framework
{
    /// <summary>
    /// Each test gets a fresh engine from EngineTest and then its own Chat log and empty visibility
    /// data.
    /// </summary>
    public class ConversationTests : EngineTest
    {
        /// <summary>hello, then ask (back to the same choices, reveals secret), secret (hidden at first), bye (ends).</summary>
        class Chat : Conversation
        {
            /// <summary>
            /// Static because the test never holds the Chat instance: Initialize&lt;Chat&gt; passes
            /// only the type, so the lines are read back from here.
            /// </summary>
            public static readonly List<string> Said = new List<string>();

            /// <summary>
            /// The third AddOption argument, false, starts "secret" hidden. "ask" connects back to
            /// ROOT_ID, so the root's choices show again after it. "bye" has no connection, and the
            /// first test expects the conversation to end after it.
            /// </summary>
            protected override void Content()
            {
                root.Action = Line("hello");
                root.AddOption("ask", "ask");
                root.AddOption("secret", "secret", false);
                root.AddOption("bye", "bye");
                root["ask"].Action = Ask();
                root["ask"].ConnectWith(ROOT_ID);
                root["secret"].Action = Line("secret");
                root["bye"].Action = Line("bye");
            }

            /// <summary>
            /// Yields once before recording, so a line is logged only after the action has run for
            /// at least a frame. The tests step three frames after each choice for this reason.
            /// </summary>
            IEnumerable Line(string text)
            {
                yield return null;
                Said.Add(text);
            }

            IEnumerable Ask()
            {
                yield return null;
                Said.Add("ask");
                // The second test expects this to store ("secret", "True") in Chat's
                // nodeVisibility. It also expects the option to appear only at the choice after
                // the next one.
                MakeVisible("secret", true);
            }
        }

        /// <summary>
        /// Filled by the static-event handlers that StartControls adds, in the order the events
        /// fire.
        /// </summary>
        readonly List<string> events = new List<string>();

        public ConversationTests()
        {
            Chat.Said.Clear();
            // The second test writes "secret" into this list. If it were not emptied, "secret"
            // would show from the first choice in the next test.
            DataControl.DB.GetConversationData<Chat>().nodeVisibility.Clear();
        }

        /// <summary>
        /// The camera's listener must be child 0, so it is parented before CameraControl is added.
        /// </summary>
        void StartControls()
        {
            // The camera that GameplayControl switches on when input comes back, with its listener as child 0.
            var camera = new GameObject("CameraControl");
            new GameObject("Listener").transform.SetParent(camera.transform);
            camera.AddComponent<CameraControl>();
            new GameObject("GameplayControl").AddComponent<GameplayControl>();
            new GameObject("ConversationControl").AddComponent<ConversationControl>();
            // One frame is stepped after the controls are built and before the test subscribes to
            // the control's static events.
            Step();
            ConversationControl.OnConversationStarted += () => events.Add("started");
            ConversationControl.OnActionEnded += () => events.Add("action");
            ConversationControl.OnConversationEnded += () => events.Add("ended");
        }

        /// <summary>
        /// Ids of the options now shown, in node order, with hidden ones left out.
        /// </summary>
        static List<string> Options => ConversationControl.Instance.Options;

        [Fact]
        public void ConversationRunsItsChoicesAndSwitchesTheGameMode()
        {
            StartControls();

            ConversationControl.Instance.Initialize<Chat>();
            // A second Initialize while Chat runs must not start it again: the events list checked
            // below holds a single "started".
            ConversationControl.Instance.Initialize<Chat>();
            Assert.Equal(GameMode.CONVERSATION, GameplayControl.Instance.GameMode);
            // Walking and element interaction are off as soon as Initialize returns, before any
            // frame runs.
            Assert.False(InputControl.WalkInteraction);
            Assert.False(InputControl.GameElementInteraction);
            Assert.False(InputControl.Interactive);
            // These frames let "hello" run. After that the choices are interactive, and the hidden
            // "secret" is absent.
            Step(3);
            Assert.True(InputControl.Interactive);
            Assert.Equal(new[] { "ask", "bye" }, Options);

            // The shown index 1 is "bye": the hidden "secret" is skipped.
            ConversationControl.Instance.SelectOption(1);
            Step(3);

            Assert.Equal(new[] { "hello", "bye" }, Chat.Said);
            // One "action" for "hello" and one for "bye", then "ended", because "bye" leads
            // nowhere.
            Assert.Equal(new[] { "started", "action", "action", "ended" }, events);
            // Ending the conversation restores ROAMING and turns both interaction flags back on.
            Assert.Equal(GameMode.ROAMING, GameplayControl.Instance.GameMode);
            Assert.True(InputControl.WalkInteraction);
            Assert.True(InputControl.GameElementInteraction);
        }

        [Fact]
        public void NodesMadeVisibleShowFromTheNextChoiceAndAreKeptInTheData()
        {
            StartControls();
            ConversationControl.Instance.Initialize<Chat>();
            Step(3);

            // Index 0 is "ask". Its action makes "secret" visible.
            ConversationControl.Instance.SelectOption(0);
            Step(3);
            // "secret" is still missing at the first choice after it is made visible.
            Assert.Equal(new[] { "ask", "bye" }, Options);
            // The visibility is kept as a string pair, with the bool written as "True".
            StringPair kept = Assert.Single(DataControl.DB.GetConversationData<Chat>().nodeVisibility);
            Assert.Equal(("secret", "True"), (kept.Key, kept.Value));

            // "ask" connects back to the root's choices, now with "secret".
            ConversationControl.Instance.SelectOption(0);
            Step(3);
            Assert.Equal(new[] { "ask", "secret", "bye" }, Options);
            // With "secret" now shown, index 1 is "secret" and no longer "bye".
            ConversationControl.Instance.SelectOption(1);
            Step(3);
            // Each pick of "ask" adds another "ask" line.
            Assert.Equal(new[] { "hello", "ask", "ask", "secret" }, Chat.Said);

            // A new control builds the conversation again from the kept data.
            Object.DestroyImmediate(ConversationControl.Instance.gameObject);
            // The rebuilt conversation reads the kept visibility, so "secret" shows at its very
            // first choice.
            new GameObject("ConversationControl").AddComponent<ConversationControl>();
            ConversationControl.Instance.Initialize<Chat>();
            Step(3);
            Assert.Equal(new[] { "ask", "secret", "bye" }, Options);
        }
    }
}
