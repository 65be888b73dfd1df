/*
 * Base settings for each kind of tile. Virtual properties supply defaults for collision,
 * transparency, sound, lighting, size, loot and map color, and subclasses override them. Building
 * is a two-step process: CanBuild checks the ground, the wall behind the cell, the neighbors and
 * the target tile, then hands back the tile to replace in oldBlocks. BuildBlock passes that tile
 * to SetBlock, which writes the chunk and records the change in EvolvedBlocks. CanDig decides from
 * the held item whether digging is allowed, and GetDrop turns the Loot table into dropped items.
 */
using System;
using System.Collections.Generic;
using Terraria.Enums;
using Terraria.Structs;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
	public abstract class TileSettings
	{
		/// <summary>
		/// By default only pickaxes harvest, and only the pickaxe items listed below count; CanDig
		/// needs the held item to match both arrays.
		/// </summary>
		public virtual ToolType[] HarvestTools { get; } = { ToolType.Pickaxe };
		public virtual Item[] HarvestMaterials { get; } = { ItemSet.GetItem(ItemId.WoodenPickaxe), ItemSet.GetItem(ItemId.CopperPickaxe), ItemSet.GetItem(ItemId.IronPickaxe), ItemSet.GetItem(ItemId.SilverPickaxe), ItemSet.GetItem(ItemId.GoldPickaxe), ItemSet.GetItem(ItemId.PlatinumPickaxe), ItemSet.GetItem(ItemId.TestPickaxe)};

		static Predicate<ToolType> cmp;
		public virtual bool IsCollider => true;

		/// <summary>
		/// This follows IsCollider unless it is overridden, so changing IsCollider in a subclass
		/// also changes whether the tile blocks building.
		/// </summary>
		public virtual bool IsColliderForBuild => IsCollider;
		public virtual bool NeedColliderUnder => false;
		public virtual Pivot Pivot => Pivot.Center;

		public virtual bool MultipleTiles => false;

		public virtual bool IsTransparent => false;
		public virtual bool IsTransparentForLight => false;
		public virtual bool IsDestroyable => true;
		public virtual bool IsNaturallyGenerated => false;
		public virtual bool CanLevitate => true;
		public virtual bool DestroyAfterFall => false;
		public virtual bool IsIgnoreLava => false;

		public virtual TileMeshType TileMeshType => TileMeshType.Regular;
		public virtual byte SizeX => 1;
		public virtual byte SizeY => 1;

		public virtual float DigTimeMultiplyer => 100.0f;

		public virtual SoundType SoundDuringDigging => SoundType.None;
		public virtual SoundType SoundWhenBlockIsDestroyed => SoundType.None;
		public virtual SoundType SoundWhenBlockIsBuilt => SoundType.None;

		public virtual BuildManagerType BuildManagerType => BuildManagerType.Regular;

		public virtual ChunkletLayer ChunkletLayer => ChunkletLayer.Main;

		public virtual CraftingStation CraftingStation => CraftingStation.None;

		public virtual bool IsBigTileEntity => false;
		public virtual float BlastResistance => 0.0f;
		public virtual bool IsLightSource => false;
		public virtual float BrightnessLow => 0.0f;
		public virtual float BrightnessHigh => 0.0f;
		public virtual bool DestroyBySwingAttack => false;

		/// <summary>
		/// An empty table, as here, makes GetDrop drop the tile's own item; only a null LootItems
		/// array drops nothing.
		/// </summary>
		protected virtual LootData Loot => new LootData(Array.Empty<LootItem>());

		public virtual Submesh Submesh => Submesh.Tiles;

		public virtual bool MultipleAtalses => false;
		public virtual Color32 Color => new Color32(255, 255, 0, 255);

		public virtual TileData CreateTileData(ItemId itemId)
		{
			return TileSet.GetTile(itemId);
		}

		public virtual Dictionary<Vector2i, TileData> CreateBigTileData(Vector2i worldPos, TileData tileData,
			MoveDirection faceDirection)
		{
			// Null means the tile has no multi-cell layout.
			return null;
		}

		public virtual Vector2i[] GetBigTileDataLocalPositions(MoveDirection faceDirection)
		{
			return null;
		}

		public virtual bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection,
			ChunkletLayer layer, IWorld world, out TileData[] oldBlocks,
			out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
		{
			// oldBlocks stays null on every failing path, and BuildBlock treats null as nothing to
			// replace.
			oldBlocks = null;

			ground = new List<Vector2i>();
			buildCandidates = new Dictionary<Vector2i, ItemId>();

			// A tile that must stand on something fails unless the cell directly below collides on
			// this layer; that cell is reported through ground.
			if (NeedColliderUnder)
			{
				TileData groundTileData = world.GetTileData(worldPos + Vector2i.Down);
				ground = new List<Vector2i> {worldPos + Vector2i.Down};
				if (!groundTileData.TileSettings(layer).IsCollider)
					return false;
			}

			// A wall behind the target cell lets the tile be placed there directly.
			if (world.GetTileData(worldPos).WallId != ItemId.Air)
			{
				buildCandidates.Add(worldPos, itemId);
			}
			else
			{
				// Without a wall, placement needs CheckNeighbors to succeed, and a non-zero
				// wallPos it reports is added as a second candidate.
				if (BuildManager.CheckNeighbors(worldPos, NeighborType.All, world, out Vector2i wallPos))
				{
					if (wallPos != Vector2i.Zero)
						buildCandidates.Add(wallPos, itemId);
					
					buildCandidates.Add(worldPos, itemId);
				}
			}

			var tile = world.GetTileData(worldPos);
			// The target cell must not already hold a build-blocking tile or lava; this is checked
			// after the candidates are gathered.
			if (tile.TileSettings(layer).IsColliderForBuild || tile.ContainsLava())
				return false;
			
			// A non-colliding tile needs something to attach to. With no wall behind it and a
			// failed neighbor check there are no candidates, so the build fails; colliding tiles
			// skip this rule.
			if (IsColliderForBuild == false && buildCandidates.Count == 0)
				return false;

			oldBlocks = new[] {tile};
			return true;
		}


		public virtual void BuildBlock(Vector2i worldPos, TileData newTileData, MoveDirection faceDirection,
			TileData[] oldBlocks, ChunkletLayer layer, IWorld world, EvolvedBlocks updated)
		{
			// Only the first old block is used, and a null or empty array makes the call do
			// nothing.
			if (oldBlocks != null && oldBlocks.Length > 0)
				SetBlock(worldPos, oldBlocks[0], newTileData, layer, world, updated);
		}

		protected void SetBlock(Vector2i worldPos, TileData oldBlock, TileData newBlock, ChunkletLayer layer,
			IWorld world, EvolvedBlocks updated)
		{
			TileDataPosition position = world.GetTileDataPosition(worldPos);
			// A position outside any chunk is skipped, so nothing is recorded in updated.
			if (position.Chunk == null) return;
			position.Chunk.SetTile(position.InChunkPos, newBlock, layer, true);
			// This records the old and new tile for the same chunk and layer that were just
			// written.
			updated.AddUpdatedBlock(position.Chunk, worldPos, oldBlock, newBlock, layer);
		}

		public virtual bool Use(IPlayer player, Vector2i worldPos, TileData tileData, IMainInstance mainInstance)
		{
			return false;
		}

		public bool CanDig(Item itemInHand)
		{
			// A ToolType.None entry means any hand, even an empty one, can dig.
			bool anyHitTool = Array.Exists(HarvestTools, tool => tool == ToolType.None);
			if (anyHitTool) return true;
			if (itemInHand == null) return false;
			
			// For example, holding an IronPickaxe with the default arrays passes both checks,
			// while an item whose tool type is Pickaxe but which isn't in HarvestMaterials fails
			// the second check.
			return Array.Exists(HarvestTools, tool => tool == itemInHand.Properties.Tool.ToolType) 
						 && Array.Exists(HarvestMaterials, material => material.ItemId == itemInHand.ItemId);
		}

		public virtual Vector2i TileMainPosition(TileData tileData, Vector2i worldPos)
		{
			return worldPos;
		}

		public virtual List<Item> GetDrop(ItemId itemId, WorldLayer layer)
		{
			const int countToDrop = 1;
			var res = new List<Item>();

			if (Loot.LootItems == null)
				return res;
			if (Loot.LootItems.Length == 0)
			{
				// For example, a tile with the default empty table yields one clone of its own
				// itemId.
				res.Add(ItemSet.GetItemClone(itemId, countToDrop));
			}
			else
			{
				// A non-empty table hands the choice of drops to Helper.GetLoot, which fills res.
				Helper.GetLoot(Loot, ref res);
			}

			return res;
		}
	}
}
