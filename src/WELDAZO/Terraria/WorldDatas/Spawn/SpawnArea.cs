/*
 * Two boxes about one centre: the spawn area and an exclusion zone of noSpawnSize; Center drops
 * the z coordinate.
 */
using UnityEngine;

namespace WELDAZO.Terraria.WorldDatas.Spawn
{
    public struct SpawnArea
    {
        public SpawnArea(Vector3 center, Vector3 size, Vector3 noSpawnSize)
        {
            Area = new Bounds(center, size);
            Exclusion = new Bounds(center, noSpawnSize);
        }

        public Bounds Area { get; }

        public Bounds Exclusion { get; }

        public Vector2 Center => Area.center;
    }
}
