/*
 * Holds the data of a living creature: its entity id, inventory, active consumable effects,
 * health, maximum health and defense. The constructor starts with an empty inventory and effects
 * list and zero defense.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Items;

namespace Terraria.Entities
{
    public class LivingCreatureData : EntityData
    {
        #region Variables
        public Enums.EntityId EntityId;
        public IReadOnlyList<Item> InventoryItems;
        public List<Consumable> Effects;
        public float MaxHealth;
        public float Health;
        public float Defense;
        #endregion

        public LivingCreatureData(Enums.EntityId entityId, float health, float maxHealth)
        {
            EntityId = entityId;
            MaxHealth = maxHealth;
            InventoryItems = new List<Item>();
            Effects = new List<Consumable>();
            // Health is stored as given and is not checked against maxHealth.
            Health = health;
            Defense = 0;
        }
    }
}
