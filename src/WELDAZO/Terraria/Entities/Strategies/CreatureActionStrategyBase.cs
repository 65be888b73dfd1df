/*
 * Provides the shared tick-driven state machine for creature behaviour. Each concrete strategy's
 * ApplyStrategy is called with a tick and swaps Entity.ActiveAction between actions obtained from
 * CreatureAction.Get and started with PlayOnCreature. Idle and roam phases end when the ticks
 * since the action's StartTick reach IdleTick or RoamTick, and those lengths are re-drawn from the
 * configured ranges at phase switches. SearchTarget picks up and drops a player target and reports
 * both through TargetChanged; subclasses can override LostTarget to change when a target is
 * dropped. Every action started here is handed the same MovementData field.
 */
using System;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Entities.Movement;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public abstract class CreatureActionStrategyBase : ICreatureActionStrategy
    {
        /// <summary>
        /// Starts with an empty handler, so the Invoke calls in SearchTarget and LostTarget never
        /// meet a null delegate.
        /// </summary>
        public event Action<ILivingCreature, bool> TargetChanged = (target, found) => { };
            
        /// <summary>
        /// Tick bounds are read once from the entity settings. Idle and roam bounds come from the x
        /// and y of their ranges, and panic is a single duration.
        /// </summary>
        protected readonly int MinIdleTick;
        protected readonly int MaxIdleTick;
        protected readonly int MinRoamTick;
        protected readonly int MaxRoamTick;
        protected readonly int PanicTick;

        /// <summary>
        /// Current idle and roam lengths in ticks. They are replaced by RerollIdle and RerollRoam
        /// at phase switches.
        /// </summary>
        protected int IdleTick;        
        protected int RoamTick;

        protected readonly IMainInstance MainInstance;
        protected readonly LivingCreature Entity;

        /// <summary>
        /// Created once here and passed to every action this strategy starts.
        /// </summary>
        protected MovementUpdateData MovementData;

        protected CreatureActionStrategyBase(IMainInstance mainInstance, LivingCreature entity, EntitySettings entitySettings)
        {
            MainInstance = mainInstance;
            Entity = entity;

            MinIdleTick = entitySettings.Behaviour.IdleTickDurationRange.x;
            MaxIdleTick = entitySettings.Behaviour.IdleTickDurationRange.y;
            
            MinRoamTick = entitySettings.Behaviour.RoamTickDurationRange.x;
            MaxRoamTick = entitySettings.Behaviour.RoamTickDurationRange.y;
            
            PanicTick = entitySettings.Behaviour.PanicTickDuration;

            // Both lengths start at the midpoint of their range, using integer division: a range
            // of (60, 121) gives 181 / 2 = 90.
            IdleTick = (MinIdleTick + MaxIdleTick) / 2;
            RoamTick = (MinRoamTick + MaxRoamTick) / 2;
            
            MovementData = new MovementUpdateData();
        }
        
        /// <summary>
        /// Only SearchTarget and LostTarget change this.
        /// </summary>
        public ILivingCreature Target { get; private set; }

        public abstract void ApplyStrategy(long tick);
        
        /// <summary>
        /// Moves an idle entity to the roaming action T once it has idled for IdleTick ticks, then
        /// draws a new IdleTick. A null action or any non-idle action is left alone.
        /// </summary>
        protected void ApplyWalkingRoam<T>(long tick) where T : RoamCreatureAction, new()
        {
            if (Entity.ActiveAction is IdleCreatureAction && tick - Entity.ActiveAction.StartTick >= IdleTick)
            {
                Entity.ActiveAction = CreatureAction.Get<T>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                RerollIdle();
            }
        }

        /// <summary>
        /// Runs the roam/chase cycle, where T1 is the roam action and T2 the chase action, checked
        /// in this order. With no action, T1 starts. A running T2 is kept while it reports Yield;
        /// otherwise it is replaced by T1 and the target is dropped. An idle action becomes T1
        /// after IdleTick ticks, and T1 becomes idle after RoamTick ticks. Any other action passes
        /// through untouched. RoamTick is re-drawn at both idle/roam switches, but IdleTick is not.
        /// </summary>
        protected void ApplyRoamWithChase<T1, T2>(long tick, Action lostTarget) 
            where T1 : BaseMovingCreatureAction, new() 
            where T2 : BaseMovingCreatureAction, new()
        {
            if (Entity.ActiveAction == null)
            {
                Entity.ActiveAction = CreatureAction.Get<T1>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                return;
            }

            if (Entity.ActiveAction is T2)
            {
                if (Entity.ActiveAction.TickResult != TickResult.Yield)
                {
                    Entity.ActiveAction = CreatureAction.Get<T1>();
                    Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                    // Dropping the target lets SearchTarget look for a new one on the next call.
                    // The event carries a null target if none was held.
                    LostTarget();
                }
                
                return;
            }

            if (Entity.ActiveAction is IdleCreatureAction)
            {
                if (tick - Entity.ActiveAction.StartTick >= IdleTick)
                {
                    Entity.ActiveAction = CreatureAction.Get<T1>();
                    Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                    
                    RerollRoam();
                }
                
                return;
            }
            
            if (Entity.ActiveAction is T1 && tick - Entity.ActiveAction.StartTick >= RoamTick)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                RerollRoam();
            }
        }

        /// <summary>
        /// Starts a GoFromHazardAction when the entity is in lava and has no lava immunity. The
        /// check against an already running GoFromHazardAction keeps the flight from restarting on
        /// every tick. Both timers are re-drawn so the phases after the hazard get fresh lengths.
        /// </summary>
        protected void ApplyGoFromLava(long tick)
        {
            if (Entity.LivingCreatureController.SurroundingController.IsInLava)
            {
                if (!Entity.MovementBaseData.LavaImmunity && !(Entity.ActiveAction is GoFromHazardAction))
                {
                    Entity.ActiveAction = CreatureAction.Get<GoFromHazardAction>();
                    Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                    
                    RerollIdle();
                    RerollRoam();
                }
            }
        }
        
        /// <summary>
        /// Works like ApplyGoFromLava but for water, and is skipped for entities whose movement
        /// data marks them as swimming.
        /// </summary>
        protected void ApplyGoFromWater(long tick)
        {
            if (Entity.LivingCreatureController.SurroundingController.IsInWater)
            {
                if (!Entity.MovementBaseData.IsSwimming && !(Entity.ActiveAction is GoFromHazardAction))
                {
                    Entity.ActiveAction = CreatureAction.Get<GoFromHazardAction>();
                    Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                    
                    RerollIdle();
                    RerollRoam();
                }
            }
        }
        
        /// <summary>
        /// With no target, picks the first nearby player (from the players near the entity's chunk)
        /// who is alive and closer than its chase distance, and raises TargetChanged with true.
        /// With a target, drops it through LostTarget when it is dead or farther than the chase
        /// distance. Both distance tests are strict: with a chase distance of 10, a player exactly
        /// 10 away is not picked up, but a held target at that distance is kept. Returns the target
        /// after this update.
        /// </summary>
        protected ILivingCreature SearchTarget()
        {
            if (Target == null)
            {
                var nearbyPlayers = MainInstance.World.GetNearbyPlayers(Entity.OccupiedChunk);
                
                for (int i = 0; i < nearbyPlayers.Count; i++)
                {
                    if (Vector2.Distance(Entity.Bounds.center, nearbyPlayers[i].Bounds.center) < Entity.AttackSettings.GetChaseDistance(nearbyPlayers[i])
                        && nearbyPlayers[i].StatsController.IsAlive)
                    {
                        Target = nearbyPlayers[i];
                        TargetChanged.Invoke(Target, true);
                        break;
                    }
                }
            }
            else if (!Target.StatsController.IsAlive
                     || Vector2.Distance(Entity.Bounds.center, Target.Bounds.center) > Entity.AttackSettings.GetChaseDistance(Target))
            {
                LostTarget();
            }
            
            return Target;
        }

        /// <summary>
        /// Raises TargetChanged with the old target before clearing it, so handlers can see which
        /// creature was lost.
        /// </summary>
        protected virtual void LostTarget()
        {
            TargetChanged.Invoke(Target, false);
            Target = null;
        }
        
        /// <summary>
        /// Draws a new length with RandomManager.Next between the configured bounds. This runs only
        /// at phase switches, not on every tick.
        /// </summary>
        protected void RerollIdle()
        {
            IdleTick = RandomManager.Next(MinIdleTick, MaxIdleTick);
        }
        
        protected void RerollRoam()
        {
            RoamTick = RandomManager.Next(MinRoamTick, MaxRoamTick);
        }
    }
}
