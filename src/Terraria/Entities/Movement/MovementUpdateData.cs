/*
 * Mutable bundle of position, rotation and input values that is passed to a creature controller's
 * Move.
 */
using UnityEngine;

namespace Terraria.Entities.Movement
{
    public class MovementUpdateData
    {
        public Vector2 Position = new Vector2();
        public Quaternion Rotation = new Quaternion();
        public float HorizontalInput;
        public float VerticalInput;
        public bool IsControlledVerticalInput;
    }
}
