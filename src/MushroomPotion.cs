/*
 * Heals the target by a fixed 15 health after the shared consumable apply step and shows the
 * amount as green floating text at the centre of the target's bounds.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.ServiceLocator;

public class MushroomPotion : Consumable
{
    private const int HealthValue = 15;

    public MushroomPotion(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(itemId,
            consumableProperties, duration)
    {
    }

    public override bool Apply(ILivingCreature target, IMainInstance mainInstance)
    {
        base.Apply(target, mainInstance);

        target.StatsController.UpdateHealth(HealthValue);
        mainInstance.FloatingTextManager.ShowFloatingCombatText(HealthValue.ToString(), target.Bounds.center,
            UnityEngine.Color.green);
        // The heal always counts as applied; the result of base.Apply is ignored.
        return true;
    }
}
