// Stand-in for the FingerGestures plugin (absent): no touch device; finger events are raised only by a test's Simulate calls.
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

    public static void SimulateFingerDown(Vector2 position)
    {
        _fingers.Add(new Finger { Position = position });
        OnFingerDown?.Invoke(_fingers.Count - 1, position);
    }

    public static void SimulateFingerStationary(float elapsedTime)
    {
        OnFingerStationary?.Invoke(_fingers.Count - 1, _fingers[_fingers.Count - 1].Position, elapsedTime);
    }

    public static void SimulateFingerDrag(Vector2 position)
    {
        Finger finger = _fingers[_fingers.Count - 1];
        Vector2 delta = position - finger.Position;
        finger.Position = position;
        OnFingerDragMove?.Invoke(_fingers.Count - 1, position, delta);
    }

    public static void SimulateFingerUp(float timeHeldDown)
    {
        Finger finger = _fingers[_fingers.Count - 1];
        _fingers.RemoveAt(_fingers.Count - 1);
        // After RemoveAt, Count equals the removed finger's former index, which is what gets
        // reported; only the most recent finger can lift here, whereas on a real device any finger
        // can.
        OnFingerUp?.Invoke(_fingers.Count, finger.Position, timeHeldDown);
    }
}
