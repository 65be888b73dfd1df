/*
 * Extends ILivingCreature with player identity and persistence: a string PlayerId, PlayerData, a
 * Create overload that takes PlayerData, Save and Resurect. It adds item-in-hand, biome and
 * teleport events; ItemInHandChanged passes two Item values.
 */
using System;
using Terraria.Enums;
using WELDAZO.Terraria.Items;
using Terraria.Entities;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
    public interface IPlayer : ILivingCreature
    {
        event Action<Item, Item> ItemInHandChanged;

        PlayerController PlayerController { get; }
        PlayerData PlayerData { get; }

        PlayerStatsController PlayerStatsController { get; }
        BiomeId BiomeId { get; }
        string PlayerId { get; }

        void Save();
        void Create(PlayerData playerData);
        void TakeItemInHand(Item item);
        void Resurect();

        event Action<BiomeId> BiomeChanged;
        event Action Teleported;
    }
}
