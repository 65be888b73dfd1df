/*
 * Unity game object that draws one chunklet's mesh through a background layer and a foreground
 * layer. Chunklet takes it from the pool, calls Init and then RenderMesh on each render, and
 * Dispose returns it to the pool. Empty chunklets are deactivated and moved 10000 units below
 * their place.
 */
using UnityEngine;
using Utilities;
using Utilities.Pool;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.WorldDatas
{
    public class ChunkletGO : MonoBehaviour, IPoolable
    {
        [SerializeField] private ChunkletGoLayer _layerBehind;
        [SerializeField] private ChunkletGoLayer _layerInFront;
        private Vector2i _worldPos;

        private void Awake()
        {
            _layerBehind.Init(MeshData.BackgroundIds, 1, -50, "Background");
            _layerInFront.Init(MeshData.ForegroundIds, 0, 50, "Foreground");
        }

        public void Init(Vector2i worldPos, Chunk chunk, Chunklet chunklet, bool isEmpty)
        {
            _worldPos = worldPos;
            // Empty chunklets are hidden and offset 10000 down; RenderMesh repeats this because
            // emptiness can change between renders.
            transform.localPosition = new Vector3(worldPos.x, worldPos.y - ((isEmpty == true) ? 10000:0), 0);
            gameObject.SetActive(!isEmpty);
        }

        //              Rendering
        //---------------------------------------
        #region Rendering

        public void RenderMesh(MeshData meshData, bool isEmpty)
        {
            gameObject.SetActive(!isEmpty);
            transform.localPosition = new Vector3(_worldPos.x, _worldPos.y - ((isEmpty == true) ? 10000:0), 0);
            _layerBehind.RenderMesh(meshData, isEmpty);
            _layerInFront.RenderMesh(meshData, isEmpty);
        }

        #endregion

        //              IPoolable
        //--------------------------------------
        #region IPoolable

        public bool IsCached { get; set; }

        public void Dispose()
        {
            Main.Instance.PoolManager.Put(this);
        }

        void IPoolable.OnGetFromPool()
        {
            // Meshes are cleared on reuse so a recycled object does not show the previous
            // chunklet's tiles.
            _layerBehind.ClearMesh();
            _layerInFront.ClearMesh();
        }

        void IPoolable.OnPutToPool()
        {
            // Parked far below the world while it sits in the pool.
            gameObject.transform.localPosition = -Vector3.up * 1000000;
        }

        void IPoolable.OnPoolInitialize()
        {
            transform.localPosition = new Vector3(0, -10000, 0);
        }

        #endregion
    }
}
