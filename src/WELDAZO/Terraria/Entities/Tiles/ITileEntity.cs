/*
 * Contract for an interactive tile. Lock takes an IPlayer and UnLock takes nothing, and both
 * return bool. Changed passes a list of cells.
 */
using System;
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Tiles
{
    public interface ITileEntity
    {
        event Action<List<Vector2i>> Changed;
        Vector2i WorldPos { get; }
        IPlayer InteractPlayer { get; }
        ItemId ItemId { get; }
        bool Lock(IPlayer player);
        bool UnLock();
    }
}
