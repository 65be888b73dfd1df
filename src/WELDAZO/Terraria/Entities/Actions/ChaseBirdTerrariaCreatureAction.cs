/*
 * Flying chase toward a target: it breaks when the target dies or leaves chase distance, reports
 * CanNotReachTarget while the target is underwater, stops when stuck, and otherwise steers
 * straight at the target.
 */
using Terraria.Entities.Movement;
using WELDAZO.Terraria.Helpers;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseBirdTerrariaCreatureAction : BaseMovingCreatureAction
    {
        public void PlayOnCreature(LivingCreature creature, ILivingCreature target, long tick, ref MovementUpdateData movementUpdateData)
        {
            StartChase(creature, target, tick, movementUpdateData);
        }

        public override void Tick()
        {
            // The break checks run before the stuck check, so a lost target ends the chase even
            // when the creature is stuck.
            if (!Target.StatsController.IsAlive || Helper.Distance(Creature, Target) >= Creature.AttackSettings.GetChaseDistance(Target))
            {
                TickResult = TickResult.Break;
                return;
            }

            if (Target.LivingCreatureController.SurroundingController.IsUnderWater)
            {
                TickResult = TickResult.CanNotReachTarget;
                return;
            }

            if (StopIfStuck())
            {
                return;
            }

            MoveFreely(TargetDirection);
            TickResult = TickResult.Yield;
        }
    }
}
