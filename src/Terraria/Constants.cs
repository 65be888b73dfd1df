/*
 * Holds the game's shared settings as compile-time constants and static fields: world and chunk
 * dimensions, inventory array sizes, player limits, physics factors, height bands and rendering
 * values, all read directly through the class name.
 */
using System;
using WELDAZO.Terraria.Client;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace Terraria
{
    public class Constants
	{
		/// <summary>
		/// Width is 131 chunks of 32 tiles (4192) and height is 37 chunklets of 32 (1184), so the
		/// height equals ChunkSizeY and the world is one chunk tall.
		/// </summary>
		public static readonly Vector2i SmallWorld = new Vector2i(32*131, 32*37);

        public const int DAY_DURATION = 24000;

		public const int ChunkSizeX = 32;
		/// <summary>
		/// A chunk spans the full world height: 1184 / ChunkletSizeY gives exactly 37 chunklets
		/// stacked per chunk, which holds only while 1184 divides evenly by 32.
		/// </summary>
		public const int ChunkSizeY = 1184;
        public const int ChunkletSizeX = 32;
        public const int ChunkletSizeY = 32;

        public const int MaxWaterDepth = 8;
        public const int MaxLavaDepth = 8;

        // Основные игровые константы
        public const int BlockWidthHeight = 16;

        public const float DIG_RADIUS = 8.5f;
        public const float USE_RADIUS = 10f;
        public const float HOLD_TIME_HOTBAR = 1f; //Через сколько начинает использоваться предмет в слоте при удержании
        public const int ITEM_LIFE_TIME = 1000; // Время жизни предмета в секундах
        public const float STACK_DISTANCE = 1f;
        public const float PICK_UP_DISTANCE = 4f;

        public const int DATA_VERSION = 6; //Версия данных

        public const int BiomeMapVersion = 0;

        #region Размеры массивов
        //!1Game
        public const int ArmorCount = 3;
        //!2 Game
        public const int HotbarSize = 6;

        //!3 Game
        public const int BackpackSize = 36;

        //!5 Game
        public const int ChestSize = 36; 

        //!6 Game
        public const int CraftSize = 36; 

        //!7 Game
        public const int ShopSize = 36; 

        //!8 Game
        public const int AccessoryCount = 5;

        public const int MaxPlayerHealth = 300;
        public const int MaxPlayerMana = 200;

        #endregion

        //$CLIENT_TO_SERVER

        #region CloneId
        public const CloneId CLONE = CloneId.RealmCraft;
        #endregion
        public const int FlatWorldHeight = 500;
        public const int FlatWorldTemperatureHumidity = 50;
        public const int HeightElevation = 300;
        /// <summary>
        /// Integer division, so an odd HeightElevation would round down; with 300 this is 150.
        /// </summary>
        public const int HalfHeightElevation = HeightElevation / 2;

        public const int MinTemperature = 0;
        public const int MaxTemperature = 100;

        public const int MinHumidity = 0;
        public const int MaxHumidity = 100;

        //clear выключает свет и освещание
        public const bool LightIsDisabled = false;

		public const float Gravity = 9.81f;
		public const float ProjectileGravityMultiplayer = 1;
		public const float ProjectileSpeedMultiplayer = 3f;

		public const bool IsSoftLight = true;

        public const bool EnableCreativeBackpack = true;

		/// <summary>
		/// The height bands rise in order Hell, Underground, Surface, CloudsMin, Space, CloudsMax,
		/// so Space lies inside the cloud range.
		/// </summary>
		public const float Hell = -10f;
		public const float Underground = 152f;
		public const float Surface = 825f;
    
        /// <summary>
        /// Верхнее облако.
        /// Да, по факту высота X,Z. Потому что оно вне карты.
        /// </summary>
        public const float CloudsMin = 975f;
        public const float CloudsMax = 1100f;
		public const float Space = 1056f;

        public const float SkyUpperShift = 85;
        public const float SkyLowerShift = 0;

        //$CLIENT_ONLY_START
        [Range(1, 64)]
		public const int TexturePixelsPerWorldUnit = 30;

        /// <summary>
        /// Each value is one tile's share of the atlas width: 1/64 for the 2k atlas and 1/32 for
        /// the 1k atlas, which is 32 pixels per tile for both at 2048 and 1024 pixels.
        /// </summary>
        public static readonly float TileSize_2kAtlas = 0.015625f;
        public static readonly float TileSize_1kAtlas = 0.03125f;

        public static readonly float TexCrc_2kAtlas = 0.0003f;
        public static readonly float TexCrc_1kAtlas = 0.0007f;

        public const int MenuScene = 1;
        public const int GameScene = 2;

        public const float RopeAscendSpeed = 18;
        public const float RopeDescendSpeed = -22;

        /// <summary>
        /// Multipliers centred on NormalDifficulty's 1.0: easy is 20% below it and hard 20% above
        /// it.
        /// </summary>
        public const float EasyDifficulty = 0.8f;
        public const float NormalDifficulty = 1f;
        public const float HardDifficulty = 1.2f;

        public static readonly bool MainThreadOnly = false;

        public const int ScreenMakerLayer = 10;
        //$CLIENT_ONLY_END
    }
}
