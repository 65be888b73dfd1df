// Stand-in for small UnityEngine utilities (Unity engine absent): RectTransformUtility, RectOffset, GUI, ScreenCapture, WWW.
using System;
using System.IO;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) =>
            rect != null && rect.rect.Contains(screenPoint - (Vector2)rect.position);

        /// <summary>
        /// Always true and ignores cam; Unity returns false when the point cannot reach the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = (Vector2)rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;

        public static void Label(Rect position, string text)
        {
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) =>
            Debug.LogWarning("CaptureScreenshot: no renderer in the stand-in, nothing written to " + filename);
    }

    public class WWW
    {
        /// <summary>
        /// Reads a local file synchronously and fails any network URL, where Unity's WWW fetches
        /// both asynchronously.
        /// </summary>
        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url.Contains("://") ? null : url;
            if (path == null)
                error = "Cannot connect to destination host (no network in the stand-in)";
            else if (!File.Exists(path))
                error = "Couldn't open file " + path;
            else
                bytes = File.ReadAllBytes(path);
        }

        public string error { get; }
        public byte[] bytes { get; } = Array.Empty<byte>();
        public bool isDone => true;
    }
}
