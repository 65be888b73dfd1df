/*
 * Keeps the object pools for the menu and in-game objects of a Unity scene, and hands objects out
 * and takes them back through typed Get and Put methods. InitializeMenu and InitializeGame build
 * the fixed pools. Particle, entity and entity-object pools are instead created lazily, one per
 * id, inside dictionaries the first time that id is requested. Flags set by the Initialize and
 * Clear methods decide whether a returned object goes back to its pool or is destroyed. Gets and
 * puts lock the pool object, and returns of Unity objects made off the main thread are queued as
 * main-thread tasks.
 */
using System.Collections.Generic;
using Enums = Terraria.Enums;
using Terraria;
using Terraria.Client.GUI;
using WELDAZO.Terraria.AssetBundles;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.ThreadTask;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using Utilities.Pool;
using ThreadProcessor = Terraria.ThreadPool.ThreadProcessor;

namespace WELDAZO.Terraria.Pool
{
    /// <summary>
    /// A MonoBehaviour, so its serialized references come from the Unity scene; it also implements
    /// IPoolManager, which callers can use to reach the pools.
    /// </summary>
    public class PoolManager : MonoBehaviour, IPoolManager
    {
        /// <summary>
        /// Each Min/Max pair below is passed as the first two constructor arguments of its matching
        /// ObjectPool in InitializeMenu or InitializeGame.
        /// </summary>
        private readonly int MinChunkletGOCapacity = 25;
        private readonly int MaxChunkletGOCapacity = 35;

        private readonly int MinMeshDataCapacity = 6;
        private readonly int MaxMeshDataCapacity = 10;

        private readonly int MinChunkCapacity = 6;
        private readonly int MaxChunkCapacity = 7;

        /// <summary>
        /// Item viewers get by far the widest range (60 to 200), against single digits for the
        /// chunk and mesh pools.
        /// </summary>
        private readonly int MinItemViewerCapacity = 60;
        private readonly int MaxItemViewerCapacity = 200;

        private readonly int MinEffectViewerCapacity = 3;
        private readonly int MaxEffectViewerCapacity = 10;

        /// <summary>
        /// This pair is shared: PlayerBanners, LanguageBanners and QuestBanners are built with
        /// these same 1 and 10 values, so changing them resizes all four banner pools.
        /// </summary>
        private readonly int MinWorldBannerViewerCapacity = 1;
        private readonly int MaxWorldBannerViewerCapacity = 10;

        private readonly int MinFloatingCombatTextCapacity = 3;
        private readonly int MaxFloatingCombatTextCapacity = 10;

        /// <summary>
        /// Source objects that the fixed pools are built from; each is passed as a gameObject into
        /// GoActions, and InitializeMenu or InitializeGame throws if the one it needs is
        /// unassigned.
        /// </summary>
        [SerializeField] private ChunkletGO _chunkletGo;
        [SerializeField] private SelectedItemViewer _selectedItemViewer;
        [SerializeField] private PlayerBannerView _playerBannerView;
        [SerializeField] private WorldBanerView _worldBanerView;
        [SerializeField] private LanguageBannerView _languageBannerView;
        [SerializeField] private EffectViewer _effectViewer;
        [SerializeField] private ExplodingCorpseController _explodingCorpseController;
        [SerializeField] private FloatingCombatText _floatingCombatText;
        [SerializeField] private CoinView _coin;
        [SerializeField] private QuestBannerView _questBannerView;

        /// <summary>
        /// Parent objects paired with the source objects above in each GoActions; _entityContainer
        /// and _particleContainer serve the lazily created per-id pools.
        /// </summary>
        [SerializeField] private GameObject _chunkletGOContainer;
        [SerializeField] private GameObject _itemVieverContainer;
        [SerializeField] private GameObject _playerBannerContainer;
        [SerializeField] private GameObject _worldBannerContainer;
        [SerializeField] private GameObject _effectVieverContainer;
        [SerializeField] private GameObject _explodingCorpseControllerContainer;
        [SerializeField] private GameObject _floatingCombatTextContainer;
        [SerializeField] private GameObject _entityContainer;
        [SerializeField] private GameObject _particleContainer;
        [SerializeField] private GameObject _coinsContainer;
        [SerializeField] private GameObject _languageContainer;
        [SerializeField] private GameObject _questContainer;

        /// <summary>
        /// Asset lookups keyed by ParticleType and EntityId; they supply the gameObject for pools
        /// created on demand in GetParticles and GetEntityGO.
        /// </summary>
        [SerializeField] private ParticleBox _particleBox;
        [SerializeField] private EntityBox _entityBox;

        /// <summary>
        /// Set only by Init; passed to the Chunk pool actions and to every Create call on new
        /// particles and entities, so Init must run before InitializeGame.
        /// </summary>
        private IMainInstance _mainInstance;

        /// <summary>
        /// _menuActive is true between InitializeMenu and ClearMenu, and _gameActive between
        /// InitializeGame and ClearGame. While a flag is false, Put destroys objects of that group
        /// instead of pooling them.
        /// </summary>
        private bool _menuActive;
        private bool _gameActive;

        public ObjectPool<CoinView> FlyingCoins { get; private set; }

        public ObjectPool<ChunkletGO> ChunkletGOs { get; private set; }

        public ObjectPool<Chunk> Chunks { get; private set; }

        public ObjectPool<MeshData> MeshDatas { get; private set; }

        public ObjectPool<SelectedItemViewer> SelectedItemViewers { get; private set; }

        /// <summary>
        /// Starts empty in InitializeGame and gains one pool per ParticleType the first time
        /// GetParticles sees that type.
        /// </summary>
        public Dictionary<ParticleType, ObjectPool<ParticlesGO>> ParticlesGOs { get; private set; }

        public ObjectPool<WorldBanerView> WorldBanners { get; private set; }

        public ObjectPool<PlayerBannerView> PlayerBanners { get; private set; }

        public ObjectPool<LanguageBannerView> LanguageBanners { get; private set; }

        /// <summary>
        /// Filled lazily by GetEntity through AddEntityToPool; the key picks which concrete Entity
        /// subclass the pool's actions produce.
        /// </summary>
        public Dictionary<Enums.EntityId, ObjectPool<Entity>> Entities { get; private set; }

        public ObjectPool<EffectViewer> EffectViewers { get; private set; }

        public ObjectPool<FloatingCombatText> FloatingCombatText { get; private set; }

        public ObjectPool<ExplodingCorpseController> ExplodingCorpseController { get; private set; }

        /// <summary>
        /// Filled lazily by GetEntityGO from _entityBox; Put(EntityGO) finds its pool through the
        /// object's own EntityId.
        /// </summary>
        public Dictionary<Enums.EntityId, ObjectPool<EntityGO>> EntityGOs { get; private set; }
        
        public ObjectPool<QuestBannerView> QuestBanners { get; private set; }

        private void Awake()
        {
            // Hands this manager's game object to DontDestroyOnLoadManager as soon as Unity wakes
            // the component.
            DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);
        }

        public void Init(IMainInstance mainInstance)
        {
            // Only stores the reference; nothing is rebuilt, so pools made earlier keep the value
            // they captured.
            _mainInstance = mainInstance;
        }

        public void InitializeMenu()
        {
            // Every menu pool is built anew on each call, so calling InitializeMenu again replaces
            // the old pools instead of reusing them.
            WorldBanners = new ObjectPool<WorldBanerView>(
                MinWorldBannerViewerCapacity,
                MaxWorldBannerViewerCapacity,
                new GoActions<WorldBanerView>(_worldBanerView.gameObject, _worldBannerContainer),
                true);

            // Player and language banners reuse the world banner capacities rather than having
            // their own.
            PlayerBanners = new ObjectPool<PlayerBannerView>(
                MinWorldBannerViewerCapacity,
                MaxWorldBannerViewerCapacity,
                new GoActions<PlayerBannerView>(_playerBannerView.gameObject, _playerBannerContainer),
                true);

            LanguageBanners = new ObjectPool<LanguageBannerView>(
                MinWorldBannerViewerCapacity,
                MaxWorldBannerViewerCapacity,
                new GoActions<LanguageBannerView>(_languageBannerView.gameObject, _languageContainer),
                true);

            // Only after this do menu Puts return banners to their pools instead of destroying
            // them.
            _menuActive = true;
        }

        public void ClearMenu()
        {
            // The null-conditional calls let ClearMenu run before InitializeMenu without throwing;
            // the pool properties stay assigned to the cleared pools.
            WorldBanners?.Clear();
            PlayerBanners?.Clear();
            LanguageBanners?.Clear();
            // From here on, any banner handed back through Put is destroyed on the main thread
            // instead of pooled.
            _menuActive = false;
        }

        public void InitializeGame()
        {
            // The Chunk pool is the only fixed pool whose actions receive _mainInstance, which is
            // why Init must come first.
            Chunks = new ObjectPool<Chunk>(MinChunkCapacity, MaxChunkCapacity,
                new NonGOActions<Chunk>(_mainInstance), true);

            ChunkletGOs = new ObjectPool<ChunkletGO>(
                MinChunkletGOCapacity,
                MaxChunkletGOCapacity,
                new GoActions<ChunkletGO>(_chunkletGo.gameObject, _chunkletGOContainer),
                true);

            MeshDatas = new ObjectPool<MeshData>(MinMeshDataCapacity, MaxMeshDataCapacity,
                new NonGOActions<MeshData>(), true);

            SelectedItemViewers = new ObjectPool<SelectedItemViewer>(
                MinItemViewerCapacity,
                MaxItemViewerCapacity,
                new GoActions<SelectedItemViewer>(_selectedItemViewer.gameObject, _itemVieverContainer),
                true);

            EffectViewers = new ObjectPool<EffectViewer>(
                MinEffectViewerCapacity,
                MaxEffectViewerCapacity,
                new GoActions<EffectViewer>(_effectViewer.gameObject, _effectVieverContainer),
                true);

            FloatingCombatText = new ObjectPool<FloatingCombatText>(
                MinFloatingCombatTextCapacity,
                MaxFloatingCombatTextCapacity,
                new GoActions<FloatingCombatText>(_floatingCombatText.gameObject, _floatingCombatTextContainer),
                true);

            // A single corpse controller (min 1, max 1) and a fixed 20 flying coins; these two use
            // literal capacities instead of the named pairs.
            ExplodingCorpseController = new ObjectPool<ExplodingCorpseController>(1, 1, new GoActions<ExplodingCorpseController>(
                _explodingCorpseController.gameObject, _explodingCorpseControllerContainer), true);
            FlyingCoins = new ObjectPool<CoinView>(20, 20, new GoActions<CoinView>(_coin.gameObject, _coinsContainer), true);
            // Quest banners belong to the game group: they are cleared by ClearGame and their Put
            // checks _gameActive, even though they use the menu banner capacities.
            QuestBanners = new ObjectPool<QuestBannerView>(MinWorldBannerViewerCapacity,
                MaxWorldBannerViewerCapacity, new GoActions<QuestBannerView>(_questBannerView.gameObject, _questContainer), true);

            // The three dictionaries start empty on every call; their pools appear only as ids are
            // requested.
            Entities = new Dictionary<Enums.EntityId, ObjectPool<Entity>>();
            ParticlesGOs = new Dictionary<ParticleType, ObjectPool<ParticlesGO>>();
            EntityGOs = new Dictionary<Enums.EntityId, ObjectPool<EntityGO>>();

            // Set last, so game Puts start returning objects to pools only once every game pool
            // exists.
            _gameActive = true;
        }

        public void ClearGame()
        {
            // Each fixed pool is cleared through ?. so ClearGame is safe to call before
            // InitializeGame; the properties keep their cleared pools until InitializeGame
            // replaces them.
            Chunks?.Clear();
            MeshDatas?.Clear();
            ChunkletGOs?.Clear();
            EffectViewers?.Clear();
            SelectedItemViewers?.Clear();
            ExplodingCorpseController?.Clear();
            FloatingCombatText?.Clear();

            // Each per-id pool is cleared first, then the dictionary itself is emptied, so a later
            // GetEntity after InitializeGame rebuilds pools from scratch via AddEntityToPool.
            if (Entities != null)
            {
                foreach (var pool in Entities)
                {
                    pool.Value.Clear();
                }

                Entities?.Clear();
            }

            if (ParticlesGOs != null)
            {
                foreach (var pool in ParticlesGOs)
                {
                    pool.Value.Clear();
                }

                ParticlesGOs?.Clear();
            }

            if (EntityGOs != null)
            {
                foreach (var pool in EntityGOs)
                {
                    pool.Value.Clear();
                }

                EntityGOs?.Clear();
            }

            QuestBanners?.Clear();
            FlyingCoins?.Clear();
            // Once false, Put(ParticlesGO), Put(Entity) and Put(EntityGO) skip the dictionary
            // lookup, which would otherwise throw KeyNotFoundException against the emptied
            // dictionaries.
            _gameActive = false;
        }

        /// <summary>
        /// Formats a debug line from the pool's Count; for name "Chunks" and a Count of 4 it
        /// returns "Chunks size - 4".
        /// </summary>
        public string ShowSize<T>(string name, ObjectPool<T> pool) where T: IPoolable
        {
            return $"{name} size - {pool.Count}";
        }

        /// <summary>
        /// Locks the pool object itself, the same monitor ThreadSafePut takes, so a get and a put
        /// on one pool never interleave. Before InitializeMenu the pool is null and lock throws
        /// ArgumentNullException.
        /// </summary>
        public WorldBanerView GetWorldBanner()
        {
            lock (WorldBanners)
            {
                return WorldBanners.Get();
            }
        }

        /// <summary>
        /// Banners go back to their pool only while the menu is active. Otherwise their game object
        /// is destroyed, on the main thread or through a queued main-thread task.
        /// </summary>
        public void Put(WorldBanerView worldBanner)
        {
            if (_menuActive)
            {
                ThreadSafePut(WorldBanners, worldBanner);
            }
            else
            {
                ThreadSafeDestroy(worldBanner);
            }
        }

        public PlayerBannerView GetPlayerBanner()
        {
            lock (PlayerBanners)
            {
                return PlayerBanners.Get();
            }
        }

        public void Put(PlayerBannerView playerBanner)
        {
            if (_menuActive)
            {
                ThreadSafePut(PlayerBanners, playerBanner);
            }
            else
            {
                ThreadSafeDestroy(playerBanner);
            }
        }

        public LanguageBannerView GetLanguageBanner()
        {
            lock (LanguageBanners)
            {
                return LanguageBanners.Get();
            }
        }

        public void Put(LanguageBannerView languageBanner)
        {
            if (_menuActive)
            {
                ThreadSafePut(LanguageBanners, languageBanner);
            }
            else
            {
                ThreadSafeDestroy(languageBanner);
            }
        }

        /// <summary>
        /// Like the other fixed-pool getters, this relies on InitializeGame having run, since
        /// locking a null pool throws.
        /// </summary>
        public Chunk GetChunk()
        {
            lock (Chunks)
            {
                return Chunks.Get();
            }
        }

        public void Put(Chunk chunk)
        {
            if (_gameActive)
            {
                // Passing false puts the chunk straight into the pool from whatever thread calls
                // it, with no main-thread hop.
                ThreadSafePut(Chunks, chunk, false);
            }
            else
            {
                // With isMain false nothing is destroyed: the chunk is simply not taken back into
                // any pool.
                ThreadSafeDestroy(chunk, false);
            }
        }

        public MeshData GetMeshData()
        {
            lock (MeshDatas)
            {
                return MeshDatas.Get();
            }
        }

        /// <summary>
        /// Можно делать в любом потоке.
        /// </summary>
        public void Put(MeshData meshData)
        {
            if (_gameActive)
            {
                // Puts straight into the pool under its lock from the calling thread, without
                // queuing a main-thread task.
                ThreadSafePut(MeshDatas, meshData, false);
            }
            else
            {
                ThreadSafeDestroy(meshData, false);
            }
        }

        public ChunkletGO GetChunkletGo()
        {
            lock (ChunkletGOs)
            {
                return ChunkletGOs.Get();
            }
        }

        public void Put(ChunkletGO chunkletGo)
        {
            if (_gameActive)
            {
                // ChunkletGO and the other GameObject-backed types use the default isMain true, so
                // a put from a worker thread is deferred to the main thread.
                ThreadSafePut(ChunkletGOs, chunkletGo);
            }
            else
            {
                ThreadSafeDestroy(chunkletGo);
            }
        }

        public SelectedItemViewer GetSelectedItemViewer()
        {
            lock (SelectedItemViewers)
            {
                return SelectedItemViewers.Get();
            }
        }

        public void Put(SelectedItemViewer itemViewer)
        {
            if (_gameActive)
            {
                ThreadSafePut(SelectedItemViewers, itemViewer);
            }
            else
            {
                ThreadSafeDestroy(itemViewer);
            }
        }

        public ParticlesGO GetParticles(ParticleType id)
        {
            lock (ParticlesGOs)
            {
                // The whole lookup and creation runs under the dictionary's lock, so two threads
                // asking for a new type cannot both add a pool for it.
                ParticlesGO particle = null;

                // First request for this type: fetch its asset, build a 1..1 pool around it, then
                // take an instance and Create it.
                if (!ParticlesGOs.ContainsKey(id))
                {
                    var go = _particleBox.GetAsset(id).gameObject;

                    // A missing asset yields null to the caller, and no pool is added, so the next
                    // request for this id tries again.
                    if (go == null)
                    {
                        return null;
                    }

                    ParticlesGOs.Add(id,
                        new ObjectPool<ParticlesGO>(1, 1, new GoActions<ParticlesGO>(go, _particleContainer),
                            true));
                    // A newly built pool's first instance always gets Create with the main
                    // instance before it is handed out.
                    particle = ParticlesGOs[id].Get();
                    particle.Create(_mainInstance);
                }
                else
                {
                    // Count above zero means a previously returned particle is waiting and is
                    // handed back without Create. When Count is zero, the instance Get returns is
                    // treated as new and gets Create.
                    if (ParticlesGOs[id].Count > 0)
                    {
                        particle = ParticlesGOs[id].Get();
                    }
                    else
                    {
                        particle = ParticlesGOs[id].Get();
                        particle.Create(_mainInstance);
                    }
                }

                return particle;
            }
        }

        public void Put(ParticlesGO particle)
        {
            if (_gameActive)
            {
                // The pool is found by particle.Type, so the particle must come from GetParticles
                // for a type whose pool exists.
                ThreadSafePut(ParticlesGOs[particle.Type], particle);
            }
            else
            {
                ThreadSafeDestroy(particle);
            }
        }

        public Entity GetEntity(Enums.EntityId id)
        {
            // Same lazy pattern as GetParticles, but pools are built by AddEntityToPool from the
            // id alone, with no asset lookup and no null return.
            lock (Entities)
            {
                Entity entity = null;

                if (!Entities.ContainsKey(id))
                {
                    entity = AddEntityToPool(id);
                }
                else
                {
                    // Only entities taken from a non-empty pool skip Create. Ones from an empty
                    // pool, like ones from a newly added pool, are created with this id.
                    if (Entities[id].Count > 0)
                    {
                        entity = Entities[id].Get();
                    }
                    else
                    {
                        entity = Entities[id].Get();
                        entity.Create(_mainInstance, id);
                    }
                }

                return entity;
            }
        }

        public void Put(Entity entity)
        {
            if (_gameActive)
            {
                // Entities are returned with isMain false, so any thread may put them and they are
                // never queued for the main thread.
                ThreadSafePut(Entities[entity.EntityId], entity, false);
            }
            else
            {
                // Outside a game the entity is simply dropped rather than destroyed, since no
                // GameObject is touched for it.
                ThreadSafeDestroy(entity,false);
            }
        }

        /// <summary>
        /// Adds a 1..1 Entity pool for the id, chosen by which NonGOActions subclass it gets, then
        /// returns its first instance already created. Callers must hold the Entities lock and must
        /// know the id is absent, since Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Entity AddEntityToPool(Enums.EntityId entityId)
        {
            switch (entityId)
            {
                case Enums.EntityId.Player:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<Entities.Players.PlayerClient>(), true));
                    break;

                case Enums.EntityId.PotionSeller:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<PotionSeller>(), true));
                    break;

                case Enums.EntityId.Guide:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<Guide>(), true));
                    break;
                // All these flying ids share one HostileFlyingEntity pool type; each id still gets
                // its own pool instance keyed by that id.
                case Enums.EntityId.BatHell:
                case Enums.EntityId.BatForest:
                case Enums.EntityId.BatSnow:
                case Enums.EntityId.BatDesert:
                case Enums.EntityId.BatJungle:
                case Enums.EntityId.AirWhelp:
                case Enums.EntityId.FlyingBug_1:
                case Enums.EntityId.FlyingBug_2:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<HostileFlyingEntity>(), true));
                    break;

                case Enums.EntityId.Shark:
                case Enums.EntityId.Piranha:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<HostileSwimmingEntity>(), true));
                    break;

                case Enums.EntityId.SwampThing:
                case Enums.EntityId.SnowMan:
                case Enums.EntityId.ZombieSanta:
                case Enums.EntityId.ZombieSlimed:
                case Enums.EntityId.ZombieSpored:
                case Enums.EntityId.ZombieSwamp:
                case Enums.EntityId.ZombieTourist:
                case Enums.EntityId.ZombieTwiggiy:
                case Enums.EntityId.ZombieFemale:
                case Enums.EntityId.ZombieGroom:
                case Enums.EntityId.ZombieNurse:
                case Enums.EntityId.ZombiePincushion:
                case Enums.EntityId.ZombieBride:
                case Enums.EntityId.ZombieBlood:
                case Enums.EntityId.ZombieBald:
                case Enums.EntityId.Hound:
                case Enums.EntityId.SpiderDesert:
                case Enums.EntityId.SpiderForest:
                case Enums.EntityId.SpiderHell:
                case Enums.EntityId.SpiderJungle:
                case Enums.EntityId.SpiderSnow:
                case Enums.EntityId.ZombieDesert:
                case Enums.EntityId.ZombieForest:
                case Enums.EntityId.ZombieHell:
                case Enums.EntityId.ZombieJungle:
                case Enums.EntityId.ZombieSnow:
                case Enums.EntityId.GolemDesert:
                case Enums.EntityId.GolemJungle:
                case Enums.EntityId.GolemSnow:
                case Enums.EntityId.WerewolfDesert:
                case Enums.EntityId.WerewolfSnow:
                case Enums.EntityId.WerewolfJungle:
                case Enums.EntityId.ArmoredSkeletonDesert:
                case Enums.EntityId.ArmoredSkeletonSnow:
                case Enums.EntityId.ArmoredSkeletonJungle:
                case Enums.EntityId.ImpMelee:
                case Enums.EntityId.SpawnMelee:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<HostileEntity>(), true));
                    break;

                case Enums.EntityId.SlimeSnow:
                case Enums.EntityId.SlimeJungle:
                case Enums.EntityId.SlimeHell:
                case Enums.EntityId.SlimeForest:
                case Enums.EntityId.SlimeDesert:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<Slime>(), true));
                    break;

                case Enums.EntityId.Butterfly:
                case Enums.EntityId.Crow:
                case Enums.EntityId.Duck:
                    Entities.Add(entityId,
                        new ObjectPool<Entity>(1, 1, new NonGOActions<PeacefulFlyingEntity>(), true));
                    break;
                     
                // For example, Cow maps here, so its pool produces
                // PeacefulWalkingEntity<RoamCreatureAction>, while ZombieSnow above maps to
                // HostileEntity.
                case Enums.EntityId.Chicken:
                case Enums.EntityId.Cow:               
                case Enums.EntityId.HeartMob:
                case Enums.EntityId.Pig:
                case Enums.EntityId.Rabbit:
                case Enums.EntityId.Sheep:
                case Enums.EntityId.Bug:
                case Enums.EntityId.Worm:
                case Enums.EntityId.Raccoon:
                case Enums.EntityId.Fox:
                    Entities.Add(entityId,
                        new ObjectPool<Entity>(1, 1, new NonGOActions<PeacefulWalkingEntity<Entities.Actions.RoamCreatureAction>>(), true));
                    break;

                case Enums.EntityId.DarkSpirit:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<DarkSpirit>(), true));
                    break;

                case Enums.EntityId.MegaZombie:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<MegaZombie>(), true));
                    break;

                case Enums.EntityId.MegaSkeleton:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<MegaSkeleton>(), true));
                    break;

                case Enums.EntityId.MegaSlime:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<MegaSlime>(), true));
                    break;

                case Enums.EntityId.Wyvern:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<Wyvern>(), true));
                    break;
                
                case Enums.EntityId.FlyingInsect_1:
                case Enums.EntityId.FlyingInsect_2:
                case Enums.EntityId.DeamonFamale:
                case Enums.EntityId.DeamonMale:
                    Entities.Add(entityId,
                        new ObjectPool<Entity>(1, 1, new NonGOActions<HostileFlyingShootingEntity>(), true));
                    break;

                case Enums.EntityId.Wisp:
                    Entities.Add(entityId,
                        new ObjectPool<Entity>(1, 1, new NonGOActions<Wisp>(), true));
                    break;

                case Enums.EntityId.SkeletonArcher:
                case Enums.EntityId.SpickedSlimeDesert:
                case Enums.EntityId.SpickedSlimeSnow:
                case Enums.EntityId.SpickedSlimeJungle:
                case Enums.EntityId.WizardOfFire:
                case Enums.EntityId.WizardOfCold:
                case Enums.EntityId.WizardOfPoison:
                case Enums.EntityId.ImpRange:
                case Enums.EntityId.SpawnRange:
                case Enums.EntityId.FireImp:
                    Entities.Add(entityId,
                        new ObjectPool<Entity>(1, 1, new NonGOActions<HostileWalkingRangedEntity>(), true));
                    break;

                case Enums.EntityId.Item:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<Drop>(), true));
                    break;
                
                case Enums.EntityId.Projectile:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<Projectiles.BaseProjectile>(), true));
                    break;
                // Any id not listed, such as one added to EntityId later without a case here,
                // falls back to a LivingCreature pool instead of failing.
                default:
                    Entities.Add(entityId, new ObjectPool<Entity>(1, 1, new NonGOActions<LivingCreature>(), true));
                    break;
            }

            // Create receives both the main instance and the id, so entities of one subclass
            // (HostileEntity, say) still know which EntityId they represent.
            var entity = Entities[entityId].Get();
            entity.Create(_mainInstance, entityId);
            return entity;
        }

        public EntityGO GetEntityGO(Enums.EntityId id)
        {
            // This takes the Entities lock, not EntityGOs, so entity-object requests serialize
            // with GetEntity calls as well as with each other.
            lock (Entities)
            {
                EntityGO entityGO = null;

                if (!EntityGOs.ContainsKey(id))
                {
                    // Asset comes from _entityBox by id; when it has no gameObject, null is
                    // returned and no pool is registered.
                    var go = _entityBox.GetAsset(id).gameObject;

                    if (go == null)
                    {
                        return null;
                    }

                    // New entity-object pools reuse _entityContainer for all ids; unlike particles
                    // and entities, no Create call follows.
                    EntityGOs.Add(id,
                        new ObjectPool<EntityGO>(1, 1, new GoActions<EntityGO>(go, _entityContainer), true));
                    entityGO = EntityGOs[id].Get();
                }
                else
                {
                    // Both branches just call Get, since entity objects need no Create; Count only
                    // tells whether a returned instance is being reused.
                    if (EntityGOs[id].Count > 0)
                    {
                        entityGO = EntityGOs[id].Get();
                    }
                    else
                    {
                        entityGO = EntityGOs[id].Get();
                    }
                }

                return entityGO;
            }
        }

        public void Put(EntityGO entityGO)
        {
            if (_gameActive)
            {
                // EntityGO carries its own EntityId, which selects the pool; the put is
                // main-thread bound like other GameObject types.
                ThreadSafePut(EntityGOs[entityGO.EntityId], entityGO);
            }
            else
            {
                ThreadSafeDestroy(entityGO);
            }
        }

        public EffectViewer GetEffectViewer()
        {
            lock (EffectViewers)
            {
                return EffectViewers.Get();
            }
        }

        public void Put(EffectViewer effectViewer)
        {
            if (_gameActive)
            {
                ThreadSafePut(EffectViewers, effectViewer);
            }
            else
            {
                ThreadSafeDestroy(effectViewer);
            }
        }

        public FloatingCombatText GetFloatingCombatText()
        {
            lock (FloatingCombatText)
            {
                return FloatingCombatText.Get();
            }
        }

        public void Put(FloatingCombatText floatingCombatText)
        {
            if (_gameActive)
            {
                ThreadSafePut(FloatingCombatText, floatingCombatText);
            }
            else
            {
                ThreadSafeDestroy(floatingCombatText);
            }
        }

        public ExplodingCorpseController GetExplodingCorpseController()
        {
            // The corpse controller pool holds one instance (1..1), so this getter usually hands
            // out that same object again after it is put back.
            lock (ExplodingCorpseController)
            {
                return ExplodingCorpseController.Get();
            }
        }

        public void Put(ExplodingCorpseController explodingCorpseController)
        {
            if (_gameActive)
            {
                ThreadSafePut(ExplodingCorpseController, explodingCorpseController);
            }
            else
            {
                ThreadSafeDestroy(explodingCorpseController);
            }
        }

        public CoinView GetFlyingCoin()
        {
            // Flying coins have a fixed 20..20 pool, so coin effects draw from at most that many
            // pooled views at once.
            lock (FlyingCoins)
            {
                return FlyingCoins.Get();
            }
        }

        public void Put(CoinView flyingCoinView)
        {
            if (_gameActive)
            {
                ThreadSafePut(FlyingCoins, flyingCoinView);
            }
            else
            {
                ThreadSafeDestroy(flyingCoinView);
            }
        }

        public QuestBannerView GetQuestBanner()
        {
            // Though named like the menu banners, quest banners follow the game lifecycle and need
            // InitializeGame first.
            lock (QuestBanners)
            {
                return QuestBanners.Get();
            }
        }

        public void Put(QuestBannerView questBanner)
        {
            if (_gameActive)
            {
                ThreadSafePut(QuestBanners, questBanner);
            }
            else
            {
                ThreadSafeDestroy(questBanner);
            }
        }

        /// <summary>
        /// Только в главном потоке. При выключении игры могут быть ошибки.
        /// </summary>
        private void ThreadSafePut<T>(ObjectPool<T> pool, IPoolable obj, bool isMain = true) where T : IPoolable
        {
            // The lock is held only while putting or enqueuing; a queued PutToPoolTask runs later
            // on the main thread, after this lock is released.
            lock (pool)
            {
                if (isMain)
                {
                    // With isMain set, objects put from the main thread return to the pool at
                    // once; from other threads they wait for the main thread to run the task.
                    if (ThreadProcessor.Instance.IsMainThread)
                    {
                        pool.Put(obj);
                    }
                    else
                    {
                        // T is the pool's element type while obj is passed as IPoolable, so the
                        // queued task carries both the pool and the object to put.
                        ThreadProcessor.Instance.AddTask(new PutToPoolTask<T>(pool, obj, global::Utilities.ThreadPool.Priority.MainThread));
                    }
                }
                else
                {
                    // With isMain false the object goes straight into the pool on the calling
                    // thread; Chunk, MeshData and Entity Puts use this path.
                    pool.Put(obj);
                }
            }
        }
        
        /// <summary>
        /// Destroys the game object behind a MonoBehaviour, keeping Unity's Destroy on the main
        /// thread by queuing it when called from elsewhere.
        /// </summary>
        private void ThreadSafeDestroy(object obj, bool isMain = true)
        {
            if (isMain)
            {
                if (ThreadProcessor.Instance.IsMainThread)
                {
                    // The as cast plus ?. turns any object that is not a MonoBehaviour into a null
                    // argument instead of throwing.
                    Destroy((obj as MonoBehaviour)?.gameObject);
                }
                else
                {
                    // The lambda captures obj, so the object is still reachable when the main
                    // thread later runs the destroy task.
                    ThreadProcessor.Instance.AddTask(() =>
                    {
                        Destroy((obj as MonoBehaviour)?.gameObject);
                    },  global::Utilities.ThreadPool.Priority.MainThread);
                }
            }
            else
            {
                // For non-main objects no Unity call is made; clearing the parameter is all that
                // happens, and the caller's reference is unaffected.
                obj = null;
            }
        }
    }
}
