// Stand-in for UnityEngine.Debug (Unity engine absent): logs to Console.Out and Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object _lock = new object();

        public static void Log(object message) => Write(message?.ToString() ?? "Null", LogType.Log);
        public static void LogWarning(object message) => Write(message?.ToString() ?? "Null", LogType.Warning);
        public static void LogError(object message) => Write(message?.ToString() ?? "Null", LogType.Error);
        public static void LogWarningFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Warning);

        public static void LogException(Exception exception)
        {
            // Unwraps TargetInvocationException layers down to the inner cause, which Unity does
            // not do.
            while (exception is System.Reflection.TargetInvocationException && exception.InnerException != null)
                exception = exception.InnerException;
            Write($"{exception.GetType().Name}: {exception.Message}", LogType.Exception, exception.StackTrace ?? "");
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f)
        {
        }

        /// <summary>
        /// Only exceptions carry a stack trace here; Unity passes one for ordinary log calls too.
        /// </summary>
        private static void Write(string condition, LogType type, string stackTrace = "")
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            lock (_lock)
            {
                Console.Out.WriteLine(prefix + condition + (stackTrace.Length > 0 ? Environment.NewLine + stackTrace : ""));
            }
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
