using System;
using System.IO;
using Terraria.ThreadPool;
using UnityEngine;
using Utilities.ThreadPool;

namespace WELDAZO.Terraria.Helpers
{
    public class WorldExtractor
    {
        private readonly int _worldId;
        private readonly int _rnd;

        public WorldExtractor(int worldId, int rnd)
        {
            _worldId = worldId;
            _rnd = rnd;
        }

        public void Extract(Action onExtracted)
        {
            string source = PathHelper.GetStreamingAssetsDataPath($"world_{_rnd}");
            string destination = PathHelper.WorldDataPath(_worldId);
            ThreadProcessor.Instance.AddTask(() =>
            {
                if (Directory.Exists(source))
                {
                    foreach (string file in Directory.GetFiles(source))
                    {
                        File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
                    }
                }
                else
                {
                    Debug.LogError($"Pre-built world not found: {source}");
                }

                onExtracted?.Invoke();
            }, Priority.High);
        }
    }
}
