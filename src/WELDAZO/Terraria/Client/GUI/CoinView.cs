/*
 * Pooled UI coin that flies from a randomly offset start point to a target over a random share of
 * its duration, and raises MovementCompleted on arrival.
 */
using System;
using System.Collections;
using UnityEngine;
using Utilities.Pool;

namespace WELDAZO.Terraria.Client.GUI
{
    public class CoinView : MonoBehaviour, IPoolable
    {
        public event Action<CoinView> MovementCompleted = a => { };

        [SerializeField] private float _duration = 1f;
        [SerializeField] private float _spread = 50f;

        public bool IsCached { get; set; }

        public void MoveTo(Transform parent, RectTransform start, RectTransform finish)
        {
            // worldPositionStays false keeps the local layout values instead of preserving the
            // world position.
            transform.SetParent(parent, false);
            // The offset goes up to _spread each way on x and y, and z stays 0.
            var offset = new Vector3(UnityEngine.Random.Range(-_spread, _spread), UnityEngine.Random.Range(-_spread, _spread));
            // Duration is 50 to 100% of _duration, so coins launched together arrive at different
            // times.
            StartCoroutine(Move(start.position + offset, finish.position, _duration * UnityEngine.Random.Range(0.5f, 1f)));
        }

        private IEnumerator Move(Vector3 start, Vector3 finish, float duration)
        {
            for (float time = 0; time < duration; time += Time.deltaTime)
            {
                // time / duration runs from 0 toward 1, and the last frame may stop short of the
                // end, hence the snap below.
                transform.position = Vector3.Lerp(start, finish, time / duration);
                yield return null;
            }

            transform.position = finish;
            MovementCompleted(this);
        }

        public void OnGetFromPool()
        {
            gameObject.SetActive(true);
        }

        public void OnPutToPool()
        {
            gameObject.SetActive(false);
        }

        public void OnPoolInitialize()
        {
        }

        public void Dispose()
        {
            // Stops any flight in progress, so MovementCompleted is not raised for it.
            StopAllCoroutines();
        }
    }
}
