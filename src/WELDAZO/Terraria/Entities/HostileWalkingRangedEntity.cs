/*
 * A walking hostile that shoots: Create installs a ranged attack behaviour before the base
 * creation runs, and the generic walking strategy is given the ranged chase action to use when
 * pursuing.
 */
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.ServiceLocator;
using Enums = Terraria.Enums;

namespace WELDAZO.Terraria.Entities
{
    public class HostileWalkingRangedEntity : HostileEntity
    {
        public override void Create(IMainInstance mainInstance, Enums.EntityId entityId)
        {
            AttackBehaviour = new RangedAttackBehaviour();

            base.Create(mainInstance, entityId);
        }

        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileWalkingStrategy<ChaseRangedCreatureAction>(MainInstance, this, Settings);
        }
    }
}
