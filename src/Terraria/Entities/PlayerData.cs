/*
 * Data record for a player character: identity, mana, oxygen, equipped armor and accessory ids,
 * and a count of kills per entity type, on top of the health kept by LivingCreatureData.
 */
using System.Collections.Generic;
using System.Linq;

namespace Terraria.Entities
{
    public class PlayerData : LivingCreatureData
    {
        public const float StartHealth = 120f;
        public const float StartMana = 20f;
        public const int StartOxygen = 10;

        #region Variables
        public string Id;
        public string Name;
        public long LastTimePlayed;
        public int Oxygen;
        public int SelectedId;
        public float Mana;
        public float MaxMana;
        public bool IsNew;
        /// <summary>
        /// Three armor slots and five accessory slots, each starting empty as ItemId.Void.
        /// </summary>
        public ItemId[] ArmorIds = Enumerable.Repeat(ItemId.Void, 3).ToArray();
        public ItemId[] AccessoryIds = Enumerable.Repeat(ItemId.Void, 5).ToArray();
        public Dictionary<Enums.EntityId, int> KilledEntities = new Dictionary<Enums.EntityId, int>();
        #endregion

        public PlayerData(Enums.EntityId entityId, float health, float maxHealth, float mana, float maxMana)
            : base(entityId, health, maxHealth)
        {
            Mana = mana;
            MaxMana = maxMana;
            // Oxygen always starts full at StartOxygen, since the constructor takes no oxygen
            // argument.
            Oxygen = StartOxygen;
        }
    }
}
