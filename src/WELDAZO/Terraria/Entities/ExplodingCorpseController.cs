/*
 * Breaks a corpse into flying sprite parts. StartExploding first copies each sprite mesh into a
 * reusable SpriteRenderer child, then starts one coroutine per part. Each coroutine moves its part
 * along a projectile arc, tilts it along its path and fades it out. The coroutines share
 * _partsCount, and the one that finishes last resets it and returns the controller to the pool.
 * Renderers are kept between uses and only grow in number.
 */
using System.Collections;
using System.Collections.Generic;
using Anima2D;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;
using Utilities.Pool;

namespace WELDAZO.Terraria.Entities
{
    public class ExplodingCorpseController : MonoBehaviour, IPoolable
    {
        private int _partsCount;
        private Vector2 _hitDirection;
        private List<SpriteRenderer> _renderers = new List<SpriteRenderer>();
        /// <summary>
        /// Alpha lost per frame, so a part fades from 1 to 0 in 80 frames.
        /// </summary>
        private float _fadeSpeed = 0.0125f;
        private int _maxRotationAngle = 30;

        /// <summary>
        /// Unity's RangeInt stores a start and a length, so this speed range runs from 3 to an end
        /// of 23.
        /// </summary>
        private RangeInt _speed = new RangeInt(3, 20);
        private float _gravityMultiplier = 3f;
        /// <summary>
        /// Start 15 with length 75 gives an angle end of 90 degrees.
        /// </summary>
        private RangeInt _angle = new RangeInt(15, 75);
        private Vector3 _size = new Vector3(3, 3, 3);

        public void StartExploding(Vector2 hitDirection, List<SpriteMeshInstance> spriteMeshes)
        {
            _hitDirection = hitDirection;
            // ActivateSprites must run first because it creates the renderers that the loop below
            // indexes.
            ActivateSprites(spriteMeshes);
            
            for (int i = 0; i < spriteMeshes.Count; i++)
            {
                StartCoroutine(Fly(_renderers[i], spriteMeshes.Count));
            }
        }

        private IEnumerator Fly(SpriteRenderer sprite, int partsCount)
        {
            float speed = RandomManager.NextFloat(_speed.start, _speed.end);
            int angle = RandomManager.Next(_angle.start, _angle.end);
            float t = 0;
            // Gravity here is 9.81 × 3 = 29.43.
            float g = 9.81f * _gravityMultiplier;

            var start = sprite.transform.localPosition;
            while (sprite.color.a > 0)
            {
                // Time stops advancing while the game is paused, because t grows only after this
                // wait.
                while (Main.Instance.UnityEvents.Paused) { yield return null; }

                yield return null;
                float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
                float speedSin = speed * sin;
                float top = speedSin - g * t;
                float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
                float speedCos = speed * cos;
                // The part is tilted along its current velocity, atan(vertical / horizontal),
                // where the vertical speed falls by g each second.
                float atan = Mathf.Atan(top / speedCos);
                float rot = atan * Mathf.Rad2Deg;
                // Mathf.Sign returns 1 for zero, so a hit direction with zero x sends parts to the
                // right.
                rot *= Mathf.Sign(_hitDirection.x);
                sprite.transform.rotation = Quaternion.Euler(sprite.transform.rotation.x, sprite.transform.rotation.y, sprite.transform.rotation.z + rot);

                float dx = speed * Mathf.Cos(angle * Mathf.Deg2Rad) * t;
                // Projectile offsets from the start. With speed 10 at 30° and t = 0.5, dx = 4.33
                // and dy = 2.5 − 3.68 = −1.18.
                float dy = speed * Mathf.Sin(angle * Mathf.Deg2Rad) * t - (g * Mathf.Pow(t, 2)) / 2;

                Vector3 dv = new Vector3(Mathf.Sign(_hitDirection.x) * dx, dy, 0);
                Vector3 delta = start + dv - sprite.transform.localPosition;
                sprite.transform.localPosition += delta;
                sprite.color -= new Color(0, 0, 0, _fadeSpeed);
                t += Time.deltaTime;
            }
            // The counter is shared by all coroutines, so only the coroutine that finishes last
            // disposes the controller.
            _partsCount++;
            if (_partsCount == partsCount)
            {
                _partsCount = 0;
                Dispose();
            }
        }

        private void ActivateSprites(List<SpriteMeshInstance> spriteMeshes)
        {
            // Loops over the larger of the two counts, so it creates missing renderers and hides
            // spare ones.
            for (int i = 0; i < Mathf.Max(spriteMeshes.Count, _renderers.Count); i++)
            {
                if (i == _renderers.Count)
                {
                    var renderer = new GameObject().AddComponent<SpriteRenderer>();
                    renderer.transform.SetParent(transform);
                    renderer.transform.localScale = _size;
                    renderer.sortingLayerName = "Corpse";
                    renderer.sortingOrder = spriteMeshes[i].sortingOrder;
                    // Only the first renderer gets its own copy of the material, and later
                    // renderers share it. The material and sorting order are set only when a
                    // renderer is created.
                    if (i == 0)
                    {
                        renderer.sharedMaterial = new Material(spriteMeshes[i].sharedMaterial);
                    } else { renderer.sharedMaterial = _renderers[0].sharedMaterial; }
                    _renderers.Add(renderer);
                }
                if (i < spriteMeshes.Count)
                {
                    _renderers[i].sprite = spriteMeshes[i].spriteMesh.sprite;
                    // Parts start in world space at the centre of each mesh's rendered bounds,
                    // with alpha reset to 1.
                    _renderers[i].transform.position = spriteMeshes[i].cachedRenderer.bounds.center;
                    _renderers[i].transform.rotation = Quaternion.identity;
                    _renderers[i].color = new Color(_renderers[i].color.r, _renderers[i].color.g, _renderers[i].color.b, 1);
                    if (!_renderers[i].gameObject.activeSelf)
                    {
                        _renderers[i].gameObject.SetActive(true);
                    }
                }
                if (i >= spriteMeshes.Count)
                {
                    _renderers[i].gameObject.SetActive(false);
                }
            }
        }

        public void OnGetFromPool() { gameObject.SetActive(true); }

        public void OnPutToPool() { gameObject.SetActive(false); }

        public void OnPoolInitialize() {}

        public void Dispose() { ServiceLocator.Main.Instance.PoolManager.Put(this); }


        public bool IsCached { get; set; }
    }
}
