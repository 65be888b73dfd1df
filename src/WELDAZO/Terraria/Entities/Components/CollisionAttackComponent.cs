/*
 * Gives a hostile entity contact attacks against players. It keeps one record per player holding
 * the time of that player's last hit. Each CheckCollisionAndAttack call hits every living player
 * whose bounds overlap the entity's, at most once per second per player. The records are built
 * from the world's player list and grow through the PlayerAdded event while subscribed.
 */
using System.Linq;
using WELDAZO.Terraria.Entities.Controllers;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Components
{
    public class CollisionAttackComponent
    {
        private const float IntersectCooldownDuration = 1f;

        private IMainInstance _mainInstance;
        
        private readonly HostileEntity _entity;
        
        private Collision[] _collisions;
        
        public CollisionAttackComponent(IMainInstance mainInstance, HostileEntity entity)
        {
            _mainInstance = mainInstance;
            _entity = entity;
            InitializePlayers();
            _mainInstance.World.PlayerAdded += OnPlayerAdded;
        }

        public void Enable()
        {
            InitializePlayers();
            _mainInstance.World.PlayerAdded += OnPlayerAdded;
        }

        public void Disable()
        {
            _mainInstance.World.PlayerAdded -= OnPlayerAdded;
        }

        public bool CanAttack(ILivingCreature target)
        {
            return target.StatsController.IsAlive && _entity.Bounds.Intersects(target.Bounds);
        }

        public void CheckCollisionAndAttack()
        {
            for (int i = 0; i < _collisions.Length; i++)
            {
                // Cooldown check: with a last hit at 3.0, a call at 3.5 (0.5 elapsed) is skipped,
                // and one at 4.1 attacks. A fresh record with time 0 can hit once Time.time passes
                // 1.
                if (Time.time - _collisions[i].CollisionTime > IntersectCooldownDuration && CanAttack(_collisions[i].Player))
                {
                    _entity.CollissionAttack(_collisions[i].Player);
                    // Collision is a struct, so assigning through the array index updates the
                    // stored record rather than a copy.
                    _collisions[i].CollisionTime = Time.time;
                }
            }
        }

        private void InitializePlayers()
        {
            // Rebuilding resets every player's cooldown to zero.
            _collisions = _mainInstance.World.Players.Select(creature => new Collision
            {
                Player = creature,
                CollisionTime = 0
            }).ToArray();
        }

        private void OnPlayerAdded(IPlayer player)
        {
            // A player already tracked is skipped, so each player keeps a single cooldown record.
            if (_collisions.Select(c => c.Player).Contains(player))
            {
                return;
            }

            int index = _collisions.Length;
            // Resize moves the records into an array one slot longer, and the next statement fills
            // the new last slot.
            System.Array.Resize(ref _collisions, index + 1);
            
            _collisions[index] = new Collision()
            {
                Player = player,
                CollisionTime = 0
            };
        }

        private struct Collision
        {
            public ILivingCreature Player;
            public float CollisionTime;
        }
    }
}
