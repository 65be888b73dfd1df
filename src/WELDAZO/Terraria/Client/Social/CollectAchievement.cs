/*
 * Defines how collection-style conditions are matched, along with an achievement that watches
 * items entering the player's backpack. Each constructor picks one CollectType and its data.
 * OnItemChanged checks every added or updated item against that condition; once it is met, it
 * unsubscribes from the backpack and raises StatusChanged. Only the All mode keeps state on disk:
 * the list of items still missing is saved and restored, so a partial collection survives a
 * restart.
 */
using System;
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using Terraria.Enums;
using Utilities;
using Math = System.Math;
using Object = UnityEngine.Object;


namespace WELDAZO.Terraria.Client.Social
{
    /// <summary>
    /// In the shown handlers, Single matches one item, OneOfAll matches any item of a list, and All
    /// requires every item of a list over several events. Origin matches where an item came from,
    /// and Any, used by DigAchievement, counts every destroyed tile.
    /// </summary>
    public enum CollectType : byte
    {
        Single,
        OneOfAll,
        All,
        Origin,
        MaxProgress,
        Any
    }

    public class CollectAchievement : Achievement
    {
        private IPlayerClient _playerClient;
        private ItemId _conditionItem;
        private CollectType _collectType;

        private readonly List<ItemId> _conditionItems = new List<ItemId>();
        private OriginOfItem _originOfItem;

        /// <summary>
        /// Every public constructor chains here, so each instance listens to backpack adds and
        /// updates from the moment it is created.
        /// </summary>
        private CollectAchievement(string consoleId, IPlayerClient playerClient) : base(consoleId)
        {
            _playerClient = playerClient;
            _playerClient.Backpack.ItemAdded += OnItemChanged;
            _playerClient.Backpack.ItemUpdated += OnItemChanged;
        }

        public CollectAchievement(string consoleId, IPlayerClient playerClient, ItemId itemId) : this(consoleId: consoleId, playerClient: playerClient )
        {
            _conditionItem = itemId;
            _collectType = CollectType.Single;
        }

        public CollectAchievement(string consoleId, IPlayerClient playerClient, OriginOfItem origin) : this(consoleId, playerClient)
        {
            _collectType = CollectType.Origin;
            _originOfItem = origin;
        }

        public CollectAchievement(string consoleId, IPlayerClient playerClient, List<ItemId> items, CollectType collectType) : this(consoleId, playerClient)
        {
            // The caller's list instance is kept, and in All mode it shrinks as items arrive.
            _conditionItems = items;
            _collectType = collectType;
            if (_collectType == CollectType.All)
            {
                // A record holds a 4-byte id length and the id bytes, then a 4-byte item count and
                // 2 bytes per item; an 18-item list adds 4 + 36 = 40 bytes after the id. The size
                // comes from the full list, so it becomes an upper bound once items are removed.
                SerializationSize = 4 + System.Text.Encoding.UTF8.GetBytes(Id).Length;
                SerializationSize += 4 + _conditionItems.Count * sizeof(short);
            }
        }

        public override void SetState(bool active)
        {
            base.SetState(active);
            // Deactivation stops item tracking, and setting the state back to active does not
            // resubscribe.
            if (!active)
            {
                _playerClient.Backpack.ItemAdded -= OnItemChanged;
                _playerClient.Backpack.ItemUpdated -= OnItemChanged;
            }
        }
        
        public override bool Serialize(ref byte[] buffer, ref int offset)
        {
            if (_collectType == CollectType.All)
            {
                var isSerialized = base.Serialize(ref buffer, ref offset);
                if (!isSerialized)
                {
                    return false;
                }

                // The list of remaining items follows the id record, with each ItemId stored as a
                // short.
                offset += Utilities.ByteConverter.CopyToByteArray(_conditionItems.Count, buffer, offset);
                foreach (var item in _conditionItems)
                {
                    offset += Utilities.ByteConverter.CopyToByteArray((short) item, buffer, offset);
                }

                return true;
            }
            return false;
        }
        
        public override bool Deserialize(byte[] buffer, ref int offset)
        {
            if (_collectType == CollectType.All)
            {
                var isDeserialized = base.Deserialize(buffer, ref offset);
                if (!isDeserialized)
                {
                    return false;
                }

                var listLength = 0;
                offset += Utilities.ByteConverter.ByteArrayToInt(buffer, offset, ref listLength);
                // The loaded list replaces the current one, which restores the set of items still
                // missing.
                _conditionItems.Clear();
                for (int i = 0; i < listLength; i++)
                {
                    var id = (short)0;
                    offset += Utilities.ByteConverter.ByteArrayToShort(buffer, offset, ref id);
                    _conditionItems.Add((ItemId) id);
                }

                return true;
            }

            return false;
        }

        private void OnItemChanged(Item item, OriginOfItem origin)
        {
            var raiseStatus = false;
            switch (_collectType)
            {
                case CollectType.Single:
                    if (item.ItemId.Equals(_conditionItem))
                    {
                        raiseStatus = true;
                    }

                    break;
                case CollectType.OneOfAll:
                    foreach (var id in _conditionItems)
                    {
                        if (id.Equals(item.ItemId))
                        {
                            raiseStatus = true;
                            break;
                        }
                    }

                    break;
                case CollectType.Origin:
                    if (origin == _originOfItem)
                    {
                        raiseStatus = true;
                    }

                    break;
                case CollectType.All:
                    // All mode consumes the list: each matching item is removed, and the condition
                    // holds once none remain. Items outside the list, or already removed, have no
                    // effect.
                    if (_conditionItems.Contains(item.ItemId))
                    {
                        _conditionItems.Remove(item.ItemId);
                    }

                    if (_conditionItems.Count == 0)
                    {
                        raiseStatus = true;
                    }

                    break;
            }


            if (raiseStatus)
            {
                // Handlers are detached before raising, so the condition is reported only once.
                // RaiseStatusChanged still does nothing if the achievement is inactive.
                _playerClient.Backpack.ItemAdded -= OnItemChanged;
                _playerClient.Backpack.ItemUpdated -= OnItemChanged;
                RaiseStatusChanged();
            }
        }
    }
}
