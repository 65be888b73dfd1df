using System;
using System.Collections;
using System.IO;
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
            new Task(CopyWorldFile(PathHelper.GetStreamingAssetsDataPath($"world_{_rnd}/{FileName}"), onExtracted));
        }

        private IEnumerator CopyWorldFile(string source, Action onExtracted)
        {
            var www = new WWW(source);
            yield return www;
            File.WriteAllBytes(PathHelper.FilePath(_worldId, FileName), www.bytes);
            onExtracted?.Invoke();
        }
    }
}
