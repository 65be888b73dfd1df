/*
 * Contract for building and destroying the world around a one-axis center, and for growing or
 * trimming it in a player's move direction.
 */
using System;
using Terraria.Entities;
using Terraria.Enums;
using Terraria.Structs;
using WELDAZO.Terraria.WorldDatas;
using Utilities;

namespace Terraria.Generators
{
    public interface IWorldGenerator
    {
        void BuildWorld(Vector1i worldCenter);
        /// <summary>
        /// Takes both the current and the new center, plus a callback for when the rebuild
        /// finishes.
        /// </summary>
        void RebuildForPlayer(Vector1i currentWorldCenter, Vector1i newWorldCenter, Action onComplete);
        void DestroyWorld(Vector1i worldCenter);
        void BuildX(WELDAZO.Terraria.Entities.IPlayer player, MoveDirection moveDirection);
        void DestroyX(WELDAZO.Terraria.Entities.IPlayer player, MoveDirection moveDirection);
    }
}
