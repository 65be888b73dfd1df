/*
 * Base for creature behaviours, with a shared pool of instances keyed by concrete type. Get<T>
 * reuses a released instance of T or constructs one. PlayOnCreature binds it to a creature, a
 * start tick and movement data and sets TickResult to Yield. Release calls the subclass Reset,
 * drops the creature reference and pushes the instance back for reuse. Subclasses implement Tick
 * and report progress through TickResult.
 */
using System;
using System.Collections.Generic;
using Terraria.Enums;
using Terraria.Entities.Movement;

namespace WELDAZO.Terraria.Entities.Actions
{
    public abstract class CreatureAction
    {
        /// <summary>
        /// Static, so every action type shares it; each entry is a stack, so the most recently
        /// released instance is handed out first.
        /// </summary>
        private static readonly Dictionary<Type, Stack<CreatureAction>> _pool =
            new Dictionary<Type, Stack<CreatureAction>>();

        public TickResult TickResult { get; protected set; }

        public long StartTick { get; protected set; }

        protected MovementUpdateData MovementUpdateData;
        protected LivingCreature Creature;

        public static T Get<T>() where T : CreatureAction, new() {
            var type = typeof(T);
            if (!_pool.TryGetValue(type, out var stack)) {
                _pool.Add(type, stack = new Stack<CreatureAction>());
            }

            if (stack.Count > 0) {
                // Release keys each instance by its runtime type, so the instance popped from T's
                // stack has exactly type T.
                return (T) stack.Pop();
            }

            return new T();
        }

        /// <summary>
        /// Drops every pooled instance; later Get calls construct new ones.
        /// </summary>
        public static void ClearPool() {
            _pool.Clear();
        }

        public static void Release(CreatureAction action) {
            // Reset lets subclasses clear per-run fields. MovementUpdateData and TickResult are
            // left as they are and are overwritten by the next PlayOnCreature.
            action.Reset();
            action.Creature = null;

            var type = action.GetType();
            if (!_pool.TryGetValue(type, out var stack)) {
                _pool.Add(type, stack = new Stack<CreatureAction>());
            }
            
            stack.Push(action);
        }

        public virtual void Enter() { }

        public virtual void Update() { }

        public abstract void Tick();

        public virtual void Exit() { }

        public override string ToString() {
            return GetType().Name;
        }

        public virtual void PlayOnCreature(LivingCreature creature, long startTick,
            MovementUpdateData movementUpdateData) {
            Creature = creature;
            StartTick = startTick;
            MovementUpdateData = movementUpdateData;
            TickResult = TickResult.Yield;
        }

        protected virtual void Reset() { }

        public virtual void DrawGizmo() { }

        public virtual void OnDead() { }
    }
}
