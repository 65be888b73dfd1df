/*
 * Builds the fixed set of achievements and keeps each one's active state in step with its
 * progress. Init always stores the player client, but adds achievements only while Initialized is
 * false; every achievement it adds is switched on and reports to OnStatusChanged.
 * OnAchievmentsLoaded matches the platform's achievements by id, switches off completed ones, and
 * sets Initialized when the platform returned any. OnStatusChanged switches an achievement off
 * once its progress is zero or has reached its goal.
 */
using System.Linq;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;


namespace WELDAZO.Terraria.Client.Social
{
    public class EditorAchievementWrapper : BaseAchievementWrapper
    {
        /// <summary>
        /// Create a collection of achievement
        /// </summary>
        /// <param name="playerClient"></param>
        public override void Init(IPlayerClient playerClient)
        {
            // The client is replaced even when the list already exists; achievements built earlier
            // keep the client they were constructed with.
            PlayerClient = playerClient;

            // In this class, Initialized is set only by OnAchievmentsLoaded, and only when the
            // platform reported at least one achievement.
            if (Initialized)
            {
                return;
            }

            // The string given to each achievement is its console id; OnAchievmentsLoaded matches
            // platform entries against the achievement's Id.
            Achievements.Add(new CompleteTutorialAchievement("Complete tutorial", playerClient));

            var woods = new System.Collections.Generic.List<ItemId>
            {
                ItemId.WoodWood,
                ItemId.BorealWoodWood,
                ItemId.PalmWoodWood,
                ItemId.DynastyWoodWood
            };
            // Wood and hammer lists use OneOfAll, while armor, slimes, bosses and crafting
            // stations use All. The All logic shown in KillAchievement and
            // UseCraftingStationAchievement removes each hit from the list and completes when the
            // list is empty.
            Achievements.Add(new CollectAchievement(
                "Collect wood",
                playerClient,
                woods,
                CollectType.OneOfAll));

            var hammers = new System.Collections.Generic.List<ItemId>
            {
                ItemId.CopperHammer,
                ItemId.GoldHammer,
                ItemId.PlatinumHammer,
                ItemId.WoodHammer,
                ItemId.IronHammer,
                ItemId.SilverHammer
            };
            Achievements.Add(new CollectAchievement(
                "Collect any hammer",
                playerClient,
                hammers,
                CollectType.OneOfAll));

            var ores = new System.Collections.Generic.List<ItemId>
            {
                ItemId.CopperOre,
                ItemId.TinOre,
                ItemId.IronOre,
                ItemId.LeadOre,
                ItemId.SilverOre,
                ItemId.TungstenOre,
                ItemId.GoldOre,
                ItemId.PlatinumOre,
                ItemId.Meteorite,
                ItemId.Demonite,
                ItemId.Crimtane,
                ItemId.Hellstone
            };
            Achievements.Add(new DigAchievement(
                "Dig any ore",
                playerClient,
                ores,
                CollectType.OneOfAll));

            Achievements.Add(new DigAchievement(
                "Dig crystal heart",
                playerClient,
                ItemId.LifeCrystal));

            Achievements.Add(new CollectAchievement(
                "Collect iron anvil",
                playerClient,
                ItemId.IronAnvil));

            // This overload takes where an item came from rather than an item id.
            Achievements.Add(new CollectAchievement(
                "Colect chest",
                playerClient,
                OriginOfItem.Chest));

            Achievements.Add(new ReachBiomeAchievement(
                "Reach biome hell",
                playerClient,
                Biomes.BiomeId.Hell));

            // Gets its events from UnityEvents rather than the player client, and completes on the
            // first tick event whose value is at least 24500.
            Achievements.Add(new SurvivalTimeAchievement(
                "Play more than 24500 tics",
                ServiceLocator.Main.Instance.UnityEvents,
                24500));

            Achievements.Add(new EquipArmorSetAchievement(
                "Equip armor set", playerClient));

            var craftingstations = new System.Collections.Generic.List<global::Terraria.Enums.CraftingStation>
            {
                global::Terraria.Enums.CraftingStation.Anvil,
                global::Terraria.Enums.CraftingStation.Workbench,
                global::Terraria.Enums.CraftingStation.Furnace,
                global::Terraria.Enums.CraftingStation.Hellforge,
                global::Terraria.Enums.CraftingStation.Loom,
                global::Terraria.Enums.CraftingStation.Sawmill,
                global::Terraria.Enums.CraftingStation.TinkerersWorkbench
            };

            // Completes only after a craft at each of the seven stations. The achievement keeps
            // this same list object and removes stations from it as crafts arrive.
            Achievements.Add(new UseCraftingStationAchievement(
                "Use all crafting stations",
                ServiceLocator.Main.Instance.CraftManager,
                craftingstations,
                CollectType.All));

            var armors = new System.Collections.Generic.List<ItemId>
            {
                ItemId.CopperHelmet,
                ItemId.CopperChainmail,
                ItemId.CopperGreaves,
                ItemId.IronHelmet,
                ItemId.IronChainmail,
                ItemId.IronGreaves,
                ItemId.IronGrim,
                ItemId.SilverHelmet,
                ItemId.SilverChainmail,
                ItemId.SilverGreaves,
                ItemId.GoldHelmet,
                ItemId.GoldChainmail,
                ItemId.GoldGrim,
                ItemId.GoldGreaves,
                ItemId.TungstenHelmet,
                ItemId.TungstenChainmail,
                ItemId.TungstenGreaves,
                ItemId.PlatinumHelmet
            };

            Achievements.Add(new CollectAchievement(
                "Collect all armor elements",
                playerClient,
                armors,
                CollectType.All));

            Achievements.Add(new DigAchievement(
                "Dig 5000 blocks",
                ServiceLocator.Main.Instance.UnityEvents,
                playerClient,
                5000));

            var base_slimes = new System.Collections.Generic.List<global::Terraria.Enums.EntityId>
            {
                global::Terraria.Enums.EntityId.SlimeForest,
                global::Terraria.Enums.EntityId.SlimeDesert,
                global::Terraria.Enums.EntityId.SlimeJungle,
                global::Terraria.Enums.EntityId.SlimeHell,
                global::Terraria.Enums.EntityId.SlimeSnow
            };
            // Needs all five slime kinds. Each kill removes that kind from this list, and killing
            // the same kind again adds nothing.
            Achievements.Add(new KillAchievement(
                "Kill all slimes",
                playerClient,
                base_slimes,
                CollectType.All));

            var boses = new System.Collections.Generic.List<global::Terraria.Enums.EntityId>
            {
                global::Terraria.Enums.EntityId.MegaSlime,
                global::Terraria.Enums.EntityId.MegaSkeleton,
                global::Terraria.Enums.EntityId.MegaZombie,
                global::Terraria.Enums.EntityId.DarkSpirit,
                global::Terraria.Enums.EntityId.Wyvern
            };
            // Every KillAchievement subscribes to EntityKilled on its own, so one DarkSpirit kill
            // advances both this achievement and the single "Kill dark spirit" one below.
            Achievements.Add(new KillAchievement(
                "Kill all boses",
                playerClient,
                boses,
                CollectType.All));

            Achievements.Add(new KillAchievement(
                "Kill dark spirit",
                playerClient,
                global::Terraria.Enums.EntityId.DarkSpirit));
            Achievements.Add(new KillAchievement(
                "Kill mega skeleton",
                playerClient,
                global::Terraria.Enums.EntityId.MegaSkeleton));
            Achievements.Add(new KillAchievement(
                "Kill mega slime",
                playerClient,
                global::Terraria.Enums.EntityId.MegaSlime));
            Achievements.Add(new KillAchievement(
                "Kill mega zombie",
                playerClient,
                global::Terraria.Enums.EntityId.MegaZombie));
            Achievements.Add(new KillAchievement(
                "Kill wyvern", 
                playerClient,
                global::Terraria.Enums.EntityId.Wyvern));

            Achievements.Add(new MaxHealthCapAchievement(
                "Achieve max health cap",
                playerClient));

            // Each new achievement starts active and reports to OnStatusChanged. The constructors
            // have already attached the game-event handlers, and the SetState overrides shown only
            // detach them when passed false.
            foreach (var achievement in Achievements)
            {
                achievement.SetState(true);
                achievement.StatusChanged += OnStatusChanged;
            }
        }

        /// <summary>
        /// Platform entries with no local achievement of the same id are skipped. A completed entry
        /// switches its achievement off, which in the subclasses shown also detaches its game-event
        /// handler.
        /// </summary>
        void OnAchievmentsLoaded(UnityEngine.SocialPlatforms.IAchievement[] achievements)
        {
            foreach (UnityEngine.SocialPlatforms.IAchievement item in achievements)
            {
                var achievement = Achievements.FirstOrDefault(a => a.Id == item.id);
                if (achievement != null)
                {
                    achievement.SetState(!item.completed);
                    if (!item.completed)
                    {
                        // An incomplete achievement created by Init already has this handler, so
                        // this adds a second subscription. OnStatusChanged then runs twice per
                        // change, and both runs compute the same state.
                        achievement.StatusChanged += OnStatusChanged;
                    }
                }
            }

            // An empty array leaves Initialized false, so the next Init call goes past its guard
            // and adds the achievement set again.
            Initialized = achievements.Length > 0;
        }

        private void OnStatusChanged(Achievement achievement)
        {
            // Counts as complete when progress is zero or not below the goal. With goal 5,
            // progress 3 stays active, progress 5 or 7 switches off, and progress 0 also switches
            // off.
            var complete = achievement.Progress == 0 || !(achievement.Progress < achievement.Goal);
            achievement.SetState(!complete);
        }
    }
}
