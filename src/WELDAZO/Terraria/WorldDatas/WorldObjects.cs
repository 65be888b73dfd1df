/*
 * Exposes objects assigned in the Unity inspector (data boxes, settings and several prefabs)
 * through read-only properties so other code can reach them. Awake passes its own GameObject to
 * DontDestroyOnLoadManager.DontDestroyOnLoad.
 */
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Parallax;
using WELDAZO.Terraria.Client.Tutorial;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Settings;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    public class WorldObjects : MonoBehaviour
    {
        /// <summary>
        /// Unity's serializer fills these private fields from the scene or prefab; no code here
        /// assigns them, so an empty slot reads as null through its property.
        /// </summary>
        [SerializeField] private ItemBox _itemBox;
        [SerializeField] private ArmorSetBox _armorSetBox;
        [SerializeField] private ParallaxBox _parallaxBox;
        [SerializeField] private SpawnSettings _spawnSettings;
        [SerializeField] private GameObject _tabletInput;
        [SerializeField] private GameObject _playerHudPrefab;
        [SerializeField] private TileCursor _tileCursorPrefab;
        [SerializeField] private TileParticle _tileParticlePrefab;
        [SerializeField] private MagnifyGlass _magnifyGlassPrefab;
        [SerializeField] private GridController _gridPrefab;
        [SerializeField] private TutorialController _tutorialControllerPrefab;

        /// <summary>
        /// Each property returns its field as is, with no null check, so callers share the
        /// instances Unity assigned.
        /// </summary>
        public ItemBox ItemBox => _itemBox;
        public ArmorSetBox ArmorSetBox => _armorSetBox;
        public ParallaxBox ParallaxBox => _parallaxBox;
        public SpawnSettings SpawnSettings => _spawnSettings;
        public GameObject TabletInput => _tabletInput;
        public GameObject PlayerHudPrefab => _playerHudPrefab;
        public TileCursor TileCursorPrefab => _tileCursorPrefab;
        public TileParticle TileParticlePrefab => _tileParticlePrefab;
        public MagnifyGlass MagnifyGlassPrefab => _magnifyGlassPrefab;
        public GridController GridPrefab => _gridPrefab;
        public TutorialController TutorialControllerPrefab => _tutorialControllerPrefab;

        private void Awake()
        {
            DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);
        }
    }
}
