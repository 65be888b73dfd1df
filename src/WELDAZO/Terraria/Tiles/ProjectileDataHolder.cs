/*
 * Unity asset storing imported projectile rows and sheet and worksheet name strings. OnEnable
 * swaps a null array for an empty one, so the asset always exposes a usable array.
 * ProjectileDataImport is the widest row type here. It combines the shared item columns with
 * flight settings such as velocity, gravity, trajectory and bounds, plus a damage and knockback
 * pair. Each column lives in a serialized private field behind a matching property, so the field
 * names, not the property names, identify stored data.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    [Serializable]
    public class ProjectileDataHolder : ScriptableObject
    {
        [SerializeField] public ProjectileDataImport[] DataArray;

        [SerializeField] public string SheetName = string.Empty;

        [SerializeField] public string WorksheetName = string.Empty;

        /// <summary>
        /// Unity calls this on load or creation, so later reads of DataArray never see null.
        /// </summary>
        private void OnEnable()
        {
            if (DataArray == null)
            {
                DataArray = new ProjectileDataImport[0];
            }
        }
    }

    [Serializable]
    public class ProjectileDataImport
    {
        [SerializeField] private int _id;

        [SerializeField] private int _maxStackCount;

        [SerializeField] private int _itemCategory;

        [SerializeField] private int _price;

        /// <summary>
        /// UseTime is an int here, while ItemProperties.UseTime is a float.
        /// </summary>
        [SerializeField] private int _useTime;

        [SerializeField] private int _projectileType;

        [SerializeField] private int _particleType;

        [SerializeField] private int _projectileTrajectory;

        [SerializeField] private float _damage;

        [SerializeField] private float _knockback;

        /// <summary>
        /// CanThrow, Drop and IgnoreCollision are stored as real bools, unlike CanReset on
        /// consumable rows, which is an int.
        /// </summary>
        [SerializeField] private bool _canThrow;

        [SerializeField] private float _velocity;

        [SerializeField] private int _rarity;

        [SerializeField] private bool _drop;

        /// <summary>
        /// Gravity and velocity are floats and default to 0 for rows that never set them.
        /// </summary>
        [SerializeField] private float _gravity;

        /// <summary>
        /// An int count, 0 when the row leaves it unset.
        /// </summary>
        [SerializeField] private int _maxEnemyPass;

        [SerializeField] private bool _ignoreCollision;

        /// <summary>
        /// BoundX and BoundY are two separate floats rather than one vector field.
        /// </summary>
        [SerializeField] private float _boundX;

        [SerializeField] private float _boundY;

        public int Id
        {
            get => _id;
            set => _id = value;
        }

        public int MaxStackCount
        {
            get => _maxStackCount;
            set => _maxStackCount = value;
        }

        public int ItemCategory
        {
            get => _itemCategory;
            set => _itemCategory = value;
        }

        public int Price
        {
            get => _price;
            set => _price = value;
        }

        public int UseTime
        {
            get => _useTime;
            set => _useTime = value;
        }

        public int ProjectileType
        {
            get => _projectileType;
            set => _projectileType = value;
        }

        public int ParticleType
        {
            get => _particleType;
            set => _particleType = value;
        }

        public int ProjectileTrajectory
        {
            get => _projectileTrajectory;
            set => _projectileTrajectory = value;
        }

        public float Damage
        {
            get => _damage;
            set => _damage = value;
        }

        public float Knockback
        {
            get => _knockback;
            set => _knockback = value;
        }

        public bool CanThrow
        {
            get => _canThrow;
            set => _canThrow = value;
        }

        public float Velocity
        {
            get => _velocity;
            set => _velocity = value;
        }

        public int Rarity
        {
            get => _rarity;
            set => _rarity = value;
        }

        public bool Drop
        {
            get => _drop;
            set => _drop = value;
        }

        public float Gravity
        {
            get => _gravity;
            set => _gravity = value;
        }

        public int MaxEnemyPass
        {
            get => _maxEnemyPass;
            set => _maxEnemyPass = value;
        }

        public bool IgnoreCollision
        {
            get => _ignoreCollision;
            set => _ignoreCollision = value;
        }

        public float BoundX
        {
            get => _boundX;
            set => _boundX = value;
        }

        public float BoundY
        {
            get => _boundY;
            set => _boundY = value;
        }
    }
}
