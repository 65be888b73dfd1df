/*
 * Value type pairing a current Vector2 position with a target position, both set by its one
 * constructor.
 */
using UnityEngine;

namespace Terraria.Structs
{
    public struct BaseBoundsData
    {
        public Vector2 Position;
        public Vector2 TargetPosition;

        public BaseBoundsData(Vector2 position, Vector2 targetPosition)
        {
            Position = position;
            TargetPosition = targetPosition;
        }
    }
}
