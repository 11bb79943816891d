/*
 * Wraps Unity's Debug.Log, LogError and LogWarning so that all output is dropped when
 * AppConst.bLog is false. The one-argument forms forward to the two-argument forms with a null
 * context.
 */
using UnityEngine;

public class Debuger {

    public static void Log(object message) {
        if (AppConst.bLog)
            Log(message, null);
    }
    /// <summary>
    /// The context, when given, is the Unity object that the console entry links to.
    /// </summary>
    public static void Log(object message, UnityEngine.Object context) {
        if (AppConst.bLog)
            UnityEngine.Debug.Log(message, context);
    }
    public static void LogError(object message) {
        if (AppConst.bLog)
            LogError(message, null);
    }
    public static void LogError(object message, UnityEngine.Object context) {
        if (AppConst.bLog)
            UnityEngine.Debug.LogError(message, context);
    }
    public static void LogWarning(object message) {
        if (AppConst.bLog)
            LogWarning(message, null);
    }
    public static void LogWarning(object message, UnityEngine.Object context) {
        if (AppConst.bLog)
            UnityEngine.Debug.LogWarning(message, context);
    }
}
