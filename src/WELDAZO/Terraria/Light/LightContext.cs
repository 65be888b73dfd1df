/*
 * Tracks a batch of chunks awaiting light recalculation, possibly from several threads, and
 * gathers the mesh updates they report. AddChunks registers chunks, ResolveChunk removes one, and
 * IsResolved reports completion once none remain. One lock guards all state.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.WorldDatas;

namespace WELDAZO.Terraria.Light
{
    public class LightContext
    {
        private readonly object _lock = new object();
        private readonly HashSet<IChunk> _unresolved = new HashSet<IChunk>();
        private readonly List<MeshUpdate> _meshUpdates = new List<MeshUpdate>();
        private bool _resolved;

        public void AddChunks(IEnumerable<IChunk> chunks)
        {
            lock (_lock)
            {
                _unresolved.UnionWith(chunks);
            }
        }

        public void ResolveChunk(IChunk chunk, bool changed, byte[] chunkletsForUpdate)
        {
            lock (_lock)
            {
                _unresolved.Remove(chunk);
                if (changed && chunkletsForUpdate != null)
                {
                    // The chunklet array is cloned so the caller may reuse its buffer afterwards.
                    _meshUpdates.Add(new MeshUpdate {Chunk = chunk, Chunklets = (byte[]) chunkletsForUpdate.Clone()});
                }
            }
        }

        public bool IsResolved(out List<MeshUpdate> meshUpdates)
        {
            lock (_lock)
            {
                // The live internal list is handed out, not a copy, and is set even when false is
                // returned.
                meshUpdates = _meshUpdates;
                if (_resolved || _unresolved.Count > 0)
                {
                    return false;
                }

                // _resolved makes true come back only once; later calls return false.
                _resolved = true;
                return true;
            }
        }

        public class MeshUpdate
        {
            public IChunk Chunk;
            public byte[] Chunklets;
        }
    }
}
