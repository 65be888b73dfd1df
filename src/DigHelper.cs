/*
 * Finds the nearest non-air tile that a ray hits within a given distance. AABBGetNearestHit asks
 * GetDigBlocks for candidates. GetDigBlocks sweeps five parallel rays through
 * GetDigBlocksInternal, which collects the non-air tiles near each line into one reused list with
 * no repeated positions. Each candidate that passes the optional filter is tested against a fan of
 * offset rays, and the closest hit wins. The public predicates are ready-made filters for that
 * step.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using UnityEngine;
using Utilities;

public class DigHelper
{
    public readonly System.Predicate<SurroundingBlock> NonLiquidPredicate =
        (block) => !block.TileData.IsEmptyWater() && !block.TileData.IsEmptyLava();

    public readonly System.Predicate<SurroundingBlock> DestroyByJoystickPredicate =
        (block) => !block.TileData.IsEmptyWater() && !block.TileData.IsEmptyLava() && !block.TileData.TileId.IsRope();

    /// <summary>
    /// Besides liquids, this filter also rejects tiles whose Main-layer settings mark them as build
    /// colliders.
    /// </summary>
    public readonly System.Predicate<SurroundingBlock> DecorPredicate = (block) => !block.TileData.IsEmptyWater() && !block.TileData.IsEmptyLava() && !block.TileData.TileSettings(Terraria.Enums.ChunkletLayer.Main).IsColliderForBuild;

    /// <summary>
    /// This filter and SwingDestroy read only a Main-layer flag and do not exclude liquids.
    /// </summary>
    public readonly System.Predicate<SurroundingBlock> ColliderPredicate =
        (block) => block.TileData.TileSettings(Terraria.Enums.ChunkletLayer.Main).IsCollider;

    public readonly System.Predicate<SurroundingBlock> SwingDestroy =
        (block) => block.TileData.TileSettings(Terraria.Enums.ChunkletLayer.Main).DestroyBySwingAttack;

    /// <summary>
    /// Shared buffer: GetDigBlocks clears and refills it on every call and returns this same
    /// instance, so a list obtained earlier changes on the next call.
    /// </summary>
    private List<SurroundingBlock> _digBlocks = new List<SurroundingBlock>(100);

    /// <summary>
    /// Returns the filtered candidate with the smallest hit distance, or null if none is hit; a
    /// null predicate accepts every candidate.
    /// </summary>
    public SurroundingBlock? AABBGetNearestHit(IMainInstance mainInstance, SurroundingController surroundingController, float dist,
        Ray ray, System.Predicate<SurroundingBlock> predicate = null)
    {
        float minDist = System.Single.MaxValue;
        SurroundingBlock? outObject = null;
        var digBlocks = GetDigBlocks(mainInstance, surroundingController, ray, dist);
        for (int i = 0; i < digBlocks.Count; i++)
        {
            if (predicate != null)
            {
                if (!predicate(digBlocks[i]))
                    continue;
            }
            var aabb = digBlocks[i].TileData.GetBoundBox();
            aabb.center += digBlocks[i].Position.ToV3();
            float d = System.Single.MaxValue;
            int index = -1;
            var normal = GetNormal2D(ray);
            float aabbDist;
            if (aabb.IntersectRay(ray, out aabbDist))
            {
                if (d > aabbDist)
                {
                    d = aabbDist;
                    index = 0;
                }
            }

            // Seven pairs of rays, 0.1 to 0.7 units either side of the main ray, widen the hit
            // zone; index only marks that some ray hit.
            for (int j = 1; j < 8; j++)
            {
                Vector3 origin1 = ray.origin - normal * 0.1f * j;
                Vector3 origin2 = ray.origin + normal * 0.1f * j;

                Ray ray1 = new Ray(origin1, ray.direction), ray2 = new Ray(origin2, ray.direction);
                if (aabb.IntersectRay(ray1, out aabbDist))
                {
                    var point = ray1.origin + (ray1.direction * aabbDist);
                    // Offset hits are rescored as the 2D distance from the main ray's origin, so
                    // they compare directly with main-ray hits.
                    aabbDist = Vector2.Distance(ray.origin, point);
                    if (d > aabbDist)
                    {
                        d = aabbDist;
                        index = 1 + j * 2;
                    }
                }
                if (aabb.IntersectRay(ray2, out aabbDist))
                {
                    var point = ray2.origin + (ray2.direction * aabbDist);
                    aabbDist = Vector2.Distance(ray.origin, point);
                    if (d > aabbDist)
                    {
                        d = aabbDist;
                        index = 2 + j * 2;
                    }
                }
            }
            // Skipped for rays with |x| under 0.1 and |y| over 0.8. Otherwise six more rays at 0.8
            // to 1.3 units go to one side only. A ray along +x has normal (0,-1,0) and shifts by
            // -normal, and a ray along -x has normal (0,1,0) and shifts by +normal, so both shift
            // toward +y.
            if (!(Mathf.Abs(ray.direction.x) < 0.1f &&
                Mathf.Abs(ray.direction.y) > 0.8f))
            {
                for (int j = 8; j < 14; j++)
                {
                    Vector3 origin3 = ray.origin + ((ray.direction.x) > 0 ? -1 : 1) * normal * 0.1f * j;

                    Ray ray3 = new Ray(origin3, ray.direction);
                    if (aabb.IntersectRay(ray3, out aabbDist))
                    {
                        var point = ray3.origin + (ray3.direction * aabbDist);
                        aabbDist = Vector2.Distance(ray.origin, point);
                        if (d > aabbDist)
                        {
                            d = aabbDist;
                            index = 1 + j * 2;
                        }
                    }
                }
            }
            if (index < 0)
                continue;
            // Ties do not skip, so the later of two equally near candidates wins.
            if (d > minDist)
                continue;
            minDist = d;
            outObject = digBlocks[i];
        }
        return outObject;
    }

    /// <summary>
    /// Sweeps the main ray plus copies offset 0.9 and 1.1 units to each side, all into _digBlocks.
    /// </summary>
    private List<SurroundingBlock> GetDigBlocks(IMainInstance mainInstance, SurroundingController surroundingController, Ray ray, float dist)
    {
        Vector3 origin = ray.origin;
        var normal = GetNormal2D(ray);
        Vector3 origin1 = origin - (normal * 1.1f);
        Vector3 origin2 = origin + (normal * 1.1f);
        Vector3 origin3 = origin - (normal * 0.9f);
        Vector3 origin4 = origin + (normal * 0.9f);

        _digBlocks.Clear();
        GetDigBlocksInternal(mainInstance, surroundingController, ray, dist, ref _digBlocks);
        GetDigBlocksInternal(mainInstance, surroundingController, new Ray(origin1, ray.direction), dist, ref _digBlocks);
        GetDigBlocksInternal(mainInstance, surroundingController, new Ray(origin2, ray.direction), dist, ref _digBlocks);
        GetDigBlocksInternal(mainInstance, surroundingController, new Ray(origin3, ray.direction), dist, ref _digBlocks);
        GetDigBlocksInternal(mainInstance, surroundingController, new Ray(origin4, ray.direction), dist, ref _digBlocks);
        return _digBlocks;
    }

    /// <summary>
    /// Perpendicular to the ray in the XY plane, and of unit length when the direction lies in that
    /// plane, since Unity normalizes Ray directions.
    /// </summary>
    private Vector3 GetNormal2D(Ray ray)
    {
        return Vector3.Cross(ray.direction, Vector3.forward);
    }

    /// <summary>
    /// Scans the inclusive tile rectangle between the rounded start and end points, sorted per
    /// axis, and appends each non-air tile near the line. Example: origin (0.4, 0), direction (1,
    /// 0) and dist 3 end at (3.4, 0), so x runs 0 to 3 on row 0.
    /// </summary>
    private void GetDigBlocksInternal(IMainInstance mainInstance, SurroundingController surroundingController, Ray ray, float dist,
        ref List<SurroundingBlock> digBlocks)
    {
        Vector3 origin = ray.origin;
        Vector3 point = ray.origin + ray.direction * dist;

        int ox = Mathf.RoundToInt(origin.x);
        int oy = Mathf.RoundToInt(origin.y);

        int px = Mathf.RoundToInt(point.x);
        int py = Mathf.RoundToInt(point.y);

        if (ox > px)
        {
            int tmp = ox;
            ox = px;
            px = tmp;
        }

        if (oy > py)
        {
            int tmp = oy;
            oy = py;
            py = tmp;
        }
        SurroundingBlock block = new SurroundingBlock();
        var currPos = new Vector2i();
        var tileData = new TileData();
        for (int i = oy; i <= py; i++)
        {
            for (int j = ox; j <= px; j++)
            {
                // Skips tiles more than one unit from the infinite line; the rectangle limits the
                // scan to the ray's extent.
                if (SquareDistanceToLine(ray, new Vector3(j, i)) > 1.0f)
                    continue;

                currPos = new Vector2i(j, i);
                tileData = mainInstance.World.GetTileData(currPos);
                if (tileData.IsAir(Terraria.Enums.ChunkletLayer.Main))
                    continue;
                block = new SurroundingBlock(currPos, tileData,
                    surroundingController.IsMovementCollider(currPos, tileData),
                    surroundingController.IsEntityBlock(currPos));

                bool exists = false;
                // A linear search keeps each position only once across all five rays.
                for (int k = 0; k < digBlocks.Count; k++)
                {
                    if (digBlocks[k].Position == block.Position)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                    digBlocks.Add(block);
            }
        }
    }

    /// <summary>
    /// With a unit direction, the squared length of the cross product equals the squared
    /// perpendicular distance to the line.
    /// </summary>
    private float SquareDistanceToLine(Ray ray, Vector3 point)
    {
        return Vector3.Cross(ray.direction, point - ray.origin).sqrMagnitude;
    }
}
