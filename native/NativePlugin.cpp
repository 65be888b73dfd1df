// NativePlugin: the native half of LightProcessor (CalculateLightCPP), the port of LightProcessor.CalculateLight
// over Chunk.nChunk.
#include <cstddef>
#include <cstdint>
#include <cstring>
#include <vector>

#if defined(_WIN32)
#define EXPORT extern "C" __declspec(dllexport)
#else
#define EXPORT extern "C" __attribute__((visibility("default")))
#endif

struct Vector2i { int32_t x, y; };
struct Vector1i { int32_t x; };
struct LightData { uint8_t block, sky; };
struct TileData
{
    int16_t tileId, wallId;
    uint8_t tileDecorId, wallDecorId, brickStyle, liquidType, faceDirection, isGeneratedByPlayer, depth;
};
struct TileInfo { uint8_t hasWall, lightSource, isAir; };
struct NativeTileSettings { uint8_t brightnessHigh, isLightSource; };

struct nChunk
{
    Vector2i worldSize;
    Vector1i worldPos;
    LightData* lights;
    TileData* tiles;
    LightData* tempLights;
    TileInfo* tileInfos;
    uint8_t* isAirs;
    uint8_t* chunkletsForUpdate;
    void* me;
    void* ln;
    void* rn;
    NativeTileSettings* tileSettings;
    int32_t tileSettingsCount;
};

static_assert(sizeof(LightData) == 2 && sizeof(TileInfo) == 3 && sizeof(NativeTileSettings) == 2, "C# layout");
static_assert(sizeof(TileData) == 12 && offsetof(TileData, liquidType) == 7, "C# TileData layout");
static_assert(offsetof(nChunk, lights) == (sizeof(void*) == 8 ? 16 : 12), "C# nChunk layout");
static_assert(offsetof(nChunk, tileSettingsCount) == (sizeof(void*) == 8 ? 96 : 48), "C# nChunk layout");

struct LightInfo { int16_t x, y; uint8_t value; };

struct NativeChunk
{
    nChunk chunk;
    std::vector<LightInfo> updatesSky[128];
    std::vector<LightInfo> updatesBlock[128];
};

static const int ChunkSizeX = 32;
static const int ChunkSizeY = 1184;
static const int ExtChunkSizeX = ChunkSizeX + 64;
static const int16_t ItemIdVoid = 5000, ItemIdWater = 90, ItemIdLava = 91;
static const uint8_t LiquidNone = 0, LiquidWater = 1, LiquidLava = 2;
static const TileData VoidTile = {ItemIdVoid, ItemIdVoid, 0, 0, 0, LiquidNone, 0, 0, 0};

enum WorldLayer { Undefined, Space, Surface, Underground, Caverns, Underworld };

// World.WorldPosToLayer
static WorldLayer WorldPosToLayer(const nChunk& c, int y)
{
    if (c.worldSize.x == 32 * 131 && c.worldSize.y == 32 * 37)
    {
        if (y >= 0 && y <= 152) return Underworld;
        if (y > 152 && y <= 729) return Caverns;
        if (y > 729 && y <= 825) return Underground;
        if (y > 825 && y <= 1056) return Surface;
        if (y <= c.worldSize.y) return Space;
    }
    return Undefined;
}

// LightController.GetMaxSkyLight
static uint8_t GetMaxSkyLight(WorldLayer layer)
{
    switch (layer)
    {
        case Space:
        case Surface:
            return 127;
        case Underground:
            return 127 / 2;
        default:
            return 0;
    }
}

static uint8_t DecreaseByte(uint8_t source, uint8_t sub)
{
    return source < sub ? 0 : (uint8_t) (source - sub);
}

static size_t Ext(int x, int y)
{
    return (size_t) (x + 32 + y * ExtChunkSizeX);
}

static bool InWindow(int y, const Vector2i& point, bool all)
{
    return all || (y >= point.y - 64 && y < point.y + 64);
}

static const TileData& GetTileExt(const nChunk& c, int x, int y)
{
    if (x >= 0 && x < ChunkSizeX)
        return c.tiles[x + y * ChunkSizeX];
    const void* neighbor = x < 0 ? c.ln : c.rn;
    if (!neighbor)
        return VoidTile;
    return static_cast<const NativeChunk*>(neighbor)->chunk.tiles[x + (x < 0 ? ChunkSizeX : -ChunkSizeX) + y * ChunkSizeX];
}

static NativeTileSettings Settings(const nChunk& c, int16_t id)
{
    if (id < 0 || id >= c.tileSettingsCount)
        return NativeTileSettings{0, 0};
    return c.tileSettings[id];
}

// LightProcessor.GetLightSource: NativeTileMap holds the rounded 127 * BrightnessHigh / 100
static uint8_t GetLightSource(const nChunk& c, const TileData& tile)
{
    NativeTileSettings main = Settings(c, tile.tileId);
    int16_t liquidId = tile.liquidType == LiquidWater ? ItemIdWater : tile.liquidType == LiquidLava ? ItemIdLava : tile.tileId;
    NativeTileSettings liquid = Settings(c, liquidId);
    uint8_t value = main.isLightSource ? main.brightnessHigh : 0;
    uint8_t liquidValue = liquid.isLightSource ? liquid.brightnessHigh : 0;
    return value > liquidValue ? value : liquidValue;
}

static void UpdateSources(NativeChunk& nc, const Vector2i& point, bool all)
{
    nChunk& c = nc.chunk;
    for (int x = -32; x < ChunkSizeX + 32; x++)
    {
        for (int y = 0; y < ChunkSizeY; y++)
        {
            if (!InWindow(y, point, all))
                continue;

            const TileData& tile = GetTileExt(c, x, y);
            TileInfo tileInfo = {};

            bool isAir = tile.tileId == 0 && tile.liquidType == LiquidNone;
            c.isAirs[Ext(x, y)] = isAir;
            tileInfo.isAir = isAir;

            bool isAirWall = tile.wallId == 0;
            tileInfo.hasWall = !isAirWall;

            if (isAirWall)
            {
                uint8_t saveValue = GetMaxSkyLight(WorldPosToLayer(c, y));
                c.tempLights[Ext(x, y)].sky = saveValue;
                nc.updatesSky[saveValue].push_back(LightInfo{(int16_t) x, (int16_t) y, saveValue});
            }

            uint8_t lightSource = GetLightSource(c, tile);
            tileInfo.lightSource = lightSource;
            c.tileInfos[Ext(x, y)] = tileInfo;

            if (lightSource > 0)
            {
                c.tempLights[Ext(x, y)].block = lightSource;
                nc.updatesBlock[lightSource].push_back(LightInfo{(int16_t) x, (int16_t) y, lightSource});
            }
        }
    }
}

static void Spread(NativeChunk& nc, bool sky, uint8_t sourceValue, int x, int y, uint8_t reduction,
                   const Vector2i& point, bool all)
{
    nChunk& c = nc.chunk;
    if (x < -32 || x >= ChunkSizeX + 32 || !InWindow(y, point, all) || y < 0 || y >= ChunkSizeY)
        return;

    uint8_t value = DecreaseByte(sourceValue, reduction);
    if (!c.isAirs[Ext(x, y)])
        value = DecreaseByte(value, 8);
    if (value == 0)
        return;

    uint8_t& current = sky ? c.tempLights[Ext(x, y)].sky : c.tempLights[Ext(x, y)].block;
    if (current >= value)
        return;

    current = value;
    (sky ? nc.updatesSky : nc.updatesBlock)[value].push_back(LightInfo{(int16_t) x, (int16_t) y, value});
}

static void Propagate(NativeChunk& nc, bool sky, const Vector2i& point, bool all)
{
    std::vector<LightInfo>* updates = sky ? nc.updatesSky : nc.updatesBlock;
    for (int index = 127; index >= 0; index--)
    {
        std::vector<LightInfo>& queue = updates[index];
        for (size_t i = 0; i < queue.size(); i++)
        {
            LightInfo info = queue[i];
            Spread(nc, sky, info.value, info.x + 1, info.y, 4, point, all);
            Spread(nc, sky, info.value, info.x - 1, info.y, 4, point, all);
            Spread(nc, sky, info.value, info.x, info.y + 1, 2, point, all);
            Spread(nc, sky, info.value, info.x, info.y - 1, 2, point, all);
        }
        queue.clear();
    }
}

static bool CopyLight(nChunk& c, const Vector2i& point, bool all)
{
    bool changed = false;
    for (int x = 0; x < ChunkSizeX; x++)
    {
        for (int y = 0; y < ChunkSizeY; y++)
        {
            if (!InWindow(y, point, all))
                continue;

            LightData& light = c.lights[x + y * ChunkSizeX];
            const LightData& temp = c.tempLights[Ext(x, y)];
            if (light.block == temp.block && light.sky == temp.sky)
                continue;

            light = temp;
            c.chunkletsForUpdate[y / 32] = 1;
            changed = true;
        }
    }
    return changed;
}

EXPORT void CreateNativeChunk(nChunk* self)
{
    NativeChunk* nc = new NativeChunk();
    nc->chunk = *self;
    nc->chunk.me = nc;
    self->me = nc;
}

EXPORT void DeleteNativeChunk(void* chunk)
{
    delete static_cast<NativeChunk*>(chunk);
}

EXPORT int nCalculateLight(void* chunk, Vector2i* point)
{
    NativeChunk& nc = *static_cast<NativeChunk*>(chunk);
    nChunk& c = nc.chunk;
    bool all = point->x == 0 && point->y == 0;

    std::memset(c.tempLights, 0, sizeof(LightData) * ExtChunkSizeX * ChunkSizeY);
    std::memset(c.isAirs, 0, (size_t) ExtChunkSizeX * ChunkSizeY);
    std::memset(c.chunkletsForUpdate, 0, ChunkSizeY / 32);

    UpdateSources(nc, *point, all);
    Propagate(nc, true, *point, all);
    Propagate(nc, false, *point, all);
    return CopyLight(c, *point, all);
}
