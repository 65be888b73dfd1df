/*
 * Tracks achievements driven by tiles the player destroys. Single and OneOfAll modes report once
 * when a matching tile is broken and then detach. Any mode counts every destroyed tile toward
 * Goal, reports growth on a periodic tick, and is the only mode that saves its count.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using Utilities;

namespace WELDAZO.Terraria.Client.Social
{
    public class DigAchievement : Achievement
    {
        private IUnityEvents _unityEvents;
        private IPlayerClient _playerClient;
        private ItemId _conditionItem;
        private CollectType _collectType;
        /// <summary>
        /// Holds the Progress value at the last tick-driven report, so ticks with no new tiles
        /// raise nothing.
        /// </summary>
        private int _lastProgress;

        private readonly List<ItemId> _conditionItems = new List<ItemId>();

        private DigAchievement(string consoleId, IPlayerClient playerClient) : base(consoleId)
        {
            _playerClient = playerClient;
            _playerClient.PlayerController.TileDestroyed += OnTileDestroyed;
        }

        public DigAchievement(string consoleId, IPlayerClient playerClient, ItemId item) : this(consoleId, playerClient)
        {
            _conditionItem = item;
            _collectType = CollectType.Single;
        }

        public DigAchievement(string consoleId, IPlayerClient playerClient, List<ItemId> items, CollectType collectType) : this(consoleId, playerClient)
        {
            _conditionItems = items;
            _collectType = collectType;
        }

        public DigAchievement(string consoleId, IUnityEvents unityEvents, IPlayerClient playerClient, int condition) : this(consoleId, playerClient)
        {
            _unityEvents = unityEvents;
            Goal = condition;
            _collectType = CollectType.Any;
            // The record size is a 4-byte id length, the id bytes, and 4 bytes for Progress.
            SerializationSize = 4 + System.Text.Encoding.UTF8.GetBytes(Id).Length + 4;
            // Only the counting constructor subscribes to ticks, so _unityEvents stays null in the
            // other modes; this is why SetState checks it for null.
            _unityEvents.OnTick += OnTicked;
        }

        public override void SetState(bool active)
        {
            base.SetState(active);
            if (!active)
            {
                _playerClient.PlayerController.TileDestroyed -= OnTileDestroyed;
                if (_unityEvents != null)
                {
                    _unityEvents.OnTick -= OnTicked;
                }
            }
        }

        private void OnTileDestroyed(ItemId itemId)
        {
            var raiseStatus = false;
            switch (_collectType)
            {
                case CollectType.Single:
                    if (_conditionItem.Equals(itemId))
                    {
                        raiseStatus = true;
                    }

                    break;
                case CollectType.OneOfAll:
                    foreach (var id in _conditionItems)
                    {
                        if (id.Equals(itemId))
                        {
                            raiseStatus = true;
                            break;
                        }
                    }

                    break;
                case CollectType.Any:
                    // Counting never raises directly; OnTicked batches the reports. Any mode never
                    // detaches here, so counting continues until SetState(false).
                    Progress++;
                    break;
            }

            if (raiseStatus)
            {
                _playerClient.PlayerController.TileDestroyed -= OnTileDestroyed;
                RaiseStatusChanged();
            }
        }

        public override bool Serialize(ref byte[] buffer, ref int offset)
        {
            if (_collectType == CollectType.Any)
            {
                var isSerialized = base.Serialize(ref buffer, ref offset);
                if (!isSerialized)
                {
                    return false;
                }

                // Progress is written as a 4-byte int after the id record, which matches the
                // SerializationSize set in the counting constructor.
                offset += Utilities.ByteConverter.CopyToByteArray(Progress, buffer, offset);
                return true;
            }
            return false;
        }

        public override bool Deserialize(byte[] buffer, ref int offset)
        {
            if (_collectType == CollectType.Any)
            {
                var isDeserialized = base.Deserialize(buffer, ref offset);
                if (!isDeserialized)
                {
                    return false;
                }

                int tmpProgress = 0;
                offset += Utilities.ByteConverter.ByteArrayToInt(buffer, offset, ref tmpProgress);
                // Restores the count but leaves _lastProgress unchanged, so the next qualifying
                // tick reports the loaded progress if it is larger.
                Progress = tmpProgress;

                return true;
            }
            return false;
        }

        private void OnTicked(long tick)
        {
            // Checks only every 100th tick, such as 100, 200 and 300. At tick 300 with Progress 12
            // and a last report at 9, the status is raised and 12 is recorded.
            if (tick % 100L == 0)
            {
                if (Progress > _lastProgress)
                {
                    RaiseStatusChanged();
                    _lastProgress = Progress;
                }
            }
        }
    }
}
