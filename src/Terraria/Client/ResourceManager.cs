/*
 * Loads every sprite atlas, the chunk materials and the entity settings from Unity Resources once,
 * in the constructor, and serves them from in-memory lookups. Sprites are keyed by asset name,
 * which the getters build from the decimal value of an item or buff id. Materials are keyed by the
 * Submesh value parsed from each material's name, and settings by the EntityId read from each JSON
 * text. Getters never load anything, so lookups only see what the Resources folders held at
 * construction.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Terraria.Client;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.Mesh;
using UnityEngine;

namespace Terraria.Client
{
	public class ResourceManager
	{
		/// <summary>
		/// Each sprite map is keyed by the sprite's asset name, and the getters look it up with the
		/// id's decimal string, e.g. "4253".
		/// </summary>
		private System.Collections.Generic.Dictionary<string, Sprite> _items;
		private System.Collections.Generic.Dictionary<string, Sprite> _buffIcons;
		private System.Collections.Generic.Dictionary<string, Sprite> _weaponsAndTools;
		private System.Collections.Generic.Dictionary<string, Sprite> _armor;
		private System.Collections.Generic.Dictionary<string, Sprite> _drop;
		/// <summary>
		/// Filled by parsing each material's asset name as a Submesh name, ignoring case.
		/// </summary>
		private System.Collections.Generic.Dictionary<Submesh, Material> _materials;
		private System.Collections.Generic.Dictionary<Terraria.Enums.EntityId, EntitySettings> _entitySettings;
		/// <summary>
		/// Some getters return this when their atlas loaded no sprites at all, so callers get a 1x1
		/// placeholder instead of null; its pivot is the bottom-left corner.
		/// </summary>
		private readonly Sprite _blankSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

		public ResourceManager()
		{
			LoadItemsAtlas();
			LoadEntity();
		}

		private void LoadItemsAtlas()
		{
			string path = Path.Combine(Path.Combine("Art", "Atlases"), "Items");
			string path2 = Path.Combine(Path.Combine("Art", "Atlases"), "BuffIcons");
			string path3 = Path.Combine(Path.Combine("Art", "Atlases"), "WeaponsAndTools");
			string path4 = Path.Combine(Path.Combine("Art", "Atlases"), "Armor");
			string path5 = Path.Combine(Path.Combine("Art", "Atlases"), "Drop");

			Sprite[] sprites = Resources.LoadAll<Sprite>(path);
			// ToDictionary throws if two sprites in one folder share a name, so each atlas needs
			// unique names; an empty folder gives an empty map.
			_items = sprites.ToDictionary(icon => icon.name);
			sprites = Resources.LoadAll<Sprite>(path2);
			_buffIcons = sprites.ToDictionary(icon => icon.name);
			sprites = Resources.LoadAll<Sprite>(path3);
			_weaponsAndTools = sprites.ToDictionary(icon => icon.name);
			sprites = Resources.LoadAll<Sprite>(path4);
			_armor = sprites.ToDictionary(icon => icon.name);
			sprites = Resources.LoadAll<Sprite>(path5);
			_drop = sprites.ToDictionary(icon => icon.name);

			Material[] materials = Resources.LoadAll<Material>("Materials");
			// Enum.Parse throws on any material whose name, ignoring case, is not a Submesh
			// member, and two materials mapping to the same member make ToDictionary throw.
			_materials = materials.ToDictionary(submesh => (Submesh)System.Enum.Parse(typeof(Submesh), submesh.name, true));


			// Frees loaded assets that nothing references; the sprites and materials survive
			// because the maps above hold them.
			Resources.UnloadUnusedAssets();
		}

		private void LoadEntity()
		{
			_entitySettings = new System.Collections.Generic.Dictionary<Terraria.Enums.EntityId, WELDAZO.Terraria.Entities.Settings.EntitySettings>();

			// Every text asset under Settings is read as one EntitySettings JSON; Add throws when
			// two files declare the same EntityId.
			var assets = Resources.LoadAll<TextAsset>("Settings");
			for (int i = 0; i < assets.Length; i++)
			{
				var settings = JsonConvert.DeserializeObject<EntitySettings>(assets[i].text);
				_entitySettings.Add(settings.EntityId, settings);
			}
		}

		/// <summary>
		/// All five rarity tiers of these rings and boots fold onto one shared key, so they show
		/// the same icon; e.g. AttackRingEpic looks up "4253". Any other item uses its own numeric
		/// value.
		/// </summary>
		public Sprite GetItemIcon(ItemId itemId)
		{
			int baseId = (short)itemId;
			if (itemId == ItemId.RegenerationRingUncommon
				|| itemId == ItemId.RegenerationRingRare
				|| itemId == ItemId.RegenerationRingAncient
				|| itemId == ItemId.RegenerationRingEpic
				|| itemId == ItemId.RegenerationRingLegendary)
			{
				baseId = 4251;
			}
			else if (itemId == ItemId.DefenceRingUncommon
			|| itemId == ItemId.DefenceRingRare
			|| itemId == ItemId.DefenceRingAncient
			|| itemId == ItemId.DefenceRingEpic
			|| itemId == ItemId.DefenceRingLegendary)
			{
				baseId = 4252;
			}
			else if (itemId == ItemId.AttackRingUncommon
			|| itemId == ItemId.AttackRingRare
			|| itemId == ItemId.AttackRingAncient
			|| itemId == ItemId.AttackRingEpic
			|| itemId == ItemId.AttackRingLegendary)
			{
				baseId = 4253;
			}
			else if (itemId == ItemId.DoubleJumpRingUncommon
			|| itemId == ItemId.DoubleJumpRingRare
			|| itemId == ItemId.DoubleJumpRingAncient
			|| itemId == ItemId.DoubleJumpRingEpic
			|| itemId == ItemId.DoubleJumpRingLegendary)
			{
				baseId = 4254;
			}
			else if (itemId == ItemId.MoveSpeedBootsUncommon
			|| itemId == ItemId.MoveSpeedBootsRare
			|| itemId == ItemId.MoveSpeedBootsAncient
			|| itemId == ItemId.MoveSpeedBootsEpic
			|| itemId == ItemId.MoveSpeedBootsLegendary)
			{
				baseId = 4250;
			}
			else if (itemId == ItemId.HealthRingUncommon
			|| itemId == ItemId.HealthRingRare
			|| itemId == ItemId.HealthRingAncient
			|| itemId == ItemId.HealthRingEpic
			|| itemId == ItemId.HealthRingLegendary)
			{
				baseId = 4272;
			}
			else if (itemId == ItemId.InvisibleRingUncommon
			|| itemId == ItemId.InvisibleRingRare
			|| itemId == ItemId.InvisibleRingAncient
			|| itemId == ItemId.InvisibleRingEpic
			|| itemId == ItemId.InvisibleRingLegendary)
			{
				baseId = 4256;
			}

			if (_items.TryGetValue(baseId.ToString(), out var result))
			{
				return result;
			}

			// On a miss, an empty atlas yields the blank sprite, but a loaded atlas with no match
			// logs an error and returns null, so callers must handle null.
			if (_items.Count == 0)
			{
				return _blankSprite;
			}

			Debug.LogError($"Can't find icon of {itemId}");
			return null;
		}

		public Sprite GetBuffIcon(Terraria.Enums.BuffId buffId)
		{
			int baseId = (int)buffId;

			if (_buffIcons.TryGetValue(baseId.ToString(), out var result))
			{
				return result;
			}

			if (_buffIcons.Count == 0)
			{
				return _blankSprite;
			}

			Debug.LogError($"Can't find icon for buff {buffId}");
			return null;
		}

		/// <summary>
		/// Unlike the icon and armor getters, a miss returns null silently, with no blank fallback
		/// even when the atlas is empty.
		/// </summary>
		public Sprite GetWeaponToolSprite(ItemId itemId)
		{
			int baseId = (short)itemId;

			if (_weaponsAndTools.TryGetValue(baseId.ToString(), out var result))
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// Armor looks up the raw item id with no tier folding, and the error log reports the
		/// number rather than the enum name.
		/// </summary>
		public Sprite GetArmorSprite(ItemId itemId)
		{
			int baseId = (short)itemId;

			if (_armor.TryGetValue(baseId.ToString(), out var result))
			{
				return result;
			}

			if (_armor.Count == 0)
			{
				return _blankSprite;
			}

			Debug.LogError($"Can't find sprite of {baseId}");
			return null;
		}

		/// <summary>
		/// Folds tiers exactly as GetItemIcon does, so all tiers share one drop sprite; a miss
		/// returns null without logging.
		/// </summary>
		public Sprite GetDropSprite(ItemId itemId)
		{
			int baseId = (short)itemId;
			if (itemId == ItemId.RegenerationRingUncommon
				|| itemId == ItemId.RegenerationRingRare
				|| itemId == ItemId.RegenerationRingAncient
				|| itemId == ItemId.RegenerationRingEpic
				|| itemId == ItemId.RegenerationRingLegendary)
			{
				baseId = 4251;
			}
			else if (itemId == ItemId.DefenceRingUncommon
			|| itemId == ItemId.DefenceRingRare
			|| itemId == ItemId.DefenceRingAncient
			|| itemId == ItemId.DefenceRingEpic
			|| itemId == ItemId.DefenceRingLegendary)
			{
				baseId = 4252;
			}
			else if (itemId == ItemId.AttackRingUncommon
			|| itemId == ItemId.AttackRingRare
			|| itemId == ItemId.AttackRingAncient
			|| itemId == ItemId.AttackRingEpic
			|| itemId == ItemId.AttackRingLegendary)
			{
				baseId = 4253;
			}
			else if (itemId == ItemId.DoubleJumpRingUncommon
			|| itemId == ItemId.DoubleJumpRingRare
			|| itemId == ItemId.DoubleJumpRingAncient
			|| itemId == ItemId.DoubleJumpRingEpic
			|| itemId == ItemId.DoubleJumpRingLegendary)
			{
				baseId = 4254;
			}
			else if (itemId == ItemId.MoveSpeedBootsUncommon
			|| itemId == ItemId.MoveSpeedBootsRare
			|| itemId == ItemId.MoveSpeedBootsAncient
			|| itemId == ItemId.MoveSpeedBootsEpic
			|| itemId == ItemId.MoveSpeedBootsLegendary)
			{
				baseId = 4250;
			}
			else if (itemId == ItemId.HealthRingUncommon
			|| itemId == ItemId.HealthRingRare
			|| itemId == ItemId.HealthRingAncient
			|| itemId == ItemId.HealthRingEpic
			|| itemId == ItemId.HealthRingLegendary)
			{
				baseId = 4272;
			}
			else if (itemId == ItemId.InvisibleRingUncommon
			|| itemId == ItemId.InvisibleRingRare
			|| itemId == ItemId.InvisibleRingAncient
			|| itemId == ItemId.InvisibleRingEpic
			|| itemId == ItemId.InvisibleRingLegendary)
			{
				baseId = 4256;
			}

			if (_drop.TryGetValue(baseId.ToString(), out var result))
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// The index is cast straight to Submesh, so any index with no loaded material, including
		/// one outside the enum, returns null.
		/// </summary>
		public Material GetChunkletMaterial(int submeshIndex)
		{
			Submesh submesh = (Submesh)submeshIndex;
			_materials.TryGetValue(submesh, out var result);
			return result;
		}

		public EntitySettings GetEntitySettings(Terraria.Enums.EntityId entityId)
		{
			// The indexer throws KeyNotFoundException for an entity with no settings file, unlike
			// the sprite getters, which return null.
			return _entitySettings[entityId];
		}
	}
}
