using System;
using System.Collections.Generic;
using UnityEngine;

namespace BRADEVIO
{
    /// <summary>
    /// Runs commands by the handler registered under their name.
    /// </summary>
    public static class CommandCentral
    {
        private static readonly Dictionary<string, Action<Command>> handlers = new Dictionary<string, Action<Command>>();

        /// <summary>
        /// Registers the handler of a command name (replacing any earlier one).
        /// </summary>
        public static void RegisterCommand(string name, Action<Command> handler)
        {
            handlers[name] = handler;
        }

        /// <summary>
        /// Runs the handler registered under the command's name.
        /// </summary>
        public static void ExecuteCommand(Command command)
        {
            Action<Command> handler;
            if (handlers.TryGetValue(command.Name, out handler))
            {
                handler(command);
            }
            else
            {
                Debug.LogWarning("Unknown command: " + command.Name);
            }
        }
    }
}
