// Stand-in for the FingerGestures plugin (absent): no touch device, so no finger events are raised.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);

    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);

    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);

    public delegate void FingerStationaryEventHandler(int fingerIndex, Vector2 fingerPos, float elapsedTime);

    public class Finger
    {
        public Vector2 Position { get; set; }
    }

    private static readonly List<Finger> _fingers = new List<Finger>();

    public static event FingerDownEventHandler OnFingerDown;
    public static event FingerUpEventHandler OnFingerUp;
    public static event FingerDragMoveEventHandler OnFingerDragMove;
    public static event FingerStationaryEventHandler OnFingerStationary;

    public static IList<Finger> Touches => _fingers;

    public static Finger GetFinger(int index) => index >= 0 && index < _fingers.Count ? _fingers[index] : null;
}
