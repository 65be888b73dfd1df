/*
 * Drives a ranged flier's chase one tick at a time. It stops the action when the target dies or
 * moves past the chase distance. When the target is within effective range and line of sight is
 * clear or ignored, it fires and holds still. Otherwise it falls back to the bird chase in the
 * base class for movement.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Helpers;

public class ChaseRangedFlyingCreatureAction : ChaseBirdTerrariaCreatureAction {
    public override void Tick() {
        var curDistance = Helper.Distance(Creature, Target);
        if (curDistance >= Creature.AttackSettings.GetChaseDistance(Target)) {
            TickResult = TickResult.Break;
            return;
        }
        if (!Target.StatsController.IsAlive) {
            TickResult = TickResult.Break;
            return;
        }

        MovementUpdateData.Position = Creature.TrPosition;

        // If the target is in range but Creature.CanAttack is false, neither inner branch runs, so
        // the inputs from the previous tick stay as they were.
        if (CanAttack(Target)) {
            if (Creature.CanAttack()) {
                if (Creature.AttackSettings.IgnoreLineOfSight || Creature.CanSeeTarget(Target)) {
                    Creature.Attack(Target);
                    StuckCounter = 0;

                    MovementUpdateData.HorizontalInput = 0;
                    MovementUpdateData.VerticalInput = 0;
                } else {
                    base.Tick();
                }
            }
        }
        else {
            base.Tick();
        }
    }

    private bool CanAttack(ILivingCreature target) {
        return Creature.AttackSettings.BaseAttackType == Terraria.Enums.EntityAttackType.Ranged && 
               Target.StatsController.IsAlive && Helper.Distance(Creature, target) <= Creature.AttackSettings.EffectiveAttackRange;
    }
}
