/*
 * Base for pooled world entities. It derives world, chunk and chunklet grid positions from
 * TrPosition, keeps the occupied chunk and world layer in step, and raises change events. Create
 * loads settings and builds controllers. Spawn registers light, forces a full position recompute,
 * then subscribes to the update and tick events; Dispose or game ejection unsubscribes. Each
 * update recomputes positions and calls the MoveChunk hooks, and each tick samples tile light for
 * UpdateStaticLight. Dispose resets the cached positions to their -32 starting values.
 */
using System;

using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;

using Terraria.Enums;
using Terraria.Structs;

using UnityEngine;

using Utilities;
using Utilities.Pool;

using Quaternion = UnityEngine.Quaternion;

namespace WELDAZO.Terraria.Entities
{
	public class Entity : IEntity, IPoolable
	{
		#region Events

		/// <summary>
		/// The events start with empty handlers, so raising them needs no null check.
		/// </summary>
		public event Action<IEntity, Vector1i, Vector1i> ChunkPositionChanhged = (a, b, c) => { };
		public event Action<IEntity, Vector2i, Vector2i> WorldPositionChanhged = (a, b, c) => { };
		public event Action<IEntity, Vector2i, Vector2i> ChunkletPositionChanhged = (a, b, c) => { };
		public event Action<WorldLayer, WorldLayer> WorldLayerChanged = (a, b) => { };

		#endregion

		protected IMainInstance MainInstance;

		#region Fields

		private Vector2 _velocity;
		/// <summary>
		/// The -32 start values make any position at zero or above differ, so the first update
		/// fires every setter.
		/// </summary>
		private Vector1i _currentPosChunk = new Vector1i(-32);
		private Vector2i _currentWorldPos = new Vector2i(-32, -32);
		private Vector2i _currentPosChunklet = new Vector2i(-32, -32);
		private IChunk _occupiedChunk;
		private WorldLayer _worldLayer;

		#endregion

		#region Public Properties

		public virtual EntityBehavior Behavior => Settings.Behaviour.Behavior;
		public virtual EntityId EntityId => Settings.EntityId;
		public virtual MiniMapPointType MiniMapPointType => MiniMapPointType.None;

		public virtual float LightIntensity => 0F;
		public virtual float LightRadius => 0F;

		public Vector2 TrPosition { get; set; }
		public Quaternion TrRotation { get; set; }

		/// <summary> Entity was disposed. </summary>
		public bool Disposed { get; private set; }

		public Vector1i CurrentPosChunk
		{
			get { return _currentPosChunk; }
			protected set
			{
				Vector1i pos = _currentPosChunk;
				_currentPosChunk = value;
				// Assigning OccupiedChunk moves chunk membership through RemoveFromChunk and
				// AddToChunk before the event fires.
				OccupiedChunk = MainInstance.World.GetChunk(_currentPosChunk);
				ChunkPositionChanhged(this, pos, _currentPosChunk);
			}
		}

		public Vector2i CurrentPosWorld
		{
			get { return _currentWorldPos; }
			protected set
			{
				Vector2i pos = _currentWorldPos;
				_currentWorldPos = value;
				// The layer follows the world y position, and the minimap point is redrawn on
				// every world cell change.
				CurrentWorldLayer = MainInstance.World.WorldPosToLayer(_currentWorldPos.y);
				UpdatePositionOnMiniMap(CurrentPosWorld, true);
				WorldPositionChanhged(this, pos, _currentWorldPos);
			}
		}

		public Vector2i CurrentPosChunklet
		{
			get { return _currentPosChunklet; }
			protected set
			{
				Vector2i pos = _currentPosChunklet;
				_currentPosChunklet = value;
				// RecalcBiome receives the previous chunklet position.
				RecalcBiome(pos);
				ChunkletPositionChanhged(this, pos, _currentPosChunklet);
			}
		}

		public virtual Bounds Bounds
		{
			get
			{
				// TrPosition is the bottom-left corner. For example, size 2x3 at (10,5) gives
				// centre (11,6.5).
				return new Bounds(
					new Vector2(TrPosition.x + Settings.Size.X / 2F,
						TrPosition.y + Settings.Size.Y / 2F), new Vector3(Settings.Size.X,
						Settings.Size.Y, 1F));
			}
		}

		public Vector2i BoundsSizeInt { get; private set; }

		public EntitySettings Settings { get; private set; }

		public IChunk OccupiedChunk
		{
			get => _occupiedChunk;
			protected set
			{
				// The old chunk is always left first; a null value, as set in Dispose, only
				// detaches.
				RemoveFromChunk();
				if (value == null)
				{
					_occupiedChunk = null;
				}
				else
				{
					_occupiedChunk = value;
					AddToChunk();
				}
			}
		}

		public MovementBaseData MovementBaseData { get; protected set; }

		public WorldLayer CurrentWorldLayer
		{
			get => _worldLayer;
			set
			{
				// No event for an unchanged layer. Handlers run before the field is stored, so
				// reading the property inside them still gives the old layer.
				if (_worldLayer == value) return;
				WorldLayerChanged.Invoke(_worldLayer, value);
				_worldLayer = value;
			}
		}

		#endregion

		#region Public Methods

		public virtual void Create(IMainInstance mainInstance, EntityId entityId)
		{
			MainInstance = mainInstance;
			Settings = MainInstance.ResourceManager.GetEntitySettings(entityId);

			// Size is rounded up per axis, so a width of 1.5 becomes 2.
			BoundsSizeInt = new Vector2i(Mathf.CeilToInt(Settings.Size.X), Mathf.CeilToInt(Settings.Size.Y));

			CreateController(mainInstance);
		}

		protected virtual void CreateController(IMainInstance mainInstance) { }

		protected virtual void Spawn()
		{
			if (LightRadius > 0)
			{
				MainInstance.IlluminationManager.UpdateEmissiveEntities(this, true);
			}

			// Positions are set before the update and tick subscriptions, so the first OnUpdated
			// starts from current values.
			ForceUpdateCurrentPosition();

			MainInstance.GameEjected += OnGameEjected;
			MainInstance.UnityEvents.OnUpdate += OnUpdated;
			MainInstance.UnityEvents.OnTick += OnTicked;
		}

		public virtual void UpdateStaticLight(Vector4 blockLight) { }

		protected virtual void RecalcBiome(Vector2i lastPos)
		{
		}

		private void OnGameEjected()
		{
			// Ejection drops the same subscriptions as Dispose but leaves chunk and light state
			// alone.
			MainInstance.GameEjected -= OnGameEjected;
			MainInstance.UnityEvents.OnUpdate -= OnUpdated;
			MainInstance.UnityEvents.OnTick -= OnTicked;
		}

		/// <summary> Recalculate current chunk, chunklet and world position, and invokes it events </summary>
		protected void UpdateCurrentPosition()
		{
			Vector2i worldPos = TrPosition.ToV2i();
			// The chunk x is x/32 floored and multiplied by 32. For example, x=70 gives 64, and
			// x=-5 gives -32.
			Vector1i chunkPos = new Vector1i(MathHelper.Floor(worldPos.x * 1F / 32F) * 32);
			Vector2i chunkletPos = new Vector2i(chunkPos.x, MathHelper.Floor(worldPos.y * 1F / 32F) * 32);

			// The world position is set first; its setter updates the layer and minimap.
			if (worldPos.Equals(CurrentPosWorld) == false) CurrentPosWorld = worldPos;

			// If a world-position handler disposed the entity, chunk tracking stops here.
			if (Disposed) return;

			if (chunkPos.Equals(CurrentPosChunk) == false)
			{
				// A horizontal chunk change also sets the chunklet, so the vertical check below
				// finds nothing left to do for that move.
				if (chunkPos.x > CurrentPosChunk.x)
				{
					CurrentPosChunk = chunkPos;
					CurrentPosChunklet = chunkletPos;
					MoveChunk(MoveDirection.Right);
				}

				if (chunkPos.x < CurrentPosChunk.x)
				{
					CurrentPosChunk = chunkPos;
					CurrentPosChunklet = chunkletPos;
					MoveChunk(MoveDirection.Left);
				}
			}

			if (chunkletPos.Equals(CurrentPosChunklet) == false)
			{
				if (chunkletPos.y > CurrentPosChunklet.y)
				{
					CurrentPosChunklet = chunkletPos;
					MoveChunk(MoveDirection.Up);
				}

				if (chunkletPos.y < CurrentPosChunklet.y)
				{
					CurrentPosChunklet = chunkletPos;
					MoveChunk(MoveDirection.Down);
				}
			}
		}

		public virtual void ForceUpdateCurrentPosition()
		{
			Vector2i worldPos = TrPosition.ToV2i();
			Vector1i chunkPos = new Vector1i(MathHelper.Floor(worldPos.x * 1F / 32F) * 32);
			Vector2i chunkletPos = new Vector2i(chunkPos.x, MathHelper.Floor(worldPos.y * 1F / 32F) * 32);

			// All three setters run unconditionally and fire their events. The chunk is set first,
			// so the occupied chunk is known before the world-position handlers run.
			CurrentPosChunk = chunkPos;
			CurrentPosWorld = worldPos;
			CurrentPosChunklet = chunkletPos;
		}

		protected virtual void UpdatePositionOnMiniMap(Vector2i currentPosWorld, bool draw)
		{
			// Only entities with a minimap point type touch the minimap.
			if (MiniMapPointType != MiniMapPointType.None)
				MainInstance.World.UpdatePoint(MiniMapPointType, currentPosWorld, draw);
		}

		protected virtual void MoveChunk(MoveDirection direction)
		{
		}

		public virtual void OnUpdated() { UpdateCurrentPosition(); }

		public virtual void OnTicked(long tick) { UpdateLight(); }

		public virtual void AddToChunk()
		{
		}

		public virtual void RemoveFromChunk()
		{
		}

		/// <summary> Recalculate light value for entity based on light of tile where he is. </summary>
		private void UpdateLight()
		{
			LightData sunLight = MainInstance.World.GetLightData(CurrentPosWorld);

			// Light levels are scaled by 127 into 0..1, so 127 becomes 1 and 64 becomes about
			// 0.504.
			float sun = (sunLight.SkyLight * 1F / 127F);
			float block = (sunLight.BlockLight * 1F / 127F);
			// Entities that ignore collision always get full block light.
			if (MovementBaseData.IgnoreCollision) block = 1F;

			Vector4 finalLight = new Vector4(sun, block, 1F, 0F);

			UpdateStaticLight(finalLight);
		}

		public virtual bool IsCached { get; set; }

		public virtual void Dispose()
		{
			MainInstance.GameEjected -= OnGameEjected;
			MainInstance.UnityEvents.OnUpdate -= OnUpdated;
			MainInstance.UnityEvents.OnTick -= OnTicked;

			if (LightRadius > 0F)
			{
				MainInstance.IlluminationManager.UpdateEmissiveEntities(this, false);
			}

			// Clearing OccupiedChunk calls RemoveFromChunk on the current chunk.
			OccupiedChunk = null;

			_currentPosChunk = new Vector1i(-32);
			_currentWorldPos = new Vector2i(-32, -32);
			_currentPosChunklet = new Vector2i(-32, -32);

			// Disposed stays true until OnGetFromPool clears it.
			Disposed = true;
		}

		public virtual void OnGetFromPool() { Disposed = false; }

		/// <summary>
		/// Pooled entities are parked at (-100,-100).
		/// </summary>
		public virtual void OnPutToPool() { TrPosition = new Vector2(-100F, -100F); }

		public virtual void OnPoolInitialize() { }

		#endregion
	}
}
