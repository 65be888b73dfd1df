/*
 * Copies a bundled prebuilt world from streaming assets into the save folder of _worldId. It
 * copies the world file first, then one chunk file for each ChunkSizeX step across the small
 * world's width, and then invokes the callback.
 */
using System;
using System.Collections;
using System.IO;
using Terraria;
using UnityEngine;
using Task = Utilities.Task;

namespace WELDAZO.Terraria.Helpers
{
    public class WorldExtractor
    {
        private const string FileName = "world";
        private readonly int _worldId;
        private readonly int _rnd;

        public WorldExtractor(int worldId, int rnd)
        {
            _worldId = worldId;
            _rnd = rnd;
        }

        public void Extract(Action onExtracted)
        {
            // The iterator is handed to a Task, so Extract returns before any file is copied.
            new Task(CopyWorld(onExtracted));
        }

        private IEnumerator CopyWorld(Action onExtracted)
        {
            yield return CopyFile(FileName);
            for (int x = 0; x < Constants.SmallWorld.x; x += Constants.ChunkSizeX)
            {
                // Chunk files are named by their x start, for example c.0, then c.ChunkSizeX, and
                // so on.
                yield return CopyFile($"c.{x}");
            }

            onExtracted?.Invoke();
        }

        private IEnumerator CopyFile(string fileName)
        {
            var www = new WWW(PathHelper.GetStreamingAssetsDataPath($"world_{_rnd}/{fileName}"));
            yield return www;
            // A file whose request failed is skipped without notice, and onExtracted still runs at
            // the end.
            if (string.IsNullOrEmpty(www.error))
            {
                File.WriteAllBytes(PathHelper.FilePath(_worldId, fileName), www.bytes);
            }
        }
    }
}
