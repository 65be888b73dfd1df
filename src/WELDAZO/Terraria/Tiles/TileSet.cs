/*
 * Builds a table of tile data indexed by numeric item id, along with a few named shared tiles, all
 * set up once in the static constructor. GetTile reads that table, and the other helpers build new
 * tile values from an existing one, copying its fields and replacing the liquid or facing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace WELDAZO.Terraria.Tiles
{
	public static class TileSet
	{
		/// <summary>
		/// Holds the highest ItemId value rather than the number of ids.
		/// </summary>
		private static readonly int TileCount;
		private static readonly TileData[] TileDatas;

		public static TileData Void;
		public static TileData Air;
		public static TileData Grass;
		public static TileData Dirt;
		public static TileData Podzol;
		public static TileData Sand;
		public static TileData Water;
		public static TileData Lava;

		public static TileData Bedrock;

		public static TileData DirtWall;
		public static TileData StoneWall;

		static TileSet()
		{
			Void = new TileData(ItemId.Void, wallId: ItemId.Void);
			Air = new TileData(ItemId.Air);
			Grass = new TileData(ItemId.GreenGrassBlock);
			Dirt = new TileData(ItemId.Dirt);
			Sand = new TileData(ItemId.Sand);
			Water = GetEmptyLiquidSource(global::Terraria.Tiles.LiquidType.Water);
			Lava = GetEmptyLiquidSource(global::Terraria.Tiles.LiquidType.Lava);
			Bedrock = new TileData(ItemId.Bedrock);

			DirtWall = new TileData(wallId: ItemId.DirtWall);
			StoneWall = new TileData(wallId: ItemId.StoneWall);

			var tileCodes = Enum.GetValues(typeof(ItemId)).OfType<ItemId>().ToArray();
			TileCount = (Int16)tileCodes.Max();
			// One extra slot lets the highest id be used as an index: a maximum id of 300 gives an
			// array of length 301.
			TileDatas = new TileData[TileCount + 1];

			for (int i = 0; i < tileCodes.Length; i++)
			{
				var itemId = tileCodes[i];

				// Wall ids are stored in the wall field and all other ids in the tile field, so
				// each slot carries its id where its kind expects it.
				if (!itemId.IsWall())
				{
					TileDatas[(Int16)itemId] = new TileData(tileId: itemId);
				}
				else
				{
					TileDatas[(Int16)itemId] = new TileData(wallId: itemId);
				}
			}

			SetSpecialTiles();
		}

		public static TileData GetTile(ItemId itemId)
		{
			var id = (Int16)itemId;

			// Ids above the highest enum value fall back to Void instead of reading past the end
			// of the array.
			if (id > TileCount)
			{
				return Void;
			}

			return TileDatas[id];
		}
		
		public static TileData GetDoorTile(ItemId itemId, bool closed, global::Terraria.Enums.MoveDirection openDirection)
		{
			var tileData = GetTile(itemId);
			return new TileData(itemId,tileData.TileDecorId,faceDirection: openDirection);
		} 
		
		/// <summary>
		/// Every field of tileData is copied except depth, liquid type and direction, which come
		/// from the arguments.
		/// </summary>
		public static TileData GetLiquidTile(TileData tileData, byte depth, global::Terraria.Tiles.LiquidType liquidType, global::Terraria.Enums.MoveDirection liquidDirection)
		{
			return new TileData(tileData.TileId,
			                    tileData.TileDecorId,
			                    tileData.WallId,
			                    tileData.WallDecorId,
			                    depth,
			                    liquidType,
			                    liquidDirection,
			                    tileData.BrickStyle,
			                    tileData.IsGeneratedByPlayer);
		} 

		public static TileData GetEmptyLiquidSource(global::Terraria.Tiles.LiquidType liquidType)
		{
			return new TileData(ItemId.Air, depth: 128, liquidType: liquidType);
		}

		/// <summary>
		/// Adds the same value count times, so a count of zero or less gives an empty list, and a
		/// reference type fills every slot with one instance.
		/// </summary>
		public static List<T> GetValueList<T>(T value, int count)
		{
			var list = new List<T>();

			for (int i = 0; i < count; i++)
			{
				list.Add(value);
			}

			return list;
		}

		private static void SetSpecialTiles()
		{
		}

		/// <summary>
		/// Returns the table itself, so writes through it change what GetTile returns.
		/// </summary>
		public static TileData[] GetInternalArray()
		{
			return TileDatas;
		}
	}
}
