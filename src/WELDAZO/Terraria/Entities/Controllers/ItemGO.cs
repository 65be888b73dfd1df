/*
 * Renders a dropped item. Awake caches the sprite's transform and gives the renderer its own copy
 * of the material, so the block light written in SetBlockLight affects only this item. Init picks
 * the drop sprite for an item id, UpdatePosition also turns the sprite to the given rotation, and
 * AttachParticle parents a pooled particle effect to the sprite, or to the object itself when
 * there is no sprite. Dispose disposes that particle before the base disposal.
 */
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.Rendering;

namespace WELDAZO.Terraria.Entities.Controllers
{
    public class ItemGO : EntityGO
    {
        [SerializeField] private SpriteRenderer _spriteRenderer;

        private Transform _spriteTransform;
        private ParticlesGO _particleGo;

        protected override void Awake()
        {
            base.Awake();
            
            if (_spriteRenderer != null)
            {
                _spriteTransform = _spriteRenderer.transform;
                _spriteRenderer.sharedMaterial = new Material(_spriteRenderer.sharedMaterial);
            }
        }

        public void Init(ItemId itemId)
        {
            if (_spriteRenderer != null)
            {
                _spriteRenderer.sprite = Main.Instance.ResourceManager.GetDropSprite(itemId);
            }
        }

        public override void UpdatePosition(Vector3 position, Quaternion rotation)
        {
            base.UpdatePosition(position, rotation);
            if (_spriteTransform != null)
            {
                _spriteTransform.transform.rotation = rotation;
            }
        }

        public void AttachParticle(ParticleType type)
        {
            if (type == ParticleType.None)
            {
                return;
            }
            
            _particleGo = Main.Instance.PoolManager.GetParticles(type);
            // Parenting without keeping the world position, then zeroing the local position,
            // centres the particle on the sprite and makes it follow the sprite's rotation.
            _particleGo.transform.SetParent(_spriteTransform != null ? _spriteTransform.transform : transform, false);
            _particleGo.transform.localPosition = Vector3.zero;
        }

        public override void Dispose()
        {
            if (_particleGo != null)
            {
                _particleGo.Dispose();
                _particleGo = null;
            }
            base.Dispose();
        }

        public override void SetBlockLight(Vector4 blockLight)
        {
            _spriteRenderer.sharedMaterial.SetVector("_BlockLight", blockLight);
        }
    }
}
