/*
 * Teleports a player target to its respawn point, looked up by PlayerId in the world's spawn
 * positions. Other creatures get only the base apply, and the result is always true.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Effects
{
	public class RecalPotion : Consumable
	{
		public RecalPotion(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(itemId,
			consumableProperties, duration)
		{
		}

		public override bool Apply(ILivingCreature target, IMainInstance mainInstance)
		{
			base.Apply(target, mainInstance);

			if (target.EntityId == global::Terraria.Enums.EntityId.Player)
			{
				IPlayer player = target as IPlayer;
				target.Teleport(mainInstance.World.WorldData.SpawnPositions[player.PlayerId].RespawnPosition);
			}

			return true;
		}
	}
}
