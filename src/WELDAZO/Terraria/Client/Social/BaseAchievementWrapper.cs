/*
 * Builds the fixed set of achievements for the local player, links their status changes to the
 * platform's achievement service, and saves or loads their stored progress. Init registers the
 * achievements and asks the platform for achievement states and descriptions. The states callback
 * activates the incomplete achievements and subscribes to their StatusChanged, while the
 * descriptions callback sets Initialized. Save, Load and status reporting do nothing until
 * Initialized is true. A reported achievement is unsubscribed and deactivated once the platform
 * confirms completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using Utilities;
using Utils = Utilities.Utils;

namespace WELDAZO.Terraria.Client.Social
{
    public class BaseAchievementWrapper : IAchievementController
    {
        protected IPlayerClient PlayerClient;
        /// <summary>
        /// Entries are matched to platform results by their string Id.
        /// </summary>
        protected readonly List<Achievement> Achievements = new List<Achievement>();

        public bool Initialized { get; protected set; }

        public virtual void Init(IPlayerClient playerClient)
        {
            PlayerClient = playerClient;
            // Without an authenticated local user nothing is registered and Init can be called
            // again later; the player client is stored either way.
            if (!UnityEngine.Social.localUser.authenticated)
            {
                return;
            }
            // Once the descriptions callback has set Initialized, repeat calls register nothing
            // more.
            if (Initialized)
            {
                return;
            }
            
            //Achievements
            Achievements.Add(new CompleteTutorialAchievement("ACHIEVEMENT_ID_FIRST_STEPS", playerClient));
            Achievements.Add(new DigAchievement("ACHIEVEMENT_ID_GETTING_STARTED", playerClient, new List<ItemId>
            {
                ItemId.Copper,
                ItemId.Tin,
                ItemId.Iron,
                ItemId.Silver
            },  CollectType.OneOfAll));
            Achievements.Add(new CollectAchievement("ACHIEVEMENT_ID_BULLS_EYE", playerClient, new List<ItemId>
            {
                ItemId.CopperCoin,
                ItemId.TinCoin,
                ItemId.IronCoin,
                ItemId.SilverCoin,
                ItemId.GoldCoin,
                ItemId.PlatinumCoin
            },  CollectType.OneOfAll));
            Achievements.Add(new DigAchievement("ACHIEVEMENT_ID_DIG_DEEPER", playerClient, new List<ItemId>
            {
                ItemId.DirtBlock,
                ItemId.ClayBlock,
                ItemId.MudBlock,
                ItemId.Sand,
                ItemId.Glass,
                ItemId.Sandstone,
                ItemId.Gravel,
                ItemId.Silt,
                ItemId.Slush,
                ItemId.Snow,
                ItemId.Stone,
                ItemId.IceBlock,
            },  CollectType.OneOfAll));
            Achievements.Add(new DigAchievement("ACHIEVEMENT_ID_THIS_ISNT_LAVA", playerClient, ItemId.Ash));
            Achievements.Add(new CollectAchievement("ACHIEVEMENT_ID_STORAGE_BOX", playerClient, ItemId.PiggyBank));
            Achievements.Add(new CollectAchievement("ACHIEVEMENT_ID_HOARDER", playerClient, WELDAZO.Terraria.Entities.Inventory.OriginOfItem.Chest));
            Achievements.Add(new ReachBiomeAchievement("ACHIEVEMENT_ID_WALKUP_THE_DEVIL", playerClient, BiomeId.Hell));
            Achievements.Add(new SurvivalTimeAchievement("ACHIEVEMENT_ID_SURVIVER", ServiceLocator.Main.Instance.UnityEvents, 24500L));
            Achievements.Add(new EquipArmorSetAchievement("ACHIEVEMENT_ID_FASHIONISTA", playerClient));
            Achievements.Add(new UseCraftingStationAchievement("ACHIEVEMENT_ID_STATIONARY_MAN", ServiceLocator.Main.Instance.CraftManager, new List<CraftingStation>
            {
                CraftingStation.Anvil,
                CraftingStation.PlacedBottle,
                CraftingStation.Furnace,
                CraftingStation.HeavyAnvil,
                CraftingStation.Loom,
                CraftingStation.Sawmill,
                CraftingStation.Workbench
            }, CollectType.All));
            Achievements.Add(new CollectAchievement("ACHIEVEMENT_ID_WEAPON_COLLECTION", playerClient, new List<ItemId>
            {
                ItemId.CopperBar,
                ItemId.CopperOre,
                ItemId.TinBar,
                ItemId.TinOre,
                ItemId.IronBar,
                ItemId.IronOre,
                ItemId.Wood,
                ItemId.SilverBar,
                ItemId.SilverOre,
                ItemId.GoldBar,
                ItemId.GoldOre,
                ItemId.PlatinumBar,
                ItemId.PlatinumOre,
                ItemId.CopperWatch,
                ItemId.TinWatch,
                ItemId.GoldWatch,
                ItemId.SilverWatch,
                ItemId.IronWatch
            }, CollectType.All));
            Achievements.Add(new DigAchievement("ACHIEVEMENT_ID_EXCAVATOR", ServiceLocator.Main.Instance.UnityEvents, playerClient, 5000));
            Achievements.Add(new KillAchievement("ACHIEVEMENT_ID_MASTER_OF_THE_SLIME", playerClient, new List<EntityId> { EntityId.SlimeSnow, EntityId.SlimeForest, EntityId.SlimeHell, EntityId.SlimeDesert, EntityId.SlimeJungle }, CollectType.All));
            Achievements.Add(new KillAchievement("ACHIEVEMENT_ID_ONLY_YOU", playerClient, new List<EntityId> { EntityId.Butterfly, EntityId.Crow, EntityId.ZombieForest, EntityId.SkeletonArcher, EntityId.FlyingInsect_2 }, CollectType.All));
            Achievements.Add(new KillAchievement("ACHIEVEMENT_ID_FIGHTING_PREPARATION", playerClient, EntityId.SkeletonArcher));
            Achievements.Add(new KillAchievement("ACHIEVEMENT_ID_LOOK_ME_IM_A_CROW", playerClient, EntityId.Crow));
            Achievements.Add(new KillAchievement("ACHIEVEMENT_ID_BUTTERFLY_HUNTER", playerClient, EntityId.Butterfly));
            Achievements.Add(new KillAchievement("ACHIEVEMENT_ID_WHATS_IN_A_BRAIN", playerClient, EntityId.ZombieForest));
            Achievements.Add(new KillAchievement("ACHIEVEMENT_ID_SPEAKER_OF_THE_DEAD", playerClient, EntityId.FlyingInsect_2));
            Achievements.Add(new MaxHealthCapAchievement("ACHIEVEMENT_ID_HEY_A_MIRROR", playerClient));
            
            // Both requests answer through callbacks. Achievements stay inactive, and report
            // nothing, until OnAchievmentsLoaded sets their state.
            UnityEngine.Social.LoadAchievements(OnAchievmentsLoaded);
            UnityEngine.Social.LoadAchievementDescriptions(OnLoadAchievementDescriptions);
        }

        private void OnLoadAchievementDescriptions(UnityEngine.SocialPlatforms.IAchievementDescription[] achievementDescriptions)
        {
            // An empty descriptions array leaves the wrapper uninitialized, which keeps Save, Load
            // and status reporting disabled.
            Initialized = achievementDescriptions.Length > 0;
        }

        public void Save()
        {
            if (!Initialized)
            {
                return;
            }

            var offset = 0;
            var bufferSize = 5; // 1 Byte Version ID; 4 Byte Achievement Count
            var size = 0;

            // The first pass sizes the buffer. For example, two serializable achievements of 40
            // and 30 bytes give 5 + 70 = 75 bytes and a stored count of 2.
            foreach (var achievement in Achievements)
            {
                if (achievement.SerializationSize > 0)
                {
                    bufferSize += achievement.SerializationSize;
                    size++;
                }
            }

            var buffer = new byte[bufferSize];
            // The version byte is written as 0.
            buffer[0] = (byte)(0);
            offset++;

            // Count of Stored Achievements
            offset += Utilities.ByteConverter.CopyToByteArray(size, buffer, offset);
            foreach (var a in Achievements)
            {
                if (a.SerializationSize > 0)
                {
                    // Each Serialize advances offset by the bytes it wrote, so after the loop
                    // offset equals the number of bytes actually used.
                    a.Serialize(ref buffer, ref offset);
                }
            }

            string path = $"{PathHelper.SavePath()}/achievements";
            // Passing offset rather than buffer.Length writes only the used bytes, which can be
            // fewer than the sizes summed above.
            Utils.DoubleBufferSerialization(path, buffer, offset, false);
        }

        public void Load()
        {
            if (!Initialized)
            {
                return;
            }

            string path = $"{PathHelper.SavePath()}/achievements";

            // A null result means no save could be read, and the current progress stays as it is.
            byte[] dataArray = Utils.DoubleBufferDeserialization(path);
            if (dataArray != null)
            {
                var bufferOffset = 0;
                var versionId = dataArray[bufferOffset];
                bufferOffset++;
                var loadedAchievementCount = 0;
                // ByteArrayToInt returns the number of bytes it consumed, which moves the offset
                // past the count field.
                bufferOffset += Utilities.ByteConverter.ByteArrayToInt(dataArray, bufferOffset, ref loadedAchievementCount);

                // Records are matched by id rather than by position. Each pass tries every
                // serializable achievement at the current offset, and each match consumes one
                // record. The number of passes is capped at the stored count, so records that
                // match nothing cannot loop forever; with a count of 3, at most 3 passes run.
                var overflow = loadedAchievementCount;
                do
                {
                    foreach (var a in Achievements)
                    {
                        if (a.SerializationSize > 0 && a.Deserialize(dataArray, ref bufferOffset))
                        {
                            loadedAchievementCount--;
                        }
                    }

                    overflow--;
                } while (loadedAchievementCount > 0 && overflow > 0);
            }
        }

        private void OnAchievmentsLoaded(UnityEngine.SocialPlatforms.IAchievement[] achievements)
        {
            foreach (var achievement in achievements)
            {
                // Platform ids that match no registered achievement are ignored.
                var oldAchievement = Achievements.FirstOrDefault(a => a.Id == achievement.id);
                if (oldAchievement != null)
                {
                    // Completed achievements are deactivated, which lets their SetState overrides
                    // detach game event handlers. Incomplete ones become active and start
                    // reporting through StatusChanged.
                    oldAchievement.SetState(!achievement.completed);
                    if (!achievement.completed)
                    {
                        oldAchievement.StatusChanged += OnAchievementStatusChanged;
                    }
                }
            }
        }

        private void OnAchievementStatusChanged(Achievement achievement)
        {
            if (!Initialized)
            {
                return;
            }

            var ac = Achievements.FirstOrDefault(a => a.Id == achievement.Id);
            if (ac != null)
            {
                // Non-zero Progress is reported as incremental steps, and zero Progress as a
                // one-shot unlock at 100 percent.
                if (achievement.Progress != 0)
                {
                    // This is the percent of Goal. For example, Progress 2500 of Goal 5000 gives
                    // 50, so the step update is sent but the achievement stays subscribed; only at
                    // 100 or more is it retired.
                    var progress = achievement.Progress * 100 / (achievement.Goal * 1f);
                    PlayGamesPlatform.Instance.SetStepsAtLeast(achievement.Id, achievement.Progress, success =>
                    {
                        if (success && progress >= 100)
                        {
                            // This callback runs after the platform answers. A failed report
                            // leaves the achievement subscribed, so its next status change is
                            // reported again.
                            UpdateAchievement(achievement);
                        }
                    });
                }
                else
                {
                    UnityEngine.Social.ReportProgress(achievement.Id, 100,
                        success =>
                        {
                            if (success)
                            {
                                UpdateAchievement(achievement);
                            }
                        });
                }
            }
            else
            {
                UnityEngine.Debug.LogError("UnlockAchievement(): achievement == null");
            }
        }

        private void UpdateAchievement(Achievement achievement)
        {
            // Retires the achievement: the wrapper gets no further reports from it, and
            // SetState(false) lets subclasses drop their own game event handlers.
            achievement.StatusChanged -= OnAchievementStatusChanged;
            achievement.SetState(false);
        }
    }

}
