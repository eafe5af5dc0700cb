/*
 * Shows log output in a text widget, runs typed commands, and keeps a history of them. Awake binds
 * F11 to toggle the console and the up and down arrows to walk the history. It also creates a
 * repeating timer whose ticks call ClearLine, so old lines fade out one per tick, and it hooks the
 * textbox's end-edit event to ExecuteCommand. The LineClearing and LineClearingSpeed setters use
 * that timer, so they need Awake to have run first.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BRADEVIO.InputManagement;
using System.Collections.Generic;

namespace BRADEVIO.UI
{
    public class UIConsole : UIObject
    {
        [SerializeField]
        private bool lineClearing = true;

        private float lineClearingSpeed = 2f;

        public Text textWidget;
        public ScrollRect scrollRect;

        public InputField commandTextbox;

        public CoTimer timer;
        private List<string> previousCommands = new List<string>();

        private int commandIndex = 0;

        /// <summary>
        /// Turning clearing off resets the timer, and turning it on starts it.
        /// </summary>
        public bool LineClearing { get { return lineClearing; } set { lineClearing = value; if (!lineClearing) timer.Reset(); if (lineClearing) timer.Start(); } }

        public float LineClearingSpeed { get { return lineClearingSpeed; }
            set { lineClearingSpeed = value;
                timer.SetTime(time: lineClearingSpeed, restart: true);
                if(lineClearing)
                    timer.Start();
            }
        }

        public override void Awake()
        {
            base.Awake();

            InputManager.RegisterKey("ToggleConsole", KeyCode.F11).OnPressed += () => { Toggle(); };
            InputManager.RegisterKey("PreviousCommand", KeyCode.UpArrow).OnPressed += () => { PreviousCommand(); };
            InputManager.RegisterKey("NextCommand", KeyCode.DownArrow).OnPressed += () => { NextCommand(); };

            timer = new CoTimer(lineClearingSpeed, this, true, 0.1f);
            timer.OnTimer += ClearLine;

            if (gameObject.activeInHierarchy && lineClearing)
                timer.Start();

            textWidget.text = "";

            if(commandTextbox != null)
                commandTextbox.onEndEdit.AddListener(ExecuteCommand);
        }

        private void PreviousCommand()
        {
            if (commandTextbox != null && commandTextbox.IsActive())
            {
                // With three stored commands the index sits at 3 after StoreCommand, so Up gives
                // 2, the newest command. At 0 it stays at 0 and keeps showing the oldest command.
                commandIndex = Mathf.Clamp(commandIndex - 1, 0, previousCommands.Count);

                if (previousCommands.Count > commandIndex)
                {
                    commandTextbox.text = previousCommands[commandIndex];
                    commandTextbox.caretPosition = commandTextbox.text.Length;
                }
            }
        }
        private void NextCommand()
        {
            if (commandTextbox != null && commandTextbox.IsActive())
            {
                // Moving down past the newest command clamps to Count, which fails the bounds
                // check below, so the textbox keeps its current text.
                commandIndex = Mathf.Clamp(commandIndex + 1, 0, previousCommands.Count);
                if (previousCommands.Count > commandIndex)
                {
                    commandTextbox.text = previousCommands[commandIndex];
                    commandTextbox.caretPosition = commandTextbox.text.Length;
                }
            }
        }

        public override void SetState(bool state, bool instant = false)
        {
            base.SetState(state, instant);
            
            if (state)
            {
                if (lineClearing)
                    timer.Start();

                if (commandTextbox != null)
                    commandTextbox.ActivateInputField();
            }
        }

        private void ExecuteCommand(string cmd)
        {
            // This tests the textbox rather than cmd, so empty input is neither executed nor
            // stored in the history.
            if (string.IsNullOrEmpty(commandTextbox.text))
                return;

            CommandCentral.ExecuteCommand(new Command(cmd, ' ', ' '));

            StoreCommand(cmd);

            commandTextbox.text = "";

            commandTextbox.ActivateInputField();
        }

        private void StoreCommand(string cmd)
        {
            previousCommands.Add(cmd);
            // Setting the index one past the end makes the next Up select the command just stored.
            commandIndex = previousCommands.Count;
        }

        public void Log(string log)
        {
            // Each entry is prefixed with a newline, so ClearLine can drop everything up to and
            // including the first newline.
            textWidget.text += "\n" + log;
        }

        private void ClearLine()
        {
            // Each tick removes one line. Tracing "\nA\nB": it becomes "A\nB", then "B", then "",
            // because with no newline left SkipWhile consumes every character.
            if (textWidget.text.Length > 0)
                textWidget.text = new string(textWidget.text.SkipWhile((c) => { return c != '\n'; }).Skip(1).ToArray());
        }

    }
}
