/*
 * A flying hostile that fights at range, paired with the strategy that picks its actions each
 * tick. Create installs a ranged attack behaviour before the base creation runs, and GetStrategy
 * hands the entity and its settings to the strategy. Each tick, the strategy drops the action of a
 * dead entity and searches for a target. It then lets roaming and ranged chasing alternate, and
 * ApplyChase forces a ranged chase onto any live target.
 */
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.ServiceLocator;

public class HostileFlyingShootingEntity : HostileFlyingEntity
{
    public override void Create(IMainInstance mainInstance, Terraria.Enums.EntityId entityId)
    {
        AttackBehaviour = new RangedAttackBehaviour();

        base.Create(mainInstance, entityId);
    }

    protected override ICreatureActionStrategy GetStrategy()
    {
        return new HostileFlyingShootingStrategy(MainInstance, this, Settings);
    }
}

public class HostileFlyingShootingStrategy : HostileFlyingStrategy
{
    public HostileFlyingShootingStrategy(IMainInstance mainInstance, HostileEntity entity, EntitySettings entitySettings) : base(mainInstance, entity, entitySettings)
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

        ApplyRoamWithChase<RoamFlyingCreatureAction, ChaseRangedFlyingCreatureAction>(MainInstance.UnityEvents.Time, LostTarget);

        ApplyChase();
    }

    protected override void ApplyChase()
    {
        if (Target == null)
            return;

        if (Target!=null && Target.StatsController.IsAlive && Entity.ActiveAction is not ChaseRangedFlyingCreatureAction)
        {
            // A running GoFromHazardAction is never replaced here, so escaping a hazard outranks
            // starting a chase.
            if (!(Entity.ActiveAction is GoFromHazardAction))
            {
                var action = CreatureAction.Get<ChaseRangedFlyingCreatureAction>();
                Entity.ActiveAction = action;
                action.PlayOnCreature(Entity, Target, MainInstance.UnityEvents.Time, ref MovementData);
            }
        }
    }
}
