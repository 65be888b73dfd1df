/*
 * Keeps the entity idle indefinitely. Any other action, or no action, is replaced with a new
 * IdleCreatureAction, while a running idle action is left alone so its StartTick does not move.
 * Unlike the other strategies, it does not check whether the entity is alive.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public class IdleStrategy : CreatureActionStrategyBase
    {
        public IdleStrategy(IMainInstance mainInstance, LivingCreature entity, EntitySettings entitySettings) : base(mainInstance, entity, entitySettings)
        {
        }

        public override void ApplyStrategy(long tick)
        {
            if (Entity.ActiveAction is IdleCreatureAction)
            {
                return;
            }
            
            Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
            Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
        }   
    }
}
