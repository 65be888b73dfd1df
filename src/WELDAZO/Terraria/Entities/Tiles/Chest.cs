/*
 * Stores items for a placed chest tile as a 36-slot backpack fixed at one world position. Lock and
 * UnLock let one player hold the chest at a time. Every add or remove raises Changed with the
 * chest's position, and the empty default delegate lets it be raised with no subscribers.
 */
namespace WELDAZO.Terraria.Entities.Tiles
{
    using WELDAZO.Terraria.Entities.Inventory;
    using WELDAZO.Terraria.Helpers;
    using WELDAZO.Terraria.Items;
    using Vector2i = global::Utilities.Vector2i;
    using System.Collections.Generic;
    /// <summary>
    /// сундук как плавающий рюкзак
    /// </summary>
    public class Chest : Backpack, ITileEntity
    {
        /// <inheritdoc/>
        public event System.Action<List<Vector2i>> Changed = delegate { };

        /// <summary>
        /// Allocates 36 slots to match Size.
        /// </summary>
        public Chest(Vector2i positions, ItemId itemId)
        {
            WorldPos = positions;
            ItemId = itemId;
            _items = new Item[36];
        }

        /// <inheritdoc/>
        public Vector2i WorldPos { get; }
        public IPlayer InteractPlayer { get; private set; }
        /// <summary>
        /// Id самого сундука
        /// </summary>
        public ItemId ItemId { get; }

        /// <summary>
        /// True while a player holds the chest; set only by Lock and cleared only by UnLock.
        /// </summary>
        private bool _lock;

        public override int Size => 36;

        /// <summary>
        /// Fails while already locked, even for the same player; otherwise records the player as
        /// InteractPlayer and returns true.
        /// </summary>
        public bool Lock(IPlayer player)
        {
            if (_lock)
                return false;
            InteractPlayer = player;
            return (_lock = true);
        }

        /// <summary>
        /// Clears the lock whoever holds it and returns true.
        /// </summary>
        public bool UnLock()
        {
            _lock = false;
            InteractPlayer = null;
            return true;
        }

        /// <summary>
        /// Changed fires after the base add whatever the base returned, and that result is passed
        /// back unchanged.
        /// </summary>
        public override int AddItem(Item item, int count, OriginOfItem origin, int backpackId = -1)
        {
            int returned = base.AddItem(item, count, origin, backpackId);

            Changed(new List<Vector2i>() { WorldPos });

            return returned;
        }

        /// <summary>
        /// Raises Changed after every removal call with a one-element list holding WorldPos.
        /// </summary>
        public override void RemoveItem(Item item, int count, bool considedId)
        {
            base.RemoveItem(item, count, considedId);

            Changed(new List<Vector2i>() { WorldPos });
        }
    }
}
