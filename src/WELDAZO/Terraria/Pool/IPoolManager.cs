/*
 * Central object-pool contract. Init binds it to the IMainInstance hub, and InitializeMenu and
 * ClearMenu pair up for the menu phase while InitializeGame and ClearGame pair up for the game
 * phase. Every pooled type has a Get method and a Put overload, and all of them except CoinView
 * also expose their ObjectPool as a property. Entities, entity scene objects and particles are
 * pooled per kind, so their getters take an EntityId or ParticleType and their pools sit in
 * dictionaries keyed by that id.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Client.GUI;
using Terraria.Enums;
using Utilities.Pool;

namespace WELDAZO.Terraria.Pool
{
    public interface IPoolManager
    {
        ObjectPool<ChunkletGO> ChunkletGOs { get; }
        ObjectPool<Chunk> Chunks { get; }
        ObjectPool<MeshData> MeshDatas { get; }
        ObjectPool<SelectedItemViewer> SelectedItemViewers { get; }

        Dictionary<ParticleType, ObjectPool<ParticlesGO>> ParticlesGOs { get; }
        ObjectPool<WorldBanerView> WorldBanners { get; }
        ObjectPool<PlayerBannerView> PlayerBanners { get; }
        ObjectPool<LanguageBannerView> LanguageBanners { get; }
        Dictionary<EntityId, ObjectPool<Entity>> Entities { get; }
        ObjectPool<EffectViewer> EffectViewers { get; }
        ObjectPool<FloatingCombatText> FloatingCombatText { get; }
        ObjectPool<ExplodingCorpseController> ExplodingCorpseController { get; }
        Dictionary<EntityId, ObjectPool<EntityGO>> EntityGOs { get; }
        ObjectPool<QuestBannerView> QuestBanners { get; }

        void Init(IMainInstance mainInstance);

        void InitializeMenu();
        void ClearMenu();

        void InitializeGame();
        void ClearGame();

        /// <summary>
        /// Takes a label and any pool whose element type implements IPoolable, and returns a
        /// string.
        /// </summary>
        string ShowSize<T>(string name, ObjectPool<T> pool) where T : IPoolable;

        /// <summary>
        /// Put is overloaded by type, so the static type of the argument decides which overload,
        /// and so which pool, is called. Pass each object as the type it was obtained as.
        /// </summary>
        ChunkletGO GetChunkletGo();
        void Put(ChunkletGO chunkletGo);

        Chunk GetChunk();
        void Put(Chunk chunk);

        MeshData GetMeshData();
        void Put(MeshData meshData);

        SelectedItemViewer GetSelectedItemViewer();
        void Put(SelectedItemViewer selectedItemViewer);

        WorldBanerView GetWorldBanner();
        void Put(WorldBanerView worldBanner);

        PlayerBannerView GetPlayerBanner();
        void Put(PlayerBannerView playerBannerView);

        LanguageBannerView GetLanguageBanner();
        void Put(LanguageBannerView languageBannerView);

        /// <summary>
        /// GetEntity needs the EntityId to pick one pool from the Entities dictionary, while the
        /// matching Put takes only the entity.
        /// </summary>
        Entity GetEntity(EntityId id);
        void Put(Entity entity);

        EffectViewer GetEffectViewer();
        void Put(EffectViewer effectViewer);

        FloatingCombatText GetFloatingCombatText();
        void Put(FloatingCombatText floatingCombatText);

        ExplodingCorpseController GetExplodingCorpseController();
        void Put(ExplodingCorpseController explodingCorpseController);

        /// <summary>
        /// Same keyed pattern as entities: the ParticleType selects a pool from ParticlesGOs, and
        /// Put takes only the object.
        /// </summary>
        ParticlesGO GetParticles(ParticleType id);
        void Put(ParticlesGO particleGo);

        CoinView GetFlyingCoin();
        void Put(CoinView languageBanner);

        EntityGO GetEntityGO(EntityId entityId);
        void Put(EntityGO entityGO);
        QuestBannerView GetQuestBanner();
        void Put(QuestBannerView questBannerView);
    }
}
