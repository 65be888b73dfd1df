/*
 * Pooled MonoBehaviour base for entity visuals. UpdatePosition eases the transform toward the
 * entity's logical position, but jumps straight there when the gap is large. The pool hooks switch
 * the object on and off, and Dispose puts the object back in the pool.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client;
using UnityEngine;
using Utilities;
using Utilities.Pool;

namespace WELDAZO.Terraria.Entities
{
    public class EntityGO : MonoBehaviour, IPoolable
    {
        [SerializeField] private EntityId _entityId;

        private Vector2 _velocity;
        private readonly float _smoothTimeY = 0.05f;
        private readonly float _smoothTimeX = 0.05f;

        public EntityId EntityId => _entityId;

        public Transform ModelPosition { get; protected set; }
        public Transform Transform { get; private set; }

        protected virtual void Awake() { Transform = transform; }

        public virtual void UpdatePosition(Vector3 position, Quaternion rotation)
        {
            if (position != Transform.position)
            {
                // A squared distance above 1000 is a gap of more than about 31.6 units, and then
                // the transform jumps instead of smoothing.
                if ((Transform.position - position).sqrMagnitude > 1000)
                {
                    Transform.position = position;
                    return;
                }
                // Each axis is smoothed separately over 0.05 s, with the velocity kept in
                // _velocity between frames. Z stays unchanged.
                float x = Mathf.SmoothDamp(transform.position.x, position.x, ref _velocity.x, _smoothTimeX);
                float y = Mathf.SmoothDamp(transform.position.y, position.y, ref _velocity.y, _smoothTimeY);
                Transform.position = new Vector3(x, y, Transform.position.z);
            }
        }

        public void DrawBound(Bounds bounds) { DrawHelper.DrawBox(bounds, Color.yellow); }

        public virtual void SetBlockLight(Vector4 blockLight) {}

        public void OnGetFromPool() { gameObject.SetActive(true); }

        public virtual void OnPutToPool()
        {
            // Parks the object at local (-32,-32) with no rotation before deactivating it.
            Transform.localPosition = new Vector3(-32, -32);
            Transform.localRotation = Quaternion.identity;
            gameObject.SetActive(false);
        }

        public void OnPoolInitialize() {}


        public bool IsCached { get; set; }

        public virtual void Dispose() { ServiceLocator.Main.Instance.PoolManager.Put(this); }
    }
}
