/*
 * Flying boss that keeps track of its strategy's current target and listens for that target's
 * damage events, so it can drop the target when the target dies. Subclasses supply the strategy
 * through CreateStrategy. It must return a non-null strategy, because GetStrategy subscribes to it
 * at once. AbandonTarget unsubscribes and clears the tracked target.
 */
using WELDAZO.Terraria.Client;
using Terraria.Enums;
using WELDAZO.Terraria.Entities.Strategies;
using UnityEngine;
using Utilities;
using Terraria.Entities;
using WELDAZO.Terraria.Entities.Components;

namespace WELDAZO.Terraria.Entities
{
    public class HostileFlyingBoss : HostileBoss
    {
        private ILivingCreature _target;

        protected override ICreatureActionStrategy GetStrategy()
        {
            var strategy = CreateStrategy();
            strategy.TargetChanged += OnTargetChanged;
            // A strategy may already have a target when it is created, so tracking starts at once.
            if (strategy.Target != null) { OnTargetChanged(strategy.Target, true); }
            return strategy;
        }

        protected virtual ICreatureActionStrategy CreateStrategy() => null;

        private void OnTargetChanged(ILivingCreature target, bool found)
        {
            if (found)
            {
                // The previous target is unsubscribed first so that the handler is never attached
                // twice.
                if (_target != null) { _target.StatsController.DamageReceived -= OnTargetDamageReceived; }
                _target = target;
                _target.StatsController.DamageReceived += OnTargetDamageReceived;
            } else if (_target != null && _target == target && !_target.StatsController.IsAlive)
            {
                // A lost target is abandoned only if it is the tracked one and is dead.
                AbandonTarget();
            }
        }

        protected virtual void OnTargetDamageReceived(ILivingCreature attacker, DamageType type, bool died)
        {
            if(died) { AbandonTarget(); }
        }

        protected virtual void AbandonTarget()
        {
            if (_target != null)
            {
                _target.StatsController.DamageReceived -= OnTargetDamageReceived;
                _target = null;
            }
        }
    }
}
