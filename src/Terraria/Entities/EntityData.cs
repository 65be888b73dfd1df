/*
 * Serializable holder for an entity's 2D world position.
 */
using System;
using Terraria.Entities.Movement;
using Utilities;

namespace Terraria.Entities
{
    [Serializable]
    public class EntityData
    {
        public UnityEngine.Vector2 Position;
    }
}
