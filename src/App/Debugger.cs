using System;
using UnityEngine;

namespace DordaTra.LCC.App
{
    /// <summary>
    /// The project's log, passed on to the engine's Debug.
    /// </summary>
    public static class Debugger
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Debug.LogException(exception);
        }
    }
}
