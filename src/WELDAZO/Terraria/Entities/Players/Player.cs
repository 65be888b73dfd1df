/*
 * Player creature that ties saved player data to inventory, equipment, stats, effects and world
 * streaming. Create must run first. It stores the PlayerData, builds the backpack, armor and
 * accessory containers, hooks their equip events and subscribes to the world's build start, which
 * in turn hooks biome tile changes. Save copies live state into PlayerData before serializing, and
 * Load rebuilds the containers and effects from it. Resurect and Teleport ask the world generator
 * to rebuild around the target column and move the player only in the completion callback.
 */
using System;
using Terraria.Entities;
using Terraria.Entities.Equipment;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Analytics;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities.Equipment;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using Accessory = WELDAZO.Terraria.Entities.Equipment.Accessory;

namespace WELDAZO.Terraria.Entities.Players
{
    public class Player : LivingCreature, IPlayer
    {
        /// <summary>
        /// Events start with empty handlers, so they can be raised without a null check.
        /// </summary>
        public event Action<Item, Item> ItemInHandChanged = (a, b) => { };
        public event Action<BiomeId> BiomeChanged = a => { };
        public event Action Teleported = () => { };

        /// <summary>
        /// Position stored at the last biome switch; RecalcBiome holds back a switch while the
        /// current chunklet equals it.
        /// </summary>
        private Vector2i _lastBiomePos = new Vector2i(-32, -32);

        public bool Fly
        {
            get
            {
                return _fly;
            }
            // Assigns the modified movement data back through the MovementBaseData setter so the
            // flag takes effect; IgnoreCollisions does the same.
            set
            {
                _fly = value;
                var baseMovementData = MovementBaseData;
                baseMovementData.IsFlying = value;
                MovementBaseData = baseMovementData;
            }
        }
        private bool _fly;

        public bool IgnoreCollisions
        {
            get
            {
                return _ignoreCollision;
            }
            set
            {
                _ignoreCollision = value;
                var baseMovementData = MovementBaseData;
                baseMovementData.IgnoreCollision = value;
                MovementBaseData = baseMovementData;
            }
        }
        private bool _ignoreCollision;

        public bool Immortality;

        public string PlayerId { get { return PlayerData.Id; } }
        public PlayerData PlayerData { get; protected set; }
        public override LivingCreatureData LivingCreatureData { get { return PlayerData as LivingCreatureData; } }
        public PlayerController PlayerController { get; protected set; }
        public PlayerStatsController PlayerStatsController { get; private set; }
        /// <summary>
        /// BiomeChanged fires only when the value actually changes.
        /// </summary>
        public BiomeId BiomeId { get { return _biomeId; } private set { if (_biomeId != value) { _biomeId = value; BiomeChanged(_biomeId); } } }
        public override ILivingCreatureStatsController StatsController
        {
            get
            {
                return PlayerStatsController;
            }
        }

        private BiomeId _biomeId;

        /// <summary>
        /// PlayerController is not assigned here, and MainInstance must already be available for
        /// the event subscription.
        /// </summary>
        public virtual void Create(PlayerData playerData)
        {
            PlayerData = playerData;
            Backpack = new Backpack();
            Armor = new Armor();
            Armor.ArmorEquiped += RaiseArmorEquiped;
            Accessory = new Accessory();
            Accessory.AccessoryEquiped += RaiseAccessoryEquiped;
            PlayerStatsController = new PlayerStatsController(this);
            TrPosition = PlayerData.Position;
            MainInstance.World.StartWorldBuilded += OnStartWordlBuilded;
        }

        public override void Spawn(Vector2i worldPos, bool serialize)
        {
            Spawn();
            MainInstance.SpawnManager.Init(this);
        }

        public override void Attack(ILivingCreature target)
        {
            // The hit direction points from this player's bounds centre to the target's, and
            // knockback is read from ItemInHand, so an item must be in hand.
            target.ReceiveDamage(
                this,
                target.Bounds.center - Bounds.center,
                global::Terraria.Enums.DamageType.Player,
                PlayerStatsController.Attack,
                ItemInHand.Properties.Knockback);
        }

        public override void ReceiveDamage(ILivingCreature attacker, Vector2 hitDirection, global::Terraria.Enums.DamageType damageType, float damage, float force)
        {
            // Falling damage ignores world difficulty; other damage is scaled by 0.8, 1 or 1.2 for
            // Easy, Normal and Hard, and by 1 for any other value.
            float diffMod = 0;
            if (damageType == global::Terraria.Enums.DamageType.Falling)
            {
                diffMod = 1;
            }
            else
            {
                switch (MainInstance.World.WorldData.Difficulty)
                {
                    case global::Terraria.Enums.Difficulty.Easy:
                        diffMod = 0.8f;
                        break;
                    case global::Terraria.Enums.Difficulty.Normal:
                        diffMod = 1;
                        break;
                    case global::Terraria.Enums.Difficulty.Hard:
                        diffMod = 1.2f;
                        break;

                    default:
                        diffMod = 1;
                        break;
                }
            }

            if (Immortality)
                damage = 0;

            if (StatsController.IsAlive)
            {
                // In the tutorial world the hit is only shown, with zero damage, and stats stay
                // untouched.
                if (MainInstance.World.WorldData.IsTutorial)
                {
                    PlayerController.VisualizeHit(attacker, hitDirection, force, 0, TrPosition, Color.red, damageType);
                    return;
                }
                // Half the total defence is subtracted, and the floor of 1 applies before the
                // difficulty multiplier. Example on Hard with damage 20, Defense 10 and
                // DefenceBonus 2: 20 - 6 = 14, which becomes 16.8. On Easy, a raw 3 against the
                // same defence becomes 1, then 0.8. Immortality skips the floor.
                damage -= (PlayerData.Defense + EffectManager.DefenceBonus) * 0.5f;
                if (!Immortality && damage < 1)
                    damage = 1;
                // The hit is visualized only when the stats controller accepts the damage.
                if (StatsController.ReceiveDamage(damage * diffMod, attacker, damageType))
                {
                    PlayerController.VisualizeHit(attacker, hitDirection, force, damage * diffMod, TrPosition, Color.red, damageType);
                }
            }
        }

        public override void UpdateStaticLight(Vector4 blockLight)
        {
            // Null-conditional because PlayerController may not be assigned yet.
            PlayerController?.UpdateStaticLight(blockLight);
            Shader.SetGlobalFloat("_HeightSkyLight", LightController.GetLightForBack(MainInstance.World.WorldPosToLayer(CurrentPosWorld.y)) * 1.0f / 127.0f);
        }

        public virtual void TakeItemInHand(Item item)
        {
            // The old item is captured so that the event and EffectManager both receive the
            // previous and the new item; the event fires before ItemInHand is replaced.
            var itemInHand = ItemInHand;
            ItemInHandChanged(ItemInHand, item);
            ItemInHand = item;
            EffectManager.TakeItemInHand(itemInHand, ItemInHand);

            PlayerController.TakeItemInHand(ItemInHand);
        }

        public virtual void Save()
        {
            PlayerData.IsNew = false;
            // Armor and accessory slots are stored as item ids, with ItemId.Void for an empty
            // slot; Load turns each non-Void id back into a fresh clone of one item.
            PlayerData.InventoryItems = Backpack.Items;
            for (int i = 0; i < Armor.ArmorItems.Length; i++)
                PlayerData.ArmorIds[i] = Armor.ArmorItems[i] == null ? ItemId.Void : Armor.ArmorItems[i].ItemId;

            for (int i = 0; i < Accessory.AccessoryItems.Length; i++)
                PlayerData.AccessoryIds[i] = Accessory.AccessoryItems[i] == null ? ItemId.Void : Accessory.AccessoryItems[i].ItemId;

            // Clearing first keeps the saved list identical to the effect manager's effects at
            // save time.
            PlayerData.Effects.Clear();

            foreach (var effect in EffectManager.Effects)
                PlayerData.Effects.Add(effect);


            PlayerSerializer.Serialize(this, PlayerData, MainInstance);
        }

        public virtual void Load()
        {
            foreach (var item in PlayerData.InventoryItems)
            {
                if (item != null)
                {
                    // Items return to their saved BackpackId slots, and null entries are skipped.
                    Backpack.AddItem(item, item.StackCount, OriginOfItem.Backpack, item.BackpackId);
                }
            }

            for (int i = 0; i < PlayerData.ArmorIds.Length; i++)
            {
                if (PlayerData.ArmorIds[i] != ItemId.Void)
                {
                    // Passing true for fromSave makes RaiseArmorEquiped skip the backpack
                    // exchange, so loading equipment removes nothing from the backpack.
                    Armor.EquipArmor(ItemSet.GetItemClone(PlayerData.ArmorIds[i], 1), true);
                }
            }

            for (int i = 0; i < PlayerData.AccessoryIds.Length; i++)
            {
                if (PlayerData.AccessoryIds[i] != ItemId.Void)
                {
                    Accessory.EquipAccessory(ItemSet.GetItemClone(PlayerData.AccessoryIds[i], 1), true);
                }
            }

            EffectManager.Deserialize(PlayerData.Effects);
            // Each restored effect is activated after the manager has been rebuilt from the same
            // list.
            foreach (var effect in PlayerData.Effects)
                HandleEffectActivation(effect);
        }

        public virtual void Resurect()
        {
            var spawnPos = MainInstance.World.WorldData.SpawnPositions[PlayerId].RespawnPosition;
            // Integer division snaps x to a multiple of 32 toward zero: 70 gives 64, while -40
            // gives -32 because C# truncates.
            var rebuildPos = new Vector1i((spawnPos.x / 32) * 32);
            MainInstance.WorldGenerator.RebuildForPlayer(
                OccupiedChunk.WorldPos,
                rebuildPos, () =>
                {
                    // Runs once the rebuild finishes; stats, position and controller state change
                    // only then, and Teleported is raised last.
                    StatsController.Restore();
                    MainInstance.World.ClearSpawnPosition(this, spawnPos);
                    TrPosition = spawnPos.ToV2();
                    ForceUpdateCurrentPosition();
                    PlayerController.Resurect();
                    Teleported();
                });
        }

        public override void Teleport(Vector2i worldPos, Action onComplete)
        {
            var rebuildPos = new Vector1i((worldPos.x / 32) * 32);

            // The controller is told about the teleport at once, while the rest waits for the
            // rebuild; onComplete runs before Teleported.
            PlayerController.Teleport();

            MainInstance.WorldGenerator.RebuildForPlayer(OccupiedChunk.WorldPos,
                rebuildPos, () =>
                {
                    MainInstance.World.ClearSpawnPosition(this, worldPos);
                    TrPosition = worldPos.ToV2();
                    ForceUpdateCurrentPosition();
                    ChunkletCuller.Enable();
                    onComplete?.Invoke();
                    Teleported();
                });
        }

        protected override void RecalcBiome(Vector2i lastPos)
        {
            // target biome for current position
            var destBiome = BiomeSet.GetBiome(this, MainInstance.World.WorldPosToLayer(CurrentPosWorld.y));

            if (BiomeId != destBiome)
            {
                // A pending switch applies unless the chunklet equals the stored position and x
                // has moved no more than 32 to the right of lastPos; lastPos then becomes the
                // stored position.
                if ((_lastBiomePos != CurrentPosChunklet) || (CurrentPosChunklet.x - lastPos.x) > 32)
                {
                    _lastBiomePos = lastPos;
                    BiomeId = destBiome;
                }
            }
            base.RecalcBiome(lastPos);
        }

        protected virtual void UpdateBackpackOnEquipArmor(Item removed, Item equiped)
        {
            if (equiped != null)
            {
                // The equipped item leaves the backpack, and the removed one goes back in if it
                // fits; otherwise it is thrown into the world.
                Backpack.RemoveItem(equiped, 1, true);
            }
            if (removed != null)
            {
                if (removed.CanSwapCount(Backpack) > 0)
                {
                    Backpack.AddItem(removed, removed.StackCount, OriginOfItem.Backpack);
                }
                else
                {
                    this.ThrowItem(removed, MainInstance, 0);
                }
            }
        }

        protected override void MoveChunk(global::Terraria.Enums.MoveDirection moveDirection)
        {
            // Only horizontal moves stream the world, building the new side before destroying the
            // old one.
            if (moveDirection == global::Terraria.Enums.MoveDirection.Right
                || moveDirection == global::Terraria.Enums.MoveDirection.Left)
            {
                MainInstance.WorldGenerator.BuildX(this, moveDirection);
                MainInstance.WorldGenerator.DestroyX(this, moveDirection);
            }
        }

        protected override void OnDamageReceived(ILivingCreature attacker, global::Terraria.Enums.DamageType damageType, bool died)
        {
            if (!died)
                return;
            // On death, half the golden coins, rounded down, are dropped and removed: 7 coins
            // drops 3 and keeps 4, and a single coin drops none.
            int itemCount = Backpack.GetItemCount(ItemId.GoldenCoin);
            if (itemCount > 0)
            {
                MainInstance.DropManager.Drop(ItemSet.GetItemClone(ItemId.GoldenCoin, itemCount / 2),
                    CurrentPosWorld.ToV2(), true, true);
                Backpack.RemoveItem(Backpack.ContainsItem(ItemId.GoldenCoin), itemCount / 2, false);
            }

            AnalyticsManager.Instance.SendEntityDied(EntityId, attacker?.EntityId ?? global::Terraria.Enums.EntityId.None, damageType, ItemId.Void);

            PlayerController.Death(HitDirection);

            EffectManager.Dispose();
        }

        protected virtual bool ApplyPotion(Item item)
        {
            bool res = false;
            // Only consumable items apply, and never while the backpack is open; one item is
            // removed only if the effect manager accepts it.
            if (item != null && item.Properties.ConsumableProperties.ConsumableType != global::Terraria.Enums.ConsumableType.None &&
                !Backpack.IsOpened)
            {
                if (EffectManager.Apply(item))
                {
                    Backpack.RemoveItem(item, 1, true);
                    res = true;
                }
            }
            return res;
        }

        protected virtual void OnItemRemoved(int obj)
        {

        }

        private void OnStartWordlBuilded()
        {
            // Biome tile changes are listened to only once world building starts; the biome is
            // then computed for the current position.
            MainInstance.World.BiomeTileChanged += OnBiomeTileChanged;
            RecalcBiome(CurrentPosChunklet);
        }

        private void OnBiomeTileChanged(Vector2i chunkletPos)
        {
            // Checks the current chunklet and its eight neighbours, 32 apart; the nine positions
            // are distinct, so RecalcBiome runs at most once per change.
            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    var sumPos = CurrentPosChunklet + new Vector2i(i * 32, j * 32);
                    if (sumPos == chunkletPos)
                        RecalcBiome(CurrentPosChunklet);
                }
            }
        }

        private void OnItemDropped(Item item, int count)
        {
            // Non-positive counts are ignored; the item is thrown before it is removed from the
            // backpack.
            if (count <= 0)
                return;
            this.ThrowItem(item, MainInstance, count);
            Backpack.RemoveItem(item, count, true);
        }

        private void RaiseArmorEquiped(Item disarmed, Item equiped, bool fromSave)
        {
            // Equips coming from Load skip the backpack exchange, but stats are always updated.
            if (!fromSave)
            {
                UpdateBackpackOnEquipArmor(disarmed, equiped);
            }
            PlayerStatsController.UpdateArmor(disarmed, equiped);
        }

        private void RaiseAccessoryEquiped(Item disarmed, Item equiped, bool fromSave)
        {
            if (!fromSave)
            {
                UpdateBackpackOnEquipArmor(disarmed, equiped);
            }

            EffectManager.OnAccessoryEquiped(disarmed, equiped);
        }

        public override void ForceUpdateCurrentPosition()
        {
            base.ForceUpdateCurrentPosition();
            // After the base position update, the surrounding blocks are refreshed around
            // TrPosition so they follow a teleport or respawn.
            PlayerController.SurroundingController.UpdateBlocks(TrPosition, true, true);
        }
    }
}
