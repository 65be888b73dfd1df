/*
 * Unity component that owns one mesh for a single layer of a chunklet. Init creates the mesh,
 * attaches or reuses a MeshFilter and MeshRenderer, and sets the sorting layer and local z.
 * RenderMesh replaces the mesh with this layer's vertices, colors and UVs plus one submesh per
 * listed triangle set. Init must run first, because _mesh is created there.
 */
using WELDAZO.Terraria.Mesh;
using UnityEngine;

namespace WELDAZO.Terraria.WorldDatas
{
    public class ChunkletGoLayer : MonoBehaviour
    {
        private UnityEngine.Mesh _mesh;
        private int[] _submeshIds;
        private int _layerIndex;

        public void Init(int[] submeshIds, int layerIndex, int z, string sortingLayer)
        {
            _submeshIds = submeshIds;
            _layerIndex = layerIndex;
            _mesh = new UnityEngine.Mesh();

            var meshFilter = GetComponent<MeshFilter>();
            if (meshFilter == null)
            {
                meshFilter = gameObject.AddComponent<MeshFilter>();
            }

            meshFilter.sharedMesh = _mesh;

            var meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer == null)
            {
                meshRenderer = gameObject.AddComponent<MeshRenderer>();
            }

            meshRenderer.sortingLayerName = sortingLayer;
            // z sets this layer's depth relative to its parent.
            transform.localPosition = new Vector3(0, 0, z);
        }

        public void RenderMesh(MeshData meshData, bool isEmpty)
        {
            // Clearing first means an empty chunklet ends up with no geometry instead of the
            // previous mesh.
            ClearMesh();
            if (isEmpty)
            {
                return;
            }

            _mesh.SetVertices(meshData.Vertices[_layerIndex]);
            _mesh.SetColors(meshData.Colors[_layerIndex]);
            _mesh.SetUVs(0, meshData.Uv[_layerIndex]);
            // Submesh i takes triangle set _submeshIds[i]. For example, ids {3, 7} make submesh 0
            // from set 3 and submesh 1 from set 7. Vertices are set before triangles, which index
            // into them.
            _mesh.subMeshCount = _submeshIds.Length;
            for (int i = 0; i < _submeshIds.Length; i++)
            {
                _mesh.SetTriangles(meshData.Triangles[_submeshIds[i]], i);
            }
        }

        public void ClearMesh()
        {
            _mesh.Clear();
        }
    }
}
