/*
 * Collects the vertex, colour, UV and triangle buffers for a chunk mesh, plus a list of special
 * block positions. Quads go into one of two vertex streams, foreground (0) or background (1),
 * chosen from the submesh through ForegroundIds and BackgroundIds. Triangle indices go into one
 * list per Submesh value. Every face appends four vertices, then six indices pointing at those
 * four, then four UVs and four colours, which keeps the parallel lists aligned. Instances are
 * pooled, and Dispose clears every list but keeps its capacity for the next chunk.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Terraria.Enums;
using Terraria.Structs;
using Terraria.Tiles;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using Utilities;
using Utilities.Pool;


namespace WELDAZO.Terraria.Mesh
{
    public class MeshData : IPoolable
    {
        /// <summary>
        /// Two vertex streams; GetMeshId only ever returns 0 or 1.
        /// </summary>
        private const int MeshCount = 2;
        /// <summary>
        /// Initial capacity of each list, which limits regrowth while a chunk is built.
        /// </summary>
        private const int Points = 8192;

        private readonly List<Vector3>[] _vertices;
        private readonly List<Color32>[] _colors;
        private readonly List<int>[] _triangles;
        private readonly List<Vector2>[] _uv;
        private readonly List<SpecialBlockData> _specialBlocks;

        /// <summary>
        /// Submesh values, as ints, routed to stream 1. ForegroundIds route to stream 0, and any
        /// value in neither table also lands in stream 0.
        /// </summary>
        public static int[] BackgroundIds  = { 3, 4 };
        public static int[] ForegroundIds = { 0, 1, 2 };

        public MeshData()
        {
            _vertices = new List<Vector3>[MeshCount];
            _colors = new List<Color32>[MeshCount];
            _uv = new List<Vector2>[MeshCount];
            for (int i = 0; i < MeshCount; i++)
            {
                _vertices[i] = new List<Vector3>(Points);
                _colors[i] = new List<Color32>(Points);
                _uv[i] = new List<Vector2>(Points);
            }

            // One index list per Submesh member, indexed by the enum value cast to int.
            _triangles = new List<int>[Enum.GetNames(typeof(Submesh)).Length];
            for (int i = 0; i < Enum.GetNames(typeof(Submesh)).Length; i++)
            {
                _triangles[i] = new List<int>(Points);
            }
           
            _specialBlocks = new List<SpecialBlockData>(100);
        }

        public List<Vector3>[] Vertices
        {
            get { return _vertices; }
        }

        public List<Color32>[] Colors
        {
            get { return _colors; }
        }

        public List<int>[] Triangles
        {
            get { return _triangles; }
        }

        public List<Vector2>[] Uv
        {
            get { return _uv; }
        }

        public List<SpecialBlockData> SpecialBlocks
        {
            get { return _specialBlocks; }
        }

        /// <summary>
        /// Builds one tile quad centred on (x, y). The colours follow the vertex order bottom-left,
        /// top-left, top-right, bottom-right, each taken from the soft light at that corner.
        /// </summary>
        public void BuildFace(int x, int y, TileData tileData, LightDatas lightDatas, Submesh submesh,
            ChunkletLayer layer, IChunk chunk, int chunkY)
        {
            AddQuadVertex(x, y, 0, tileData, submesh);
        
            AddQuadTriangles(submesh);
            AddUV(UVSet.GetUV(tileData, layer), tileData, layer, submesh);
            // Walls pass a decorScale of 0.7647059 to the light lookup; other layers pass 1.
            var factor = layer == ChunkletLayer.Wall ? 0.7647059f : 1f;
            
            var meshId = GetMeshId(submesh);
            _colors[meshId].Add((Color32)lightDatas.GetSoftLight(false, false, factor));
            _colors[meshId].Add((Color32)lightDatas.GetSoftLight(true, false, factor));
            _colors[meshId].Add((Color32)lightDatas.GetSoftLight(true, true, factor));
            _colors[meshId].Add((Color32)lightDatas.GetSoftLight(false, true, factor));
        }

        public void BuildFaceLiquid(int x, int y, TileData tileData, LightDatas lightDatas, Submesh submesh, float wh, LiquidNeighbors neighbors = new LiquidNeighbors())
        {
            var meshId = GetMeshId(submesh);
            // The liquid quad rises from the tile's bottom edge by wh, floored at 0.1875. For
            // example, wh 0.5 reaches the centre line, and wh 0.05 is raised to 0.1875.
            wh = wh < 0.1875f ? 0.1875f : wh;
            _vertices[meshId].Add(new Vector3(x - 0.5f, y - 0.5f, 0));
            _vertices[meshId].Add(new Vector3(x - 0.5f, y - 0.5f + wh, 0));
            _vertices[meshId].Add(new Vector3(x + 0.5f, y - 0.5f + wh, 0));
            _vertices[meshId].Add(new Vector3(x + 0.5f, y - 0.5f, 0));
        
            AddQuadTriangles(submesh);
            AddUV(UVSet.GetUV(tileData, ChunkletLayer.Liquid), tileData, ChunkletLayer.Liquid, submesh);

            _colors[meshId].Add((Color32)lightDatas.GetSoftLight(false, false));
            _colors[meshId].Add((Color32)lightDatas.GetSoftLight(true, false));
            _colors[meshId].Add((Color32)lightDatas.GetSoftLight(true, true));
            _colors[meshId].Add((Color32)lightDatas.GetSoftLight(false, true));
        }

        public void AddQuadVertex(int x, int y, float z, TileData tileData, Submesh submesh)
        {
            var meshId = GetMeshId(submesh);

            if (tileData.FaceDirection == MoveDirection.Undefined ||
                tileData.FaceDirection == MoveDirection.Right ||
                submesh == Submesh.Wall)
            {
                // Corner order is bottom-left, top-left, top-right, bottom-right, matching the UV
                // and colour order; walls never mirror.
                _vertices[meshId].Add(new Vector3(x - 0.5f, y - 0.5f + GetOffsetY(tileData, submesh), z));
                _vertices[meshId].Add(new Vector3(x - 0.5f, y + 0.5f + GetOffsetY(tileData, submesh), z));
                _vertices[meshId].Add(new Vector3(x + 0.5f, y + 0.5f + GetOffsetY(tileData, submesh), z));
                _vertices[meshId].Add(new Vector3(x + 0.5f, y - 0.5f + GetOffsetY(tileData, submesh), z));
            }
            else if (tileData.FaceDirection == MoveDirection.Left)
            {
                // Left-facing tiles swap the x values, which mirrors the texture horizontally.
                _vertices[meshId].Add(new Vector3(x + 0.5f, y - 0.5f + GetOffsetY(tileData, submesh), z));
                _vertices[meshId].Add(new Vector3(x + 0.5f, y + 0.5f + GetOffsetY(tileData, submesh), z));
                _vertices[meshId].Add(new Vector3(x - 0.5f, y + 0.5f + GetOffsetY(tileData, submesh), z));
                _vertices[meshId].Add(new Vector3(x - 0.5f, y - 0.5f + GetOffsetY(tileData, submesh), z));
            }
        }

        public void AddQuadTriangles(Submesh submesh)
        {
            var meshId = GetMeshId(submesh);

            // Indices count back from the stream's current vertex count, so this call must follow
            // the four vertex adds. After the first quad (count 4), it adds 0,1,2 and 0,2,3.
            // Indices are stream-wide, because several submeshes share one stream.
            _triangles[(int)submesh].Add(Vertices[meshId].Count - 4);
            _triangles[(int)submesh].Add(Vertices[meshId].Count - 3);
            _triangles[(int)submesh].Add(Vertices[meshId].Count - 2);

            _triangles[(int)submesh].Add(Vertices[meshId].Count - 4);
            _triangles[(int)submesh].Add(Vertices[meshId].Count - 2);
            _triangles[(int)submesh].Add(Vertices[meshId].Count - 1);
        }

        public void AddUV(Vector2i texPos, TileData tileData, ChunkletLayer layer, Submesh submesh)
        {
            var meshId = GetMeshId(submesh);
            var tileSize = Helper.GetTileSize(tileData, layer);
            // tileSize.x is one atlas cell, and tileSize.y is an inset trimmed from each side.
            // With tileSize (0.0625, 0.001) and texPos (2, 3), this gives xmin 0.126, xmax 0.1865,
            // ymin 0.1885 and ymax 0.249.
            var xmin = tileSize.x * texPos.x + tileSize.y;
            var xmax = tileSize.x * texPos.x + tileSize.x - tileSize.y;
            var ymin = tileSize.x * texPos.y + tileSize.y;
            var ymax = tileSize.x * texPos.y + tileSize.x - tileSize.y;

            _uv[meshId].Add(new Vector2(xmin, ymin));
            _uv[meshId].Add(new Vector2(xmin, ymax));
            _uv[meshId].Add(new Vector2(xmax, ymax));
            _uv[meshId].Add(new Vector2(xmax, ymin));
        }

        /// <summary>
        /// Shifts only NonColliders quads: top-pivoted ones move up by 0.125 (0.175 for up decos),
        /// and bottom-pivoted ones move down by the same amounts. Everything else stays at 0.
        /// </summary>
        private float GetOffsetY(TileData tileData, Submesh submesh)
        {
            if (submesh == Submesh.NonColliders)
            {
                if (tileData.TileSettings(ChunkletLayer.Main).Pivot == Pivot.Top)
                {
                    if (tileData.TileId.IsUpDecos())
                    {
                        return 0.175f;
                    }
                    else
                    {
                        return 0.125f;
                    }
                }
                
                if (tileData.TileSettings(ChunkletLayer.Main).Pivot == Pivot.Bottom)
                {
                    if (tileData.TileId.IsDownDecos())
                    {
                        return -0.175f;
                    }
                    else
                    {
                        return -0.125f;
                    }
                }
            }

            return 0;
        }

        private int GetMeshId(Submesh submesh)
        {
            for (var i = 0; i < ForegroundIds.Length; i++)
            {
                if (ForegroundIds[i] == (int) submesh)
                {
                    return 0;
                }
            }
            
            for (var i = 0; i < BackgroundIds.Length; i++)
            {
                if (BackgroundIds[i] == (int) submesh)
                {
                    return 1;
                }
            }
            
            return 0;
        }

        /// <summary>
        /// Records a tile that needs extra handling; the list is cleared with the other buffers in
        /// Dispose.
        /// </summary>
        public void AddSpecialBlock(Vector2i position, SpecialBlockType specialBlockType)
        {
            _specialBlocks.Add(new SpecialBlockData()
            {
                Position = position,
                SpecialBlockType = specialBlockType
            });
        }

        /// <summary>
        /// The pool hooks do nothing; resetting happens in Dispose.
        /// </summary>
        public void OnGetFromPool()
        {
        }

        public void OnPutToPool()
        {
        }

        public void OnPoolInitialize()
        {
        }

        /// <summary>
        /// Clear keeps each list's capacity, so a reused instance avoids reallocating.
        /// </summary>
        public void Dispose()
        {
            for (var i = 0; i < MeshCount; i++)
            {
                _vertices[i].Clear();
                _colors[i].Clear();
                _uv[i].Clear();
            }
            
            for (var i = 0; i < _triangles.Length; i++)
            {
                _triangles[i].Clear();
            }
            
            _specialBlocks.Clear();
        }

        public bool IsCached { get; set; }
    }
}
