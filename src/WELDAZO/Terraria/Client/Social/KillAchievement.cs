/*
 * Completes on a kill of one given entity kind, or on kills of every kind in a list. Both public
 * constructors run the private one, which subscribes to EntityKilled. The handler detaches itself
 * on success before raising the status change, and SetState(false) detaches it as well. With
 * CollectType.All, each kill removes that kind from the list, and the remaining list is what
 * Serialize writes and Deserialize restores.
 */
using System.Collections.Generic;
using System.Text;
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Utilities;

namespace WELDAZO.Terraria.Client.Social
{
    public class KillAchievement : Achievement
    {
        private IPlayerClient _playerClient;
        private EntityId _conditionId;
        private List<EntityId> _conditionIds;
        private CollectType _collectType;

        private KillAchievement(string consoleId, IPlayerClient playerClient)
            : base(consoleId)
        {
            _playerClient = playerClient;
            _playerClient.PlayerStatsController.EntityKilled += OnEntityKilled;
        }

        public KillAchievement(string consoleId, IPlayerClient playerClient, EntityId entityId)
            : this(consoleId, playerClient)
        {
            _conditionId = entityId;
            _collectType = CollectType.Single;
        }

        public KillAchievement(string consoleId, IPlayerClient playerClient, List<EntityId> entityIds, CollectType collectType)
            : this(consoleId, playerClient)
        {
            // The list is kept by reference and shrinks as kills arrive, so the caller's list
            // shrinks too.
            _conditionIds = entityIds;
            _collectType = collectType;
            if (_collectType == CollectType.All)
            {
                // Reserves 4 bytes plus the id's UTF-8 length, then a 4-byte count and two bytes
                // per entity. For a 15-byte id and 5 entities that is 4+15+4+10 = 33. The size is
                // taken from the full list at construction time.
                SerializationSize = 4 + Encoding.UTF8.GetBytes(Id).Length + 4 + _conditionIds.Count * sizeof(short);
            }
        }

        public override void SetState(bool active)
        {
            base.SetState(active);
            if (!active)
            {
                _playerClient.PlayerStatsController.EntityKilled -= OnEntityKilled;
            }
        }

        public override bool Serialize(ref byte[] buffer, ref int offset)
        {
            // Only All mode has progress to save; Single and any other mode write nothing and
            // return false.
            if (_collectType == CollectType.All)
            {
                var serializedBase = base.Serialize(ref buffer, ref offset);
                if (!serializedBase)
                {
                    return false;
                }

                // The count is written first so Deserialize knows how many shorts follow; each
                // entity id is narrowed to a short.
                offset += ByteConverter.CopyToByteArray(_conditionIds.Count, buffer, offset);

                foreach (var conditionId in _conditionIds)
                {
                    offset += ByteConverter.CopyToByteArray((short)conditionId, buffer, offset);
                }
                return true;
            }
            return false;
        }

        public override bool Deserialize(byte[] buffer, ref int offset)
        {
            if (_collectType == CollectType.All)
            {
                var serializedBase = base.Deserialize(buffer, ref offset);
                if (!serializedBase)
                {
                    return false;
                }

                int count = 0;
                offset += ByteConverter.ByteArrayToInt(buffer, offset, ref count);

                // The saved list replaces the current one rather than being merged into it.
                _conditionIds.Clear();
                for(int i = 0; i < count; i++)
                {
                    short id = 0;
                    offset += ByteConverter.ByteArrayToShort(buffer, offset, ref id);
                    _conditionIds.Add((EntityId)id);
                }
                return true;
            }
            return false;
        }

        private void OnEntityKilled(EntityId entityId)
        {
            var condition = false;
            switch (_collectType)
            {
                case CollectType.Single:
                    if (entityId == _conditionId)
                    {
                        condition = true;
                    }
                    break;
                // A kill of a kind that is not in the list leaves it unchanged, but the empty
                // check still runs on every kill.
                case CollectType.All:
                    if (_conditionIds.Contains(entityId))
                    {
                        _conditionIds.Remove(entityId);
                    }
                    // With five slimes, the kill that removes the fifth distinct kind empties the
                    // list and completes. A list that is already empty, such as one read back with
                    // a zero count, completes on any kill.
                    if (_conditionIds.Count == 0)
                    {
                        condition = true;
                    }
                    break;
            }

            if (condition)
            {
                _playerClient.PlayerStatsController.EntityKilled -= OnEntityKilled;
                RaiseStatusChanged();
            }
        }
    }
}
