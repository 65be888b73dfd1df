// Stand-in for the Easy Touch Controls joystick (absent): axes stay 0 unless a test sets them; events fire when invoked.
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class ETCJoystick : MonoBehaviour
{
    public enum JoystickType
    {
        Dynamic,
        Static
    }

    public ETCAxis axisX { get; } = new ETCAxis();
    public ETCAxis axisY { get; } = new ETCAxis();
    public JoystickType joystickType { get; set; }
    public bool visible { get; set; } = true;
    public RectTransform userArea => transform as RectTransform;
    public UnityEvent onMoveStart { get; } = new UnityEvent();
    public UnityEvent<Vector2> onMove { get; } = new UnityEvent<Vector2>();
    public UnityEvent onTouchUp { get; } = new UnityEvent();
}

public class ETCAxis
{
    public float axisValue { get; set; }
}
