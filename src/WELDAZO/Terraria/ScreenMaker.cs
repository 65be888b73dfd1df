/*
 * Produces a sprite icon for an entity. It borrows the entity's object from the pool, places it in
 * front of a dedicated camera on layer 10, renders a 512×512 frame and crops around the centre.
 * The camera is enabled only during MakeIcon, and the entity goes back to the pool afterwards; the
 * caller owns the new texture inside the sprite.
 */
using System;
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using UnityEngine;

namespace WELDAZO.Terraria
{
    public class ScreenMaker : MonoBehaviour
    {
        [SerializeField]
        private Camera _cam;

        private const int TEXTURE_SIZE = 512;
        private const int TEXTURE_SIZE_HALF = TEXTURE_SIZE / 2;

        public Sprite MakeIcon(EntityId entityId)
        {
            _cam.enabled = true;
            Sprite sprite = null;
            var bounds = ServiceLocator.Main.Instance.PoolManager.GetEntity(entityId);
            var entityGo = ServiceLocator.Main.Instance.PoolManager.GetEntityGO(entityId);
            entityGo.SetBlockLight(new Vector4(0, 1.0f, 1.0f, 0));
            var layer = entityGo.gameObject.layer;
            foreach (var tr in entityGo.GetComponentsInChildren<Transform>(true))
            {
                tr.gameObject.layer = 10;
            }
            entityGo.transform.parent = _cam.transform;
            entityGo.transform.localPosition = new Vector3(-bounds.Bounds.size.x / 2.0f, -bounds.Bounds.size.y / 2.0f, 1);
            entityGo.transform.localRotation = Quaternion.Euler(0, 0, 0);
            var creature = entityGo as LivingCreatureGO;
            if (creature != null)
            {
                creature.UpdateHealth(1, 1);
            }
            var tex = TakePhoto(new RenderTexture(TEXTURE_SIZE, TEXTURE_SIZE, 32), _cam);
            var ppuX = Screen.width / Screen.height * TEXTURE_SIZE / 10;
            var ppuY = 51;
            // The crop is 1.5 times the bounds in pixels, centred on the 256 midpoint, and shrinks
            // by 10% until it fits. For example, height 8 gives 12 units, or 306 px from centre at
            // 51 px per unit, so yPos is -50, then -19.4, then 8.14 after two shrinks.
            var scale = bounds.Bounds.size * 1.5f;
            var xPos = TEXTURE_SIZE_HALF-scale.x / 2 * ppuX;
            var yPos = TEXTURE_SIZE_HALF-scale.y / 2 * ppuY;

            while (xPos < 0 || yPos < 0)
            {
                scale *= 0.9f;
                xPos = TEXTURE_SIZE_HALF - scale.x / 2 * ppuX;
                yPos = TEXTURE_SIZE_HALF - scale.y / 2 * ppuY;
            }

            try
            {
                sprite = Sprite.Create(tex, new Rect(xPos, yPos, scale.x * ppuX, scale.y * ppuY), new Vector2(0.5f, 0.5f));
            }
            catch (Exception e)
            {
                // A failed Sprite.Create is only logged, and MakeIcon then returns null.
                Debug.LogError(e.Message);
            }

            // Every child, at any depth, gets the root object's saved layer back before the pool
            // takes the object.
            foreach (var tr in entityGo.GetComponentsInChildren<Transform>(true))
            {
                tr.gameObject.layer = layer;
            }
            ServiceLocator.Main.Instance.PoolManager.Put(entityGo);
            ServiceLocator.Main.Instance.PoolManager.Put(bounds);
            _cam.enabled = false;

            return sprite;
        }

        private Texture2D TakePhoto(RenderTexture rt, Camera cam)
        {
            rt.Create();

            Texture2D texture = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
            cam.targetTexture = rt;
            cam.Render();
            RenderTexture.active = rt;
            texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
            texture.Apply();

            cam.targetTexture = null;
            RenderTexture.active = null;

            // The render texture is released here; only the read-back Texture2D survives.
            Destroy(rt);
            return texture;
        }
    }
}
