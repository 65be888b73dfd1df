/*
 * The client-side player builds its HUD, tablet input, camera link, quest journal, world map and
 * achievements in Create. Spawn then loads saved state and sets up the tutorial, map and chunk
 * culling, so Create must run before Spawn. Pinch gestures go to the open world map, to opening
 * the map, or to camera zoom. Light output, teleport loading screens, death handling and the
 * hotbar potion shortcut are layered over the base Player. Context-menu helpers place grids of
 * test tiles beside the player and erase them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Client.Social;
using WELDAZO.Terraria.Client.Tutorial;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Input;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.Quests;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using Terraria.Entities;
using UnityEngine;
using Utilities;
using Object = UnityEngine.Object;

namespace WELDAZO.Terraria.Entities.Players
{
    public class PlayerClient : Player, IPlayerClient
    {
        /// <summary>
        /// Total positive pinch needed, while the camera is already at max zoom, before the world
        /// map opens; pinch values of 20, 20 and 15 sum to 55 and open it on the third event.
        /// </summary>
        private const float SHIFT_FOR_MINIMAP_OPENING = 50f;
        /// <summary>
        /// Pending deferred hotbar revert. It is non-null while scheduled, so ApplyPotion never
        /// queues a second one.
        /// </summary>
        private Task _selectPreviousSlotTask;
        /// <summary>
        /// Running sum of pinch values toward SHIFT_FOR_MINIMAP_OPENING. It is reset when the
        /// gesture finishes, when the map opens or when the camera zooms instead.
        /// </summary>
        private float _dragShift;

        /// <summary>
        /// Radius returned by GetLightRadius while a torch is held out of liquid;
        /// _playerLightRadius is used in every other case.
        /// </summary>
        private float _torchLightRadius = 12f;
        private float _playerLightRadius = 30f;
        /// <summary>
        /// Cleared once a pinch has opened the map, so the same gesture cannot open it again;
        /// restored when the gesture finishes.
        /// </summary>
        private bool _canOpenMiniMap = true;

        /// <summary>
        /// Items placed by TestBuild and removed by Erase, each as a 3x3 square with ten squares
        /// per row.
        /// </summary>
        private List<ItemId> _testBlocks = new List<ItemId>
        {
            ItemId.Dirt, 
            ItemId.Grass, 
            ItemId.StoneBlock, 
            ItemId.CopperOre, 
            ItemId.Gel, 
            ItemId.SilverOre, 
            ItemId.GoldOre, 
            ItemId.AmethystOre, 
            ItemId.Amethyst, 
            ItemId.IronOre, 
            ItemId.CopperBar, 
            ItemId.IronBar, 
            ItemId.WorkBench, 
            ItemId.Wood, 
            ItemId.Firewood, 
            ItemId.HellHellstoneBrick, 
            ItemId.ChlorophyteOre, 
            ItemId.Obsidian, 
            ItemId.UnnamedMineral2, 
            ItemId.AdaniteOre, 
            ItemId.GrayBrick, 
            ItemId.RedBrick, 
            ItemId.YellowBrick, 
            ItemId.GreenBrick, 
            ItemId.PurpleBrick, 
            ItemId.MetalCatalog, 
            ItemId.MapModifiersCatalog, 
            ItemId.RedPaint, 
            ItemId.BluePaint, 
            ItemId.LavaStone, 
            ItemId.LavaBlock, 
            ItemId.DemonitePaint, 
            ItemId.SmoothStoneBlock, 
            ItemId.InvertedStoneBlock, 
            ItemId.MushroomBlock, 
            ItemId.FromHell, 
            ItemId.WhiteWooden, 
            ItemId.RedWooden, 
            ItemId.GreenWooden, 
            ItemId.YellowWooden, 
            ItemId.Platforms,
            ItemId.GrayWooden,
            ItemId.WhitePaint,
            ItemId.BlackPaint,
            ItemId.YellowPaint,
            ItemId.GreenPaint,
            ItemId.ObsidianBrick,
            ItemId.StoneWall,
            ItemId.WoodWall,
            ItemId.DirtWall,
            ItemId.GrayBrickWall,
            ItemId.RedBrickWall,
            ItemId.ObsidianBrickWall,
            ItemId.HellstoneBrick
        };

        /// <summary>
        /// Single-tile decorations placed by BuildDecos1x1.
        /// </summary>
        private List<ItemId> _decos1x1 = new List<ItemId>
        {
            ItemId.ElephantCarving, 
            ItemId.TankTrophy, 
            ItemId.FishingTrophy, 
            ItemId.ChairTrophy, 
            ItemId.BoneWelder, 
            ItemId.KeyMaster, 
            ItemId.ExtractinatorMachine, 
            ItemId.PetrificationStatue, 
            ItemId.BasaltStatue, 
            ItemId.ShipInABottle, 
            ItemId.LihzahrdStatue, 
            ItemId.ReaperStatue, 
            
            ItemId.StoneSkullLamp, 
            ItemId.BabyZombieDoll, 
            ItemId.BabyClownieDoll, 
            ItemId.BabyCrimsonHeartLight, 
            ItemId.BabyVileMushroomLight, 
            ItemId.BabyMimicDoll, 
            ItemId.BabyEyeballDoll, 
            ItemId.BabyShiningMoonLight, 
            ItemId.BabyArmorStatue, 
            ItemId.SkeletronBossTrophy, 
            ItemId.SkeletronPrimeBossTrophy, 
            ItemId.RetinazerBossTrophy, 
            
            ItemId.TheTwinsBossTrophy, 
            ItemId.ThePerfectedBossTrophy, 
            ItemId.DukeFishronBossTrophy, 
            ItemId.LunaticCultistTrophy, 
            ItemId.MoonLordTrophy, 
            ItemId.PlanteraBossTrophy, 
            ItemId.DeerclopsBossTrophy, 
            ItemId.LoggerheadTrophy, 
            ItemId.SharkTrophy, 
            ItemId.BossGoldenTrophy, 
            ItemId.AngryTrapper, 
            ItemId.ArmoredSkeleton, 
            
            ItemId.BigStoneMoai, 
            ItemId.MusicBoxCredits, 
            ItemId.OminousPresence, 
            ItemId.RareEnemy
        };
        
        /// <summary>
        /// Decorations placed by BuildDecos2x1 with a two-wide, one-high footprint.
        /// </summary>
        private List<ItemId> _decos2x1 = new List<ItemId>
        {
            ItemId.StatueAndFaceMonster,
            ItemId.WormholePotion,
            ItemId.FireworksBox,
            ItemId.EquipmentStandEmpty,
            ItemId.BonePillar,
            ItemId.HangingCandles,
            ItemId.BowlOfSoup,
            ItemId.FlowPottery,
            ItemId.WallLantern,
            ItemId.Chandelier,
            ItemId.BloodWaterLayer,
            ItemId.Marble,
            ItemId.Granite,
            ItemId.ChestFlat1X1BlackButton,
            ItemId.ChestFlat1X1BlackPresson,
            ItemId.ChestFlat2X1BlackPress,
            ItemId.BloodSample,
            ItemId.GiantEyeStatue,
            ItemId.HangingSkeleton,
            ItemId.CrimsonHeartLightSource,
            ItemId.GardenGnome,
            ItemId.Biplane,
            ItemId.BabyHornetTrophy,
            ItemId.CopperChandelier,
            ItemId.SilverChandelier,
            ItemId.GoldChandelier,
            ItemId.LifeCrystal
        };
        
        /// <summary>
        /// Decorations placed by BuildDecos3x2 with a three-wide, two-high footprint.
        /// </summary>
        private List<ItemId> _decos3x2 = new List<ItemId>
        {
            ItemId.StatueAndFaceBomb,
            ItemId.StatueAndFaceSlime,
            ItemId.StatueAndFaceFairy,
            ItemId.StatueAndFaceGrave,
            ItemId.StatueAndFaceAngel,
            ItemId.StatueAndFaceStarCat,
            ItemId.StatueAndFaceMech,
            ItemId.StatueAndFaceWraith,
            ItemId.StatueAndFaceUnicorn,
            ItemId.StatueAndFaceKey,
            ItemId.StatueAndFaceLihzahrd,
            ItemId.StatueAndFaceBat,
            ItemId.StatueAndFaceTemptress,
            ItemId.StatueAndFaceGobelit,
            ItemId.StatueAndFaceGem,
            ItemId.DeathTotem,
            ItemId.WebBush1,
            ItemId.WebBush2,
            ItemId.WebBush3,
            ItemId.PixieHouse,
            ItemId.SnowBall1,
            ItemId.SnowBall2,
            ItemId.SnowBall3,
            ItemId.BloodCactus,
            ItemId.BloodFern1,
            ItemId.BloodFern2,
            ItemId.BloodHangingPlant1,
            ItemId.BloodHangingPlant2,
            ItemId.BloodPottery,
            ItemId.BloodSkullPottery,
            ItemId.MushroomWallLantern,
            ItemId.MushroomLantern,
            ItemId.MushroomStand2,
            ItemId.MushroomStand3,
            ItemId.BloodChandelier,
            ItemId.BloodCactus3,
            ItemId.LivingBanner,

            ItemId.GuideDoll,
            ItemId.SkeletronBookEmpty,
            ItemId.PirateBook,
            ItemId.HobbitBook,
            ItemId.QueenBeeStingTalk,
            ItemId.SkeletronPrime,
            ItemId.MoonLordCoverOfMagicTalk,
            ItemId.QueensGamberit,
            ItemId.HarryPotter,
            ItemId.Traveler,
            ItemId.KingInTheHighSeas,
            ItemId.TatteredStar,
            ItemId.SliverPort
        };
        
        /// <summary>
        /// Items placed by BuildLargeStala with a one-wide, two-high footprint.
        /// </summary>
        private List<ItemId> _LargeStala = new List<ItemId>
        {
            ItemId.BlueLargeStala1,
            ItemId.BlueLargeStala2,
            ItemId.BlueLargeStala3,
            ItemId.BlueLargeStala4,
            ItemId.BlueLargeStala5,
            ItemId.BlueLargeStala6,
            ItemId.BlueLargeStala7,
            ItemId.BlueLargeStala8,
            ItemId.BlueLargeStala9,
            ItemId.BlueLargeStala10,
            ItemId.BlueLargeStala11,
            ItemId.BlueLargeStala12,
            ItemId.BlueLargeStala13,
            ItemId.BlueLargeStala14,
            ItemId.BlueLargeStala15,
            
            
            ItemId.RedLargeStala1,
            ItemId.RedLargeStala2,
            ItemId.RedLargeStala3,
            ItemId.RedLargeStala4,
            ItemId.RedLargeStala5,
            ItemId.RedLargeStala6,
            ItemId.RedLargeStala7,
            ItemId.RedLargeStala8,
            ItemId.RedLargeStala9,
            ItemId.RedLargeStala10,
            ItemId.RedLargeStala11,
            ItemId.RedLargeStala12

        };
        
        /// <summary>
        /// Items placed by BuildSmallStala as single tiles.
        /// </summary>
        private List<ItemId> _SmallStala = new List<ItemId>
        {
            ItemId.BlueSmallStala1,
            ItemId.BlueSmallStala2,
            ItemId.BlueSmallStala3,
            ItemId.BlueSmallStala4,
            ItemId.BlueSmallStala5,
            ItemId.BlueSmallStala6,
            ItemId.BlueSmallStala7,
            ItemId.BlueSmallStala8,
            ItemId.BlueSmallStala9,
            ItemId.BlueSmallStala10,
            ItemId.BlueSmallStala11,
            ItemId.BlueSmallStala12,
            ItemId.BlueSmallStala13,
            ItemId.BlueSmallStala14,
            ItemId.BlueSmallStala15,
            
            
            ItemId.RedSmallStala1,
            ItemId.RedSmallStala2,
            ItemId.RedSmallStala3,
            ItemId.RedSmallStala4,
            ItemId.RedSmallStala5,
            ItemId.RedSmallStala6,
            ItemId.RedSmallStala7,
            ItemId.RedSmallStala8,
            ItemId.RedSmallStala9,
            ItemId.RedSmallStala10,
            ItemId.RedSmallStala11,
            ItemId.RedSmallStala12,
            
        };
        /// <summary>
        /// Recomputed on every read, and each read also pushes the torch state to PlayerController
        /// through GetLightIntensity.
        /// </summary>
        public override float LightIntensity => GetLightIntensity();
        public override float LightRadius => GetLightRadius();

        public override MiniMapPointType MiniMapPointType => MiniMapPointType.Player;
        /// <summary>
        /// Looked up in the scene during Create and left null when there is none or when not
        /// playing.
        /// </summary>
        public CameraController CameraController { get; private set; }
        /// <summary>
        /// Created only while Application.isPlaying; otherwise it stays null and is still handed to
        /// PlayerController.Init.
        /// </summary>
        public IInput Input { get; private set; }
        public PlayerHud PlayerHud { get; private set; }
        public TutorialController TutorialController { get; private set; }
        public IAchievementController AchievementController { get; private set; }
        public QuestJournal QuestJournal { get; private set; }
        public WorldMap WorldMap { get; private set; }

        public override void Create(PlayerData playerData)
        {
            // A saved player with no health is restored to full health before the base class reads
            // the data.
            if (playerData.Health <= 0)
            {
                playerData.Health = playerData.MaxHealth;
            }
            
            base.Create(playerData);
            
            QuestJournal = new QuestJournal(MainInstance, this);
            // The HUD exists only when a prefab is assigned and the game is playing, so later code
            // checks PlayerHud for null.
            if (MainInstance.WorldObjects.PlayerHudPrefab != null && Application.isPlaying)
            {
                PlayerHud = Object.Instantiate(MainInstance.WorldObjects.PlayerHudPrefab).GetComponent<PlayerHud>();
                PlayerHud.Init(this);
                PlayerHud.HotbarViewer.SlotSelected += OnHotbarSlotSelected;
            }
            
            if (Application.isPlaying)
            {
                // The input reads its joysticks from PlayerHud, so it relies on the HUD having
                // been created just above.
                Input = Object.Instantiate(MainInstance.WorldObjects.TabletInput).GetComponent<TabletInput>();
                Input.Init(PlayerHud.MovementJoystick, PlayerHud.DigJoystick);
                Input.PinchZoomed += OnPinchZoomed;
                CameraController = Object.FindObjectOfType<CameraController>();
                if (CameraController != null)
                {
                    CameraController.Init(this, Input);
                }
            }
            
            PlayerController.Init(Input);
            PlayerController.Enable();
            
            // OnGameEjected unsubscribes itself and disposes the player.
            MainInstance.GameEjected += OnGameEjected;

            AchievementController = new BaseAchievementWrapper();
            
            WorldMap = new WorldMap(this, MainInstance);
            if (Application.isPlaying)
            {
                GameUI.Instance.Init(this);
            }

            // Illumination is initialised last, after the input, map and UI it may depend on
            // exist.
            MainInstance.IlluminationManager.Init(this);
        }

        protected override void CreateController(IMainInstance mainInstance)
        {
            // The same PlayerController instance backs LivingCreatureController, so base-class
            // creature logic drives this player's controller.
            base.CreateController(mainInstance);
            PlayerController = new PlayerController(this, MainInstance);
            LivingCreatureController = PlayerController;
        }
        
        protected override void Spawn()
        {
            // Saved data is loaded before base.Spawn so the player spawns with restored inventory
            // and state. Load uses the journal, map and achievements built in Create.
            Load();
            
            base.Spawn();
            
            // In a tutorial world, the tutorial runs if the saved tutorial flag is not set.
            // Otherwise the world stops being a tutorial and the starter pickaxe and sword are
            // added if missing.
            if (MainInstance.World.WorldData.IsTutorial) 
            {
                if (!MainInstance.PrefsManager.TutorialComponent.Get())
                {
                    TutorialController = Object.Instantiate(MainInstance.WorldObjects.TutorialControllerPrefab);
                    PlayerHud.InitTutorial();
                    TutorialController.Init(this, MainInstance);
                }
                else
                {
                    MainInstance.World.WorldData.IsTutorial = false;
                    if (Backpack.GetItemCount(ItemId.CopperPickaxe) == 0) //for old player save
                    {
                        Backpack.AddItem(ItemSet.GetItemClone(ItemId.CopperPickaxe, 1), 1, OriginOfItem.Generated);
                    }
                    if (Backpack.GetItemCount(ItemId.WoodenSword) == 0) //for old player save
                    {
                        Backpack.AddItem(ItemSet.GetItemClone(ItemId.WoodenSword, 1), 1, OriginOfItem.Generated);
                    }
                }
            }

            // Achievements, map, culling and the controller's game object are set up only after
            // the tutorial decision and base spawn.
            AchievementController.Init(this);
            WorldMap.CreateWorld();
            ChunkletCuller.Init(this);

            PlayerController.LoadGO();
        }

        private void OnPinchZoomed(float zoomValue, bool finished)
        {
            // While the world map window is open, pinches zoom the map and the gesture's end halts
            // it.
            if (GameUI.Instance.WorldMapWindow.IsOpen)
            {
                if (finished)
                {
                    GameUI.Instance.WorldMapWindow.HandleHalting();
                }
                else
                {
                    GameUI.Instance.WorldMapWindow.PinchZoom(zoomValue);
                }
            }
            else if (Input.Enabled)
            {
                // At max camera zoom, outward pinches accumulate toward opening the map. Any other
                // pinch resets the sum and zooms the camera.
                if (GameUI.Instance.WorldMapWindow.MapEnabled && CameraController.IsMaxZoom && zoomValue > 0 && _canOpenMiniMap)
                {
                    _dragShift += zoomValue;
                    if ( _dragShift >= 0 && _dragShift >= SHIFT_FOR_MINIMAP_OPENING)
                    {
                        _dragShift = 0;
                        GameUI.Instance.ShowWorldMap();
                        _canOpenMiniMap = false;
                    }
                }
                else
                {
                    _dragShift = 0;
                    CameraController.PinchZoom(zoomValue, finished);
                }
            }
            
            // Every finished gesture, whichever branch ran, clears the sum and allows the map to
            // be opened again.
            if (finished)
            {
                _dragShift = 0;
                _canOpenMiniMap = true;
            }

        }
        
        public override void Save()
        {
            // The selected hotbar slot is copied into PlayerData before base.Save so it is written
            // with the rest of the player.
            PlayerData.SelectedId = PlayerHud.HotbarViewer.SelectedSlot;
            base.Save();
            // The world map is stored per player id and world id, so each world keeps its own
            // explored map.
            PlayerSerializer.SerializeWorldMap(PlayerData.Id, MainInstance.World.WorldData.WorldId, WorldMap);
            AchievementController.Save();
            QuestSerializer.Serialize(QuestJournal.Quests);
        }

        public override void Load()
        {
            base.Load();
            
            // The HUD may be absent, since it is only made while playing with a prefab set.
            if (PlayerHud != null)
            {
                PlayerHud.HotbarViewer.SelectSlot(PlayerData.SelectedId);
            }
            
            // The filler is created only for its constructor's effect on this player; the instance
            // is not kept.
            new SurvivalBackpackFiller(this, MainInstance);
            PlayerSerializer.DeserializeMap(PlayerData.Id, MainInstance.World.WorldData.WorldId, WorldMap);
            AchievementController.Load();
            // Mirrors Save: the map, achievements and quests are read back in the same kinds Save
            // wrote.
            QuestJournal.Load(QuestSerializer.Deserialize());
        }
        public override void TakeItemInHand(Item item)
        {
            base.TakeItemInHand(item);
            // The controller is told as well, so both the entity state and the controller's
            // held-item handling follow the new item.
            PlayerController.TakeItemInHand(item);
        }
        
        public void SkipTutorial()
        {
            if (MainInstance.World.WorldData.IsTutorial)
            {
                // Acts only when the world is still flagged as a tutorial.
                TutorialController.Skip();
            }
        }

        public override void Resurect()
        {
            // The loading screen is sized from this player's respawn point before base.Resurect
            // moves the player there.
            Vector2i respawnPos = MainInstance.World.WorldData.SpawnPositions[PlayerId].RespawnPosition;
            EnableLoadingScreen(respawnPos);
            
            base.Resurect();
        }

        public override void Teleport(Vector2i worldPos, Action onComplete)
        {
            // Culling is stopped and the loading screen shown before the move starts.
            ChunkletCuller.Disable();
            EnableLoadingScreen(worldPos);
            
            // After the base teleport completes, a recall particle appears half a tile step right
            // of the target. It is hidden by a deferred call, and then the caller's callback runs.
            base.Teleport(worldPos, () =>
            {
                MainInstance.ParticleManager.Show(worldPos.ToV2() + new Vector2(0.75f, 0), ParticleType.Recall);
                Utils.DeferredCall(1, () =>
                {
                    MainInstance.ParticleManager.Hide(worldPos.ToV2() + new Vector2(0.75f, 0), ParticleType.Recall);
                });
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// Full intensity 1 only while holding a torch outside liquid, else 0.4. Every call also
        /// tells PlayerController whether the held item is lit.
        /// </summary>
        public float GetLightIntensity()
        {
            if (ItemInHand != null && EnumHelper.IsTorch(ItemInHand.ItemId) && !PlayerController.SurroundingController.IsPartlyInLiquid)
            {
                PlayerController.UpdateItemState(true);
                return 1f;
            }
            PlayerController.UpdateItemState(false);
            return 0.4f;
        }

        public float GetLightRadius()
        {
            // Same torch-and-not-in-liquid test as GetLightIntensity, choosing between the two
            // radius fields.
            if (ItemInHand != null && EnumHelper.IsTorch(ItemInHand.ItemId) && !PlayerController.SurroundingController.IsPartlyInLiquid)
            {
                return _torchLightRadius;
            }
            return _playerLightRadius;
        }

        private void EnableLoadingScreen(Vector2i worldPos)
        {
            // Integer division snaps x down to a multiple of 32 for non-negative x, so 70 becomes
            // 64, to match the culler's chunk positions.
            Vector1i teleportPos = new Vector1i(worldPos.x / 32 * 32);
            List<Vector1i> firstAreaChunks = ChunkletCuller.GetChunksPositions(CurrentPosChunk);
            List<Vector1i> secondAreaChunks = ChunkletCuller.GetChunksPositions(teleportPos);
            // Chunks visible from both the current and the target position are shared by both
            // areas, so they are removed from the loading counts.
            List<Vector1i> areasVisibleChunks = firstAreaChunks.Intersect(secondAreaChunks).ToList();
            // Progress counts: chunks to destroy are the visible chunks minus the shared ones, so
            // 5 visible with 2 shared gives 3. Chunklets to render subtract the shared count times
            // VisibleChunks from VisibleChunklets.
            MainInstance.LoadingScreen.Show(ChunkletCuller.VisibleChunks - areasVisibleChunks.Count,
                LoadingScreenType.DestroyChunk, string.Empty, true);
            MainInstance.LoadingScreen.Show(ChunkletCuller.VisibleChunklets - areasVisibleChunks.Count * ChunkletCuller.VisibleChunks,
                LoadingScreenType.RenderChunklet, string.Empty, true);
        }
        
        protected override void RecalcBiome(Vector2i lastPos)
        {
            // The biome is captured before the base recalculation, so the biome sound changes only
            // when the biome actually differs.
            BiomeId lastBiome = BiomeId;
            base.RecalcBiome(lastPos);
            if (BiomeId != lastBiome)
            {
                MainInstance.SoundController.SetBiomeSound(BiomeId);
            }
        }

        protected override bool ApplyPotion(Item item)
        {
            bool result = base.ApplyPotion(item);
            // After any consumable is used with the backpack closed, whether or not base applied
            // it, the hotbar returns to the previous slot five frames later. A second use during
            // those frames schedules nothing new.
            if (item != null && item.Properties.ConsumableProperties.ConsumableType != ConsumableType.None && !Backpack.IsOpened)
            {
                if (_selectPreviousSlotTask == null)
                {
                    _selectPreviousSlotTask = Utils.SkipFrames(5, () =>
                    {
                        PlayerHud.HotbarViewer.SelectPreviousSlot();
                        _selectPreviousSlotTask = null;
                    });
                }
            }
            return result;
        }

        protected override void OnDamageReceived(ILivingCreature attacker, DamageType damageType, bool died)
        {
            // Non-lethal hits return before the base handler runs; only a death reaches base,
            // opens the death menu and marks a tomb on the map at the current position.
            if (!died)
            {
                return;
            }

            base.OnDamageReceived(attacker, damageType, died);
            GameUI.Instance.ShowDeathMenu();
            WorldMap.OnMinimapPointUpdated(MiniMapPointType.PlayerTomb, CurrentPosWorld, true);
        }

        private void OnGameEjected()
        {
            // Unsubscribing before Dispose keeps this handler from running again for the same
            // player.
            MainInstance.GameEjected -= OnGameEjected;
            Dispose();
        }

        private void OnHotbarSlotSelected(Item item, bool byClick)
        {
            // A clicked slot first tries to use its item as a potion; if that succeeds the item is
            // not taken in hand. Selections not made by a click always just equip the item.
            if (byClick)
            {
                if (ApplyPotion(item))
                {
                    return;
                }
            }
            
            TakeItemInHand(item);
        }

        #region UnityMenu - use only for testing

        [UnityEngine.ContextMenu("Drop arrow")]
        public void DropArrow()
        {
            // Drops one wooden arrow at fixed world coordinates, independent of the player's
            // position.
            MainInstance.DropManager.Drop(ItemSet.GetItemClone(ItemId.WoodenArrow, 1), new Vector2(999, 809), true);
        }
        
        [UnityEngine.ContextMenu("Show mesh data")]
        public void ShowMeshDataCount()
        {
            MainInstance.PoolManager.ShowSize("Mesh data", MainInstance.PoolManager.MeshDatas);
        }

        [UnityEngine.ContextMenu("Test build")]
        public void TestBuild()
        {
            // Lays _testBlocks out as 3x3 squares, ten per row, offset 5 tiles from the player.
            // Because i%10==0 also holds at i=0, the first row starts at dy=3; item 12 lands at
            // dx=6, dy=6, covering x and y offsets 11 to 13.
            int dx = 0;
            int dy = 0;
            int szX = 3;
            int szY = 3;
            for (int i = 0; i < _testBlocks.Count; i++)
            {
                if (i%10==0)
                {
                    dx = 0;
                    dy += szY;
                }

                for (int x = 0; x < szX; x++)
                {
                    for (int y = 0; y < szY; y++)
                    {
                        Vector2i posBlock = new Vector2i(CurrentPosWorld.x + dx + x + 5, CurrentPosWorld.y + dy + y + 5);
                        TileData newblock = new TileData(_testBlocks[i]);
                        // Each tile goes through BuildManager one at a time, unlike BuildDecos,
                        // which batches.
                        MainInstance.BuildManager.Build(this, MoveDirection.Right, posBlock, newblock, true, true);
                    }
                }
                dx += szX;
            }
        }
        
        [UnityEngine.ContextMenu("Build decos 1x1")]
        public void BuildDecos1x1()
        {
            BuildDecos(_decos1x1, 1, 1);
        }
        
        [UnityEngine.ContextMenu("Build decos 2x1")]
        public void BuildDecos2x1()
        {
            BuildDecos(_decos2x1, 2, 1);
        }
        
        [UnityEngine.ContextMenu("Build decos 3x2")]
        public void BuildDecos3x2()
        {
            BuildDecos(_decos3x2, 3, 2);
        }
        
        [UnityEngine.ContextMenu("Build LargeStala")]
        public void BuildLargeStala()
        {
            BuildDecos(_LargeStala, 1, 2);
        }
        
        [UnityEngine.ContextMenu("Build SmallStala")]
        public void BuildSmallStala()
        {
            BuildDecos(_SmallStala, 1, 1);
        }
        
        private void BuildDecos(List<ItemId> decos, int sizeX, int sizeY)
        {
            // Lays items in rows of five footprints. The i>0 test keeps the first row at dy=0, and
            // szX=5 offsets both axes from the player.
            int dx = 0;
            int dy = 0;
            const int szX = 5;
            EvolvedBlocks evBlocks = new EvolvedBlocks();
            for (int i = 0; i < decos.Count; i++)
            {
                if (i>0 && i % 5 == 0)
                {
                    dx = 0;
                    dy += sizeY;
                }

                for (int y = 0; y < sizeY; y++)
                {
                    for (int x = 0; x < sizeX; x++)
                    {
                        Vector2i posBlock = new Vector2i(CurrentPosWorld.x + x + dx + szX, CurrentPosWorld.y + y + dy + szX);
                        // Each tile stores its index inside the footprint as x + y*sizeX, so in a
                        // 3x2 item the tile at x=2, y=1 gets 5.
                        TileData newblock = new TileData(decos[i], (byte) (x + y * sizeX), generatedByPlayerMask: Helper.GetGeneratedByPlayerMask(ChunkletLayer.Main));
                        // Changes are only collected here, keeping the object's tiles together.
                        evBlocks.AddUpdatedBlock(MainInstance.World.GetChunk(posBlock), posBlock, newblock, newblock);
                    }
                }
                dx += sizeX;
            }
            // All collected tiles are applied in one world update at the end.
            MainInstance.World.UpdateBlock(evBlocks, true, true);
        }
        
        [UnityEngine.ContextMenu("Erase")]
        public void Erase()
        {
            // Uses the same grid as TestBuild but places air, so it clears that layout only if the
            // player is at the same position as when it was built.
            int dx = 0;
            int dy = 0;
            int szX = 3;
            int szY = 3;
            for (int i = 0; i < _testBlocks.Count; i++)
            {
                if (i%10==0)
                {
                    dx = 0;
                    dy += szY;
                }

                for (int x = 0; x < szX; x++)
                {
                    for (int y = 0; y < szY; y++)
                    {
                        Vector2i posBlock = new Vector2i(CurrentPosWorld.x + dx + x + 5, CurrentPosWorld.y + dy + y + 5);
                        MainInstance.BuildManager.Build(this, MoveDirection.Right, posBlock, TileSet.Air, true, true);
                    }
                }
                dx += szX;
            }
        }
        #endregion
    }
}
