/*
 * The game's log: passes each message on to the engine's Debug log.
 */
using UnityEngine;

namespace UnityDebugger
{
    public class Debugger
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
