/*
 * Contract for joystick and touch input. Init takes two ETCJoystick instances, one for movement
 * and one for digging, and the two Setup methods set each one's type and visibility. Events pass
 * Vector2 positions, with a float where one is declared.
 */
using System;
using WELDAZO.Terraria.Client;
using UnityEngine;

namespace WELDAZO.Terraria.Input
{
    public interface IInput
    {
        event Action<Vector2> Move;
        event Action<Vector2> Click;
        event Action<Vector2> Release;
        event Action<Vector2, float> LongClick;
        event Action<Vector2, float> DigJoystick;
        event Action<float, bool> PinchZoomed; // scale, autoZoomDisable
        
        void Init(ETCJoystick movementJoystick, ETCJoystick digJoystick);
        bool Enabled { get; }
        void Enable();
        void Disable();
        void SetupMovementJoystick(ETCJoystick.JoystickType type, bool visible);
        void SetupDigJoystick(ETCJoystick.JoystickType type, bool visible);
    }
}
