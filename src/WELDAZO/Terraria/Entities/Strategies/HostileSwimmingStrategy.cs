/*
 * Runs a hostile swimmer. A dead entity loses its action. Otherwise the entity looks for a target
 * and cycles between RoamFishCreatureAction, idle and ChaseFishCreatureAction through
 * ApplyRoamWithChase, timed by MainInstance.UnityEvents.Time. ApplyChase then starts a chase, and
 * the chase ends when ApplyRoamWithChase sees it report anything other than Yield.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public class HostileSwimmingStrategy : CreatureActionStrategyBase
    {
        private const float ChaseCooldown = 200;
        
        private float _chaseCooldown;
        
        public HostileSwimmingStrategy(IMainInstance mainInstance, HostileEntity entity, EntitySettings entitySettings) : base(mainInstance, entity, entitySettings)
        {
        }

        public override void ApplyStrategy(long tick)
        {
            if (!Entity.StatsController.IsAlive)
            {
                Entity.ActiveAction = null;
                return;
            }

            SearchTarget();
            
            ApplyRoamWithChase<RoamFishCreatureAction, ChaseFishCreatureAction>(MainInstance.UnityEvents.Time, LostTarget);
            ApplyChase();
        }
        
        protected void ApplyChase()
        {
            // The target only needs to be in water, while the entity itself must be under water. A
            // running chase or hazard flight is not replaced.
            if (Target != null && Target.StatsController.IsAlive && Target.LivingCreatureController.SurroundingController.IsInWater
                && Entity.LivingCreatureController.SurroundingController.IsUnderWater && !(Entity.ActiveAction is ChaseFishCreatureAction) 
                && !(Entity.ActiveAction is GoFromHazardAction))
            {
                if (_chaseCooldown > 0)
                {
                    _chaseCooldown--;
                    return;
                }
                
                ChaseFishCreatureAction action = CreatureAction.Get<ChaseFishCreatureAction>();
                
                Entity.ActiveAction = action;
                action.PlayOnCreature(Entity, Target, MainInstance.UnityEvents.Time, ref MovementData);
            }
        }
    }
}
