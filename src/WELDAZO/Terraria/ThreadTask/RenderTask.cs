/*
 * Thread task that renders one chunklet from prepared mesh data. Equal matches tasks by chunklet,
 * so two tasks for one chunklet count as the same. Execute must run before Complete, because
 * Complete clears both references.
 */
using Utilities.ThreadPool;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Utilities.ThreadPool;

namespace WELDAZO.Terraria.ThreadTask
{
    public class RenderTask : IThreadTask
    {
        private IChunklet _chunklet;
        private MeshData _meshData;

        public RenderTask(IChunklet chunklet, MeshData meshData, Priority priority)
        {
            _chunklet = chunklet;
            _meshData = meshData;
            Priority = priority;
        }

        public Priority Priority { get; set; }

        public string StackTrace { get; set; }

        public void Execute()
        {
            _chunklet.RenderChunklet(_meshData);
        }

        public void Complete()
        {
            Dispose();
        }

        public void Dispose()
        {
            _chunklet = null;
            _meshData = null;
        }

        public bool Equal(IThreadTask task)
        {
            // The mesh data is not compared; only chunklet identity decides equality.
            return task is RenderTask other && other._chunklet == _chunklet;
        }
    }
}
